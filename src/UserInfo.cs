/// <summary>
/// User and server data for a logon. UpdateUserInfo merges another instance: it takes the other
/// gamer only when it is present with a positive ID, and the other server whenever it is present;
/// otherwise the current values stay. AllProps lists two lowercase property keys.
/// </summary>
public class UserInfo : ResponseBase
{
    public static readonly string[] AllProps = new string[] { "gamer", "server" };

    #region Public Properties

    public GamerData Gamer { get; set; }

    public ServerData Server { get; set; }

    #endregion

    #region Constructors

    public UserInfo()
    {
    }

    #endregion

    public void UpdateUserInfo(UserInfo other)
    {
        // An ID of 0 or less counts as no gamer, so an update carrying ID 0 keeps the current
        // Gamer.
        if (other.Gamer != null && other.Gamer.ID > 0)
            Gamer = other.Gamer;
        if (other.Server != null)
            Server = other.Server;
    }

    #region Classes

    public class GamerData
    {
        #region Public Properties

        public int ID { get; set; }

        public string UserName { get; set; }

        public string DisplayName { get; set; }

        public int Level { get; set; }

        public int Vip { get; set; }

        #endregion

        #region Constructors

        public GamerData()
        {
        }

        #endregion
    }

    public class ServerData
    {
        #region Public Properties

        public int ID { get; set; }

        public string SName { get; set; }

        #endregion

        #region Constructors

        public ServerData()
        {
        }

        #endregion
    }

    #endregion
}
