/*
 * Pairs a UdpClient with an endpoint. Copying this struct copies the references, so both copies
 * use one client.
 */
using System.Net;
using System.Net.Sockets;

namespace DevOperate
{
    public struct UdpState
    {
        public UdpClient client;
        public IPEndPoint endPoint;
    }
}
