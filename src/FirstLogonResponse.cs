/*
 * Holds a first-logon reply: a server list, the IDs of played servers and a token, plus the
 * inherited error fields.
 */
using System.Collections.Generic;

public class FirstLogonResponse : ResponseBase
{
    public List<CRemoteFarmClient> SrvList = new List<CRemoteFarmClient>();
    public List<int> PlayedServers = new List<int>();

    public string Token { get; set; }

    public FirstLogonResponse()
    {
    }

}
