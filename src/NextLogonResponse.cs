/// <summary>
/// Reply to a follow-up logon, adding user info to the inherited error fields.
/// </summary>
public class NextLogonResponse : ResponseBase
{
    #region Public Properties

    public UserInfo UInfo { get; set; }

    #endregion

    public NextLogonResponse()
    {
    }
}
