// Stand-in for the game's server: the console program that runs it on 127.0.0.1 until killed.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (ManualResetEvent stop = new ManualResetEvent(false))
            using (StandInGameServer server = new StandInGameServer())
            {
                server.Start();
                Console.WriteLine("Game server stand-in listening on http://127.0.0.1:35798/");

                Action<PosixSignalContext> quit = ctx =>
                {
                    ctx.Cancel = true;
                    stop.Set();
                };

                using (PosixSignalRegistration.Create(PosixSignal.SIGINT, quit))
                using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, quit))
                {
                    stop.WaitOne();
                }
            }
        }
    }
}
