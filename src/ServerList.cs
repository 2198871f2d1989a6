/*
 * Plain holders for server connection settings, with no behavior beyond storing values. They are:
 * a shared entry-setting object with a version Guid and port; a record of one farm client with its
 * name, type, address, game server id and status; a list of those records; and a set of address
 * and connection-string properties.
 */
using System;
using System.Collections.Generic;

public class CEntrySetting
{
    public Guid m_Version = new Guid("{0xea5c62cc,0xcc2e,0x4675,{0x8d,0x39,0x1c,0x84,0x84,0x17,0x65,0xcb}}");
    public int m_serverPort = 33334;
    /// <summary>
    /// Created when the type initializes. The field is public, so the object that Instance returns
    /// can be replaced.
    /// </summary>
    public static CEntrySetting m_Instance = new CEntrySetting();
    public static CEntrySetting Instance
    {
        get { return m_Instance; }
    }
}

public class CRemoteFarmClient
{
    public string m_farmClientName;
    public byte m_serverType;

    public AddressPort m_AddrPort;
    public int m_GameServerID;
    /// <summary>
    /// A client counts as DOWN until its status is set.
    /// </summary>
    public ServerStatus m_Status = ServerStatus.DOWN;

    public enum ServerStatus
    {
        GOOD,
        NEW,
        DOWN,
    }

    public CRemoteFarmClient()
    {
        // The name starts empty rather than null.
        m_farmClientName = string.Empty;
    }
}

public class ServerList
{
    private List<CRemoteFarmClient> m_farmList = new List<CRemoteFarmClient>();
    public List<CRemoteFarmClient> FarmList
    {
        get { return m_farmList; }
        set { m_farmList = value; }
    }
}

public class ServerConfig
{
    //Dia chi Farm server chay tren
    public String FarmServerIP
    {
        get;
        set;
    }

    public String ServerIP
    {
        get;
        set;
    }

    public String PublicIP
    {
        get;
        set;
    }

    public int ServerPort
    {
        get;
        set;
    }
    public String GameConn
    {
        get;
        set;
    }

    public String LoginConn
    {
        get;
        set;
    }

    public String MongoConn
    {
        get;
        set;
    }

    public String MongoDB
    {
        get;
        set;
    }
}
