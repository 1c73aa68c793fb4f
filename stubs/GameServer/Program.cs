// Stand-in game server: not the SmartFox 2X game server, a plain one that lets the client's code run on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LitJson;

namespace GameServer
{
    class Account
    {
        public string User, Password, Rooms, Device, Spin, Agent;
        public float Balance;
        public bool Expired, AutoClaim;
    }

    /// <summary>
    /// GameServer SOCKET_PORT HTTP_PORT [--round SECONDS] [--version VERSION] [--data FILE] [--idle SECONDS] [--seed N] [--lag MS]
    /// Everything runs under one lock (Sync): the socket sessions, the round clock and the HTTP answers.
    /// </summary>
    static class Program
    {
        public static readonly object Sync = new object();
        public static int RoundSecs = 30;       // a short-timer round; the long timer doubles it
        public static string Version = "1.0";   // the client version getversion reports
        public static int IdleSecs;             // a session idle this long is closed (0: never)
        public static int LagMs;                // pings are answered this late (a slow network)
        public static Random Rng = new Random();
        public static readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
        public static string Bulletin = string.Empty;
        public static bool BulletinActive;
        static Timer clock;

        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: GameServer SOCKET_PORT HTTP_PORT [--round SECONDS] [--version VERSION] [--data FILE] [--idle SECONDS] [--seed N] [--lag MS]");
                return 2;
            }
            int socketPort = int.Parse(args[0]), httpPort = int.Parse(args[1]);
            string data = Path.Combine(AppContext.BaseDirectory, "data.json");
            for (int i = 2; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--round": RoundSecs = int.Parse(args[i + 1]); break;
                    case "--version": Version = args[i + 1]; break;
                    case "--data": data = args[i + 1]; break;
                    case "--idle": IdleSecs = int.Parse(args[i + 1]); break;
                    case "--seed": Rng = new Random(int.Parse(args[i + 1])); break;
                    case "--lag": LagMs = int.Parse(args[i + 1]); break;
                }
            }
            Load(data);

            var listener = new TcpListener(IPAddress.Loopback, socketPort);
            listener.Start();
            Http.Start(httpPort);
            clock = new Timer(_ => { lock (Sync) Lobby.Tick(); }, null, 1000, 1000);
            Console.WriteLine("Game server on 127.0.0.1: socket " + socketPort + ", http " + httpPort + ", round " + RoundSecs + " s, version " + Version);
            while (true)
            {
                new Session(listener.AcceptTcpClient()).Start();
            }
        }

        static void Load(string file)
        {
            JsonData d = JsonMapper.ToObject(File.ReadAllText(file));
            Bulletin = (string)d["bulletin"]["message"];
            BulletinActive = (bool)d["bulletin"]["active"];
            JsonData accounts = d["accounts"];
            for (int i = 0; i < accounts.Count; i++)
            {
                JsonData a = accounts[i];
                Accounts[(string)a["user"]] = new Account
                {
                    User = (string)a["user"],
                    Password = (string)a["password"],
                    Balance = (int)a["balance"],
                    Rooms = (string)a["rooms"],
                    Device = (string)a["device"],
                    Spin = (string)a["spin"],
                    Agent = (string)a["agent"],
                    Expired = (bool)a["expired"]
                };
            }
        }
    }
}
