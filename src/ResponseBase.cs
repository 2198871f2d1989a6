/// <summary>
/// Base for every response, carrying an error message and an error code that starts as
/// DISPLAY_MESSAGE until set otherwise.
/// </summary>
public class ResponseBase
{
    #region Public Properties

    public string ErrorMessage { get; set; }

    public ERROR_CODE ErrorCode { get; set; }

    #endregion

    #region Constructors

    public ResponseBase()
    {
        ErrorCode = ERROR_CODE.DISPLAY_MESSAGE;
    }

    #endregion
}
