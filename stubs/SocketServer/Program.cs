// Stand-in for the company's socket server, run as its own program: listens on 127.0.0.1 at the port
// of FRONTLINE_SOCKET_PORT (5100 when unset, or the first argument) until Ctrl+C or SIGTERM.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace SocketServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 && int.TryParse(args[0], out int given) ? given : SocketServerHost.PortFromSettings();
            using (var host = new SocketServerHost { Log = Console.WriteLine })
            using (var stop = new ManualResetEventSlim())
            using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, context =>
                   {
                       context.Cancel = true;
                       stop.Set();
                   }))
            {
                host.Start(port);
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                stop.Wait();
            }
            return 0;
        }
    }
}
