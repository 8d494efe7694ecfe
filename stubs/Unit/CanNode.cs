using System.Net.Sockets;

namespace UnitStandIn
{
    /// <summary>The unit as an ISOBUS node on the PCAN stand-in's loopback bus.</summary>
    public static class CanNode
    {
        public static void Serve(Unit unit, TcpListener listener)
        {
        }
    }
}
