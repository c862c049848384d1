/*
 * Bundles a UdpClient with an IPEndPoint so both can travel together.
 */
using System.Net;
using System.Net.Sockets;

public class UdpState
{
    public UdpClient u;
    public IPEndPoint e;
}
