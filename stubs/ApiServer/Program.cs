// Console entry of the stand-in server (see StandInServer.cs for what it stands in for).
// Usage: ApiServer [port] [data file]; the defaults are 5080 and ApiData.json beside the program.
using System;
using System.IO;
using System.Threading;

namespace ApiServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            string dataFile = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "ApiData.json");
            var server = new StandInServer(dataFile, port);
            server.Start();
            Console.WriteLine("ApiServer: " + server.BaseUrl + " (Ctrl+C 退出)");
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            server.Stop();
        }
    }
}
