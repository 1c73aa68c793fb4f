// Stands in for the SmartFox 2X C# client: the connection to the game server, its queued events and known users.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Logging;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Sfs2X
{
    /// <summary>
    /// A reader thread turns each line from the server into an event and queues it; ProcessEvents,
    /// called from the game's frame loop, hands them to the listeners on the caller's thread.
    /// </summary>
    public class SmartFox
    {
        readonly ConcurrentQueue<SFSEvent> events = new ConcurrentQueue<SFSEvent>();
        readonly Dictionary<string, EventListenerDelegate> listeners = new Dictionary<string, EventListenerDelegate>();
        readonly Dictionary<int, User> users = new Dictionary<int, User>();
        TcpClient tcp;
        StreamWriter writer;
        volatile bool connected;

        internal readonly Logger Logger = new Logger();
        public bool IsConnected => connected;
        public User MySelf { get; private set; }

        public void AddEventListener(string type, EventListenerDelegate listener)
        {
            listeners.TryGetValue(type, out var current);
            listeners[type] = current + listener;
        }

        public void RemoveAllEventListeners() => listeners.Clear();

        public void Connect(ConfigData config)
        {
            new Thread(() =>
            {
                var client = new TcpClient();
                try
                {
                    client.Connect(config.Host, config.Port);
                }
                catch (Exception e)
                {
                    Logger.Log(LogLevel.WARN, "connection to " + config.Host + ":" + config.Port + " failed: " + e.Message);
                    Queue(SFSEvent.CONNECTION, "success", false);
                    return;
                }
                tcp = client;
                writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
                connected = true;
                Queue(SFSEvent.CONNECTION, "success", true);
                Read(client);
            }) { IsBackground = true }.Start();
        }

        void Read(TcpClient client)
        {
            string reason = "server closed the connection";
            try
            {
                var reader = new StreamReader(client.GetStream(), Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var m = Message.Parse(line);
                    if (m.Command == SFSEvent.PING_PONG)
                        m.Params.PutInt("lagValue", (int)(Now() - m.Params.GetLong("t")));
                    events.Enqueue(new SFSEvent(m.Command, m.Params));
                }
            }
            catch (Exception e)
            {
                reason = e.Message;
            }
            if (tcp != client) return; // disconnected on purpose: already reported
            connected = false;
            Logger.Log(LogLevel.WARN, "connection lost: " + reason);
            Queue(SFSEvent.CONNECTION_LOST, "reason", reason);
        }

        void Queue(string type, string key, object value)
        {
            var p = new SFSObject();
            if (value is bool b) p.PutBool(key, b); else p.PutText(key, (string)value);
            events.Enqueue(new SFSEvent(type, p));
        }

        internal static long Now() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        public void Send(BaseRequest request)
        {
            var w = writer;
            if (!connected || w == null)
            {
                Logger.Log(LogLevel.WARN, "not connected: " + request.Message.Command + " dropped");
                return;
            }
            try
            {
                lock (w) w.WriteLine(request.Message.ToLine());
            }
            catch (Exception e)
            {
                Logger.Log(LogLevel.WARN, "send failed: " + e.Message);
            }
        }

        public void ProcessEvents()
        {
            while (events.TryDequeue(out var e))
            {
                switch (e.Type)
                {
                    case SFSEvent.LOGIN:
                        // The user is built from the event's id and name fields, and listeners
                        // read those fields from Params. In the real client, Params is a
                        // dictionary, and the LOGIN event carries a User object under "user".
                        MySelf = AddUser(e.Params);
                        break;
                    case SFSEvent.ROOM_JOIN:
                        foreach (ISFSObject u in e.Params.GetSFSArray("users")) AddUser(u);
                        break;
                    case SFSEvent.LOGOUT:
                    case SFSEvent.CONNECTION_LOST:
                        MySelf = null;
                        users.Clear();
                        break;
                }
                if (listeners.TryGetValue(e.Type, out var listener) && listener != null) listener(e);
            }
        }

        User AddUser(ISFSObject u)
        {
            var user = new User(u.GetInt("id"), u.GetText("name"));
            users[user.Id] = user;
            return user;
        }

        public User GetUserById(int id) => users.TryGetValue(id, out var u) ? u : null;

        public void Disconnect()
        {
            var client = tcp;
            tcp = null;
            connected = false;
            client?.Close();
            if (client != null) Queue(SFSEvent.CONNECTION_LOST, "reason", "manual");
        }
    }
}
