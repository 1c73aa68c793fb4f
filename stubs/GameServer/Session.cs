// Stand-in game server: one client connection, reading the Sfs2X stand-in's messages line by line.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace GameServer
{
    /// <summary>
    /// Each message arrives here as one text line and is handled under the shared lock. A SmartFox
    /// 2X server instead speaks its own binary protocol.
    /// </summary>
    class Session
    {
        static int lastId;
        public readonly int Id = Interlocked.Increment(ref lastId);
        readonly TcpClient client;
        readonly StreamWriter writer;
        public Account Account;
        public Room Room;
        public bool NeverExpire;
        public DateTime LastSeen = DateTime.Now;

        public Session(TcpClient client)
        {
            this.client = client;
            writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
        }

        public void Start() => new Thread(Run) { IsBackground = true }.Start();

        void Run()
        {
            lock (Program.Sync) Lobby.Sessions.Add(this);
            try
            {
                var reader = new StreamReader(client.GetStream(), Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var m = Message.Parse(line);
                    lock (Program.Sync)
                    {
                        LastSeen = DateTime.Now;
                        Lobby.Handle(this, m);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("session " + Id + ": " + e.Message);
            }
            lock (Program.Sync) Lobby.Drop(this);
            client.Close();
        }

        public void Send(string command, SFSObject p)
        {
            try
            {
                lock (writer) writer.WriteLine(new Message(command, p).ToLine());
            }
            catch (Exception) { }
        }

        /// <summary>An extension response: what the client's SFSConnect raises as onExtensionResponse(cmd, data).</summary>
        public void Reply(string cmd, SFSObject data)
        {
            var p = new SFSObject();
            p.PutText("cmd", cmd);
            p.PutSFSObject("params", data);
            Send("extensionResponse", p);
        }

        public void Close() => client.Close();
    }
}
