// Starts the backend stand-in (BackendServer) from the command line: Backend <port> [dataFile].
// It serves on 127.0.0.1 until stopped (Ctrl-C or SIGTERM).
using System;
using System.Threading;

namespace Backend
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: Backend <port> [dataFile]");
                return 2;
            }
            string dataFile = args.Length > 1 ? args[1] : null;

            // Not disposed: ProcessExit may still fire after Main returns.
            ManualResetEvent stopped = new ManualResetEvent(false);
            using (BackendServer server = new BackendServer(port, dataFile))
            {
                server.Start();
                Console.WriteLine("Backend stand-in listening on http://127.0.0.1:" + port + "/");
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stopped.Set(); };
                AppDomain.CurrentDomain.ProcessExit += (sender, e) => stopped.Set();
                stopped.WaitOne();
            }
            return 0;
        }
    }
}
