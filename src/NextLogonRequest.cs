/// <summary>
/// Carries the user name, token and reconnect flag for a follow-up logon request.
/// </summary>
public class NextLogonRequest
{
    #region Public Properties

    public string UName { get; set; }

    public string Token { get; set; }

    public bool Reconnect { get; set; }

    #endregion

    public NextLogonRequest()
    {
    }
}
