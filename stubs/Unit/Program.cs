// Stand-in for the unit (a weighing terminal, mixer indicator, ECU or hub): a console program that
// plays one unit over loopback TCP (the text protocol) and as an ISOBUS unit on the CAN bus that the
// PCAN adapter stand-in (stubs/PcanBasic) reaches over loopback. Not the real unit's firmware.
//
// Usage: Unit.exe TAG "SYSTEM TYPE" [TCP_PORT] [CAN_PORT]    (a port of 0 or none: a free one)
// Prints "LISTENING <tcpPort> <canPort>" once both listeners are up.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UnitStandIn
{
    static class Program
    {
        static void Main(string[] args)
        {
            var unit = new Unit(args.Length > 0 ? args[0] : "WBOX", args.Length > 1 ? args[1] : "");
            var tcp = new TcpListener(IPAddress.Loopback, args.Length > 2 ? int.Parse(args[2]) : 0);
            var can = new TcpListener(IPAddress.Loopback, args.Length > 3 ? int.Parse(args[3]) : 0);
            tcp.Start();
            can.Start();
            Console.WriteLine("LISTENING " + ((IPEndPoint)tcp.LocalEndpoint).Port + " " + ((IPEndPoint)can.LocalEndpoint).Port);
            Console.Out.Flush();
            new Thread(() => CanNode.Serve(unit, can)) { IsBackground = true }.Start();
            while (true)
            {
                TcpClient c = tcp.AcceptTcpClient();
                c.NoDelay = true;
                new Thread(() => { using (c) new Session(unit, c.GetStream()).Run(); }) { IsBackground = true }.Start();
            }
        }
    }
}
