// Stand-in for the company's REST backend, run as its own program: listens on 127.0.0.1 at the port
// of FRONTLINE_BACKEND_PORT (5200 when unset, or the first argument) until Ctrl+C or SIGTERM.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Backend
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 && int.TryParse(args[0], out int given) ? given : BackendHost.PortFromSettings();
            using (var host = new BackendHost { Log = Console.WriteLine })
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
