// Stand-in game server: the requests of the Sfs2X stand-in (login, rooms, extension commands) and their answers.
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace GameServer
{
    static class Lobby
    {
        public static readonly List<Session> Sessions = new List<Session>();
        static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
        // every bet and ticket taken, for the claims and the HTTP history
        public static readonly List<Ticket> History = new List<Ticket>();

        public static void Tick()
        {
            foreach (var r in rooms.Values) r.Tick();
            if (Program.IdleSecs > 0)
                foreach (var s in Sessions.Where(s => s.Account != null && !s.NeverExpire && (DateTime.Now - s.LastSeen).TotalSeconds > Program.IdleSecs).ToList())
                    s.Close();
        }

        public static void Handle(Session s, Message m)
        {
            var p = m.Params;
            switch (m.Command)
            {
                case "login": Login(s, p.GetText("user"), p.GetText("pass"), p.GetSFSObject("params")); break;
                case "logout":
                    Leave(s);
                    s.Account = null;
                    s.Send(SFSEvent.LOGOUT, new SFSObject());
                    break;
                case "join": Join(s, p.GetText("room"), p.GetSFSObject("params")); break;
                case "ping": System.Threading.Tasks.Task.Delay(Program.LagMs).ContinueWith(_ => s.Send(SFSEvent.PING_PONG, p)); break;
                case "extension":
                    if (s.Account != null) Extension(s, p.GetText("cmd"), p.GetSFSObject("params"));
                    break;
            }
        }

        public static void Drop(Session s)
        {
            Leave(s);
            Sessions.Remove(s);
        }

        static void Login(Session s, string user, string pass, ISFSObject data)
        {
            Program.Accounts.TryGetValue(user ?? string.Empty, out var a);
            string newPass = data.GetText("new_password");
            if (a == null || a.Password != pass)
            {
                Error(s, "wrong_password", "Invalid user name or password");
                return;
            }
            if (newPass != null)
            {
                a.Password = newPass;
                a.Expired = false;
            }
            else if (a.Expired)
            {
                Error(s, "expired", "Your password has expired. Please change it");
                return;
            }
            s.Account = a;
            var lobby = new SFSObject();
            lobby.PutText("balance", ((int)a.Balance).ToString());
            lobby.PutText("rooms", a.Rooms);
            lobby.PutText("dtype", a.Device);
            lobby.PutText("stype", a.Spin);
            var reply = new SFSObject();
            reply.PutInt("id", s.Id);
            reply.PutText("name", a.User);
            reply.PutSFSObject("data", lobby);
            s.Send(SFSEvent.LOGIN, reply);
        }

        static void Error(Session s, string code, string message)
        {
            var e = new SFSObject();
            e.PutText("errorCode", code);
            e.PutText("errorMessage", message);
            s.Send(SFSEvent.LOGIN_ERROR, e);
        }

        static void Join(Session s, string name, ISFSObject data)
        {
            if (s.Account == null || !s.Account.Rooms.Split(',').Contains(name) || !Game.Table.ContainsKey(name))
            {
                var e = new SFSObject();
                e.PutText("errorMessage", "Room " + name + " is not available");
                s.Send(SFSEvent.ROOM_JOIN_ERROR, e);
                return;
            }
            Leave(s);
            int timer = data.GetInt("timer");
            string key = name + "/" + timer;
            if (!rooms.TryGetValue(key, out var room)) rooms[key] = room = new Room(name, timer);
            s.Room = room;
            room.Players.Add(s);
            var users = new SFSArray();
            foreach (var p in room.Players)
            {
                var u = new SFSObject();
                u.PutInt("id", p.Id);
                u.PutText("name", p.Account.User);
                users.AddSFSObject(u);
            }
            var reply = new SFSObject();
            reply.PutText("room", name);
            reply.PutSFSArray("users", users);
            s.Send(SFSEvent.ROOM_JOIN, reply);
        }

        static void Leave(Session s)
        {
            var room = s.Room;
            if (room == null) return;
            var e = new SFSObject();
            e.PutText("room", room.Name);
            e.PutInt("id", s.Id);
            foreach (var p in room.Players) p.Send(SFSEvent.USER_EXIT_ROOM, e);
            room.Players.Remove(s);
            s.Room = null;
        }

        static void Extension(Session s, string cmd, ISFSObject data)
        {
            var a = s.Account;
            var room = s.Room;
            var d = new SFSObject();
            switch (cmd)
            {
                case "spawnMe":
                case "PRINTER_SPAWN_ME":
                    if (room != null) s.Reply("init", room.Init(s));
                    return;
                case "current_time":
                    if (room == null) return;
                    d.PutInt("sec", room.Sec);
                    break;
                case "bet":
                case "PRINTER_BET":
                    Bet(s, cmd == "PRINTER_BET", data);
                    return;
                case "PRINTER_CLAIM_TICKET":
                {
                    var t = Find(a, data.GetLong("ticket_id"));
                    bool ok = t != null && t.Drawn && !t.Claimed && !t.Cancelled;
                    if (ok)
                    {
                        a.Balance += t.Win;
                        t.Claimed = true;
                    }
                    d.PutLong("ticket_id", ok ? t.Id : 0);
                    d.PutFloat("balance", a.Balance);
                    cmd = "claim_ticket";
                    break;
                }
                case "PRINTER_CANCEL_TICKET":
                {
                    var t = Find(a, data.GetLong("ticket_id"));
                    bool ok = t != null && !t.Drawn && !t.Cancelled;
                    if (ok)
                    {
                        a.Balance += t.Played;
                        t.Cancelled = true;
                    }
                    d.PutLong("ticket_id", ok ? t.Id : 0);
                    d.PutFloat("balance", a.Balance);
                    cmd = "delete";
                    break;
                }
                case "PRINTER_CLAIM_TODAY_TICKETS":
                    foreach (var t in History.Where(t => t.Account == a && t.Printed && t.Drawn && !t.Claimed && !t.Cancelled && t.Time.Date == DateTime.Today))
                    {
                        a.Balance += t.Win;
                        t.Claimed = true;
                    }
                    d.PutFloat("balance", a.Balance);
                    cmd = "claim_today_tickets";
                    break;
                case "PRINTER_AUTO_CLAIM":
                    a.AutoClaim = data.GetBool("auto_claim");
                    d.PutBool("auto_claim", a.AutoClaim);
                    cmd = "auto_claim";
                    break;
                case "cst":
                case "cgt":
                    a.Spin = data.GetInt("stype").ToString();
                    a.Device = data.GetText("dtype");
                    return;
                case "paySlip": // the games' handler reads nothing of the answer
                    break;
                case "password_change":
                {
                    bool ok = data.GetText("cur_password") == a.Password && !string.IsNullOrWhiteSpace(data.GetText("new_password"));
                    if (ok) a.Password = data.GetText("new_password");
                    d.PutBool("success", ok);
                    d.PutText("message", ok ? "Password changed" : "Current password is wrong");
                    break;
                }
                case "close_game":
                    Leave(s);
                    return;
                case "never_expire_session":
                    s.NeverExpire = true;
                    return;
                default:
                    return;
            }
            s.Reply(cmd, d);
        }

        static Ticket Find(Account a, long id) => History.FirstOrDefault(t => t.Id == id && t.Account == a && t.Printed);

        /// <summary>
        /// Takes the round's bets: each item is {seat, bet} or {group_id, seats:[{seat}], bet}.
        /// A normal terminal's bets join its one record of the round; a printer's make a ticket.
        /// </summary>
        static void Bet(Session s, bool printed, ISFSObject data)
        {
            var a = s.Account;
            var room = s.Room;
            var items = new List<BetItem>();
            foreach (ISFSObject o in data.GetSFSArray("bets") ?? new SFSArray())
            {
                var seats = o.ContainsKey("seats")
                    ? o.GetSFSArray("seats").Cast<ISFSObject>().Select(x => x.GetText("seat")).ToArray()
                    : new[] { o.GetText("seat") };
                items.Add(new BetItem { Group = o.GetText("group_id") ?? string.Empty, Seats = seats, Amount = o.GetInt("bet") });
            }
            int total = items.Sum(b => b.Amount);
            // a printer saves tickets while betting is open; a normal terminal sends its bets when it stops
            bool ok = room != null && data.GetLong("game_id") == room.GameId && room.Sec > (printed ? Room.StopBettingSecs : 0) && (items.Count > 0 || !printed)
                && items.All(b => b.Amount > 0) && total <= a.Balance;
            var d = new SFSObject();
            if (!ok)
            {
                if (printed)
                {
                    d.PutFloat("balance", a.Balance);
                    s.Reply("bet_not_saved", d);
                }
                else s.Reply("bet_error", d);
                return;
            }
            // a normal terminal sends its board even when empty: nothing is taken (the games read inplay 0)
            if (items.Count == 0)
            {
                d.PutFloat("balance", a.Balance);
                d.PutInt("inplay", 0);
                s.Reply("bet", d);
                return;
            }
            var t = printed ? null : room.Tickets.FirstOrDefault(x => x.Account == a && !x.Printed);
            if (t == null)
            {
                t = new Ticket { Account = a, Room = room, GameId = room.GameId, Printed = printed, DrawTime = room.DrawTime, StartChips = a.Balance };
                room.Tickets.Add(t);
                History.Add(t);
            }
            t.Bets.AddRange(items);
            a.Balance -= total;
            t.EndChips = a.Balance;
            if (!printed)
            {
                d.PutFloat("balance", a.Balance);
                d.PutInt("inplay", t.Played);
                // confirmed once the terminal has closed its own betting (at 5 it gives back what it still holds in play)
                if (room.Sec > Room.BetConfirmSecs) room.BetReplies.Add(() => s.Reply("bet", d));
                else s.Reply("bet", d);
                return;
            }
            var seatsArr = new SFSArray();
            foreach (var b in items)
            {
                var o = new SFSObject();
                o.PutText("seat", string.Join(",", b.Seats));
                o.PutFloat("chips", b.Amount);
                o.PutText("groupId", b.Group);
                seatsArr.AddSFSObject(o);
            }
            var betData = new SFSObject();
            betData.PutInt("game_id", (int)t.GameId);
            betData.PutLong("ticket_id", t.Id);
            betData.PutText("next_spin", room.NextSpin);
            betData.PutText("ticket_time", t.Time.ToString("yyyy-MM-dd HH:mm:ss"));
            betData.PutSFSArray("seats", seatsArr);
            d.PutSFSObject("bet_data", betData);
            d.PutLong("ticket_id", t.Id);
            d.PutFloat("balance", a.Balance);
            d.PutText("next_spin", room.NextSpin);
            s.Reply("bet_saved", d);
        }
    }
}
