// Stand-in game server: the HTTP endpoints under /portal/ and /gameserver/ that the client reads with WWW.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using LitJson;

namespace GameServer
{
    static class Http
    {
        public static void Start(int port)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var ctx = listener.GetContext();
                    ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
                }
            }) { IsBackground = true }.Start();
        }

        static void Serve(HttpListenerContext ctx)
        {
            string body;
            int status = 200;
            var q = ctx.Request.QueryString;
            lock (Program.Sync)
            {
                switch (ctx.Request.Url.AbsolutePath.TrimEnd('/'))
                {
                    case "/portal/gameHistoryREST/getversion":
                        body = Obj(("P", Program.Version), ("D", Program.Version), ("M", Program.Version)).ToJson();
                        break;
                    case "/portal/download/installer":
                        body = "installer of client version " + Program.Version;
                        break;
                    // an admin's action: moves points from (adjust_points) or to (transfer_points) a user's balance and tells his terminals
                    case "/admin/points":
                    {
                        var cmd = q["cmd"] == "adjust_points" ? "adjust_points" : "transfer_points";
                        if (!Program.Accounts.TryGetValue(q["user"] ?? string.Empty, out var a) || !float.TryParse(q["points"], out var points))
                        {
                            status = 400;
                            body = "user and points wanted";
                            break;
                        }
                        a.Balance += cmd == "adjust_points" ? -points : points;
                        var d = new Sfs2X.Entities.Data.SFSObject();
                        d.PutFloat(cmd, points);
                        d.PutFloat("balance", a.Balance);
                        foreach (var s in Lobby.Sessions.Where(s => s.Account == a)) s.Reply(cmd, d);
                        body = Obj(("balance", (double)a.Balance)).ToJson();
                        break;
                    }
                    case "/portal/message/index":
                        body = Obj(("message", Program.Bulletin), ("active", Program.BulletinActive)).ToJson();
                        break;
                    case "/gameserver/printerGameResultREST/index":
                    {
                        var list = List(Tickets(q["username"], q["fromDate"], q["toDate"])
                            .Where(t => t.Printed && t.Room.Name == q["game"] && (q["gametype"] == null || t.Room.Timer.ToString() == q["gametype"])));
                        // asked without a gametype (RT4.GameR4) it answers the bare list
                        body = (q["gametype"] == null ? list : Obj(("data", list))).ToJson();
                        break;
                    }
                    case "/gameserver/index":
                        body = List(Tickets(q["username"], null, null).Where(t => t.Room.Name == q["gameName"])).ToJson();
                        break;
                    case "/gameserver/playerGames":
                    {
                        var all = Tickets(q["username"], q["fromDate"], q["toDate"]).ToList();
                        var both = new JsonData();
                        both.Add(List(all.Where(t => t.Printed)));
                        both.Add(List(all.Where(t => !t.Printed)));
                        body = both.ToJson();
                        break;
                    }
                    default:
                        status = 404;
                        body = "not found";
                        break;
                }
            }
            var bytes = Encoding.UTF8.GetBytes(body);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        // fromDate/toDate are the client's local midnights in ms since 1970 (as it computes them); missing ones don't filter
        static IEnumerable<Ticket> Tickets(string user, string from, string to)
        {
            long day(DateTime d) => (long)(d.Date - new DateTime(1970, 1, 1)).TotalMilliseconds;
            bool after(Ticket t) => !long.TryParse(from, out var f) || day(t.Time) >= f;
            bool before(Ticket t) => !long.TryParse(to, out var e) || day(t.Time) <= e;
            return Lobby.History.Where(t => t.Account.User == user && after(t) && before(t));
        }

        static JsonData Obj(params (string key, JsonData value)[] fields)
        {
            var o = new JsonData();
            o.SetJsonType(JsonType.Object);
            foreach (var f in fields) o[f.key] = f.value;
            return o;
        }

        static JsonData List(IEnumerable<Ticket> tickets)
        {
            var a = new JsonData();
            a.SetJsonType(JsonType.Array);
            foreach (var t in tickets) a.Add(Ticket(t));
            return a;
        }

        // the keys the games' history and the roulette reports read; doubles stay doubles for LitJson's strict casts
        static JsonData Ticket(Ticket t)
        {
            var bets = new JsonData();
            bets.SetJsonType(JsonType.Array);
            var groups = new JsonData();
            groups.SetJsonType(JsonType.Array);
            foreach (var b in t.Bets)
            {
                if (b.Seats.Length == 1) bets.Add(Obj(("seatNo", b.Seats[0]), ("chips", b.Amount), ("prize", (double)b.Won)));
                else groups.Add(Obj(("group", b.Group), ("seatNo", string.Join(",", b.Seats)), ("chips", b.Amount), ("prize", (double)b.Won)));
            }
            return Obj(("ticketId", (int)t.Id), ("gameId", (int)t.GameId), ("gameName", t.Room.Game.Name),
                ("deviceType", t.Printed ? "P" : "D"), ("agent", t.Account.Agent),
                ("playedChips", t.Played), ("winChips", (int)t.Win), ("claimed", t.Claimed), ("cancelled", t.Cancelled),
                ("luckyNo", t.Lucky), ("bonusSpin", false), ("bonusSpinVal", 1),
                ("stokezPoints", 0.0), ("galrilixPoints", 0.0),
                ("ticketTime", t.Time.ToString("yyyy-MM-dd HH:mm:ss")), ("spinTime", t.DrawTime.ToString("yyyy-MM-dd HH:mm:ss")),
                ("startChips", (int)t.StartChips), ("endChips", (int)t.EndChips),
                ("bets", bets), ("groupBets", groups));
        }
    }
}
