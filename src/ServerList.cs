/*
 * Pairs a server's display name with its address for one server-list entry.
 */
using UnityEngine;

[System.Serializable]
public class ServerList
{
    public ServerList(string name, string address)
    {
        serverName = name;
        ipAddress = address;
    }
    public string serverName { get; set; }
    public string ipAddress { get; set; }
}
