/// <summary>
/// Carries the user name and password for a login request; both start as null.
/// </summary>
public class LoginRequest
{
    #region Public Properties

    public string UName { get; set; }

    public string Pass { get; set; }

    #endregion

    public LoginRequest()
    {
    }
}
