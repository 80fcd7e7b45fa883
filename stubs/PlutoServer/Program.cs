// Stand-in for the game server: the program. Starts the server and runs until it is killed.
using System.Threading;

namespace PlutoServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Server.Start();
            System.Console.WriteLine("Game server stand-in listening on " + Server.ApiUrl + " and " + Server.AssetUrl);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
