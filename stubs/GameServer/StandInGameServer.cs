// Stand-in for the game's server: the login, player and game REST services that WWWController
// calls, answered over HTTP on 127.0.0.1 from state held in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using WelnoVioLib;

namespace GameServer
{
    public class StandInGameServer : IDisposable
    {
        private class Result
        {
            public double Score;
            public string Text;
            public DateTime Time;
        }

        private readonly int port;
        private readonly object sync = new object();
        private readonly Random random = new Random();
        private HttpListener listener;
        private Thread thread;

        private int nextPlayerID = 2;
        private int nextMessageID = 1;
        private readonly Dictionary<string, CPlayerProfile> players = new Dictionary<string, CPlayerProfile>();
        private readonly Dictionary<string, int> points = new Dictionary<string, int>();
        private readonly Dictionary<string, Dictionary<string, Result>> boards = new Dictionary<string, Dictionary<string, Result>>();
        private readonly List<CMessage> messages = new List<CMessage>();
        private readonly Dictionary<string, string> lastGameData = new Dictionary<string, string>();
        private readonly List<LuckyDraw_ItemDetail> rewards = new List<LuckyDraw_ItemDetail>
        {
            new LuckyDraw_ItemDetail { ID = 0, Name = "No reward", Seed = 60, Pool = int.MaxValue, Prize = string.Empty },
            new LuckyDraw_ItemDetail { ID = 1, Name = "Carrots", Seed = 25, Pool = 1000, Prize = "CARROTS=10" },
            new LuckyDraw_ItemDetail { ID = 2, Name = "Coins", Seed = 10, Pool = 100, Prize = "COINS=100" },
            new LuckyDraw_ItemDetail { ID = 3, Name = "Remove ads", Seed = 5, Pool = 10, Prize = "REMOVEADS=1" },
        };

        public StandInGameServer(int port = 35798)
        {
            this.port = port;
        }

        public void Start()
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            thread = new Thread(Loop);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            if (listener != null)
            {
                listener.Close();
                listener = null;
                thread.Join();
            }
        }

        public void Dispose()
        {
            Stop();
        }

        public CPlayerProfile FindPlayer(string id)
        {
            lock (sync)
            {
                CPlayerProfile p;
                return players.TryGetValue(id ?? string.Empty, out p) ? Copy(p) : null;
            }
        }

        public int GetPoints(string id)
        {
            lock (sync)
            {
                int n;
                return points.TryGetValue(id ?? string.Empty, out n) ? n : 0;
            }
        }

        private void Loop()
        {
            HttpListener own = listener;
            while (true)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = own.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                Serve(ctx);
            }
        }

        private void Serve(HttpListenerContext ctx)
        {
            string[] seg = ctx.Request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries)
                .Select(Uri.UnescapeDataString).ToArray();
            string line = ctx.Request.HttpMethod + " " + ctx.Request.Url.AbsolutePath + " -> ";
            try
            {
                Dictionary<string, string> form = ReadForm(ctx.Request);
                string body;
                lock (sync)
                {
                    body = seg.Length < 2 ? null : Answer(seg[0] + "/" + seg[1], seg.Skip(2).ToArray(), form);
                }

                byte[] bytes = Encoding.UTF8.GetBytes(body ?? string.Empty);
                ctx.Response.StatusCode = body == null ? 404 : 200;
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                line += ctx.Response.StatusCode;
            }
            catch (Exception ex)
            {
                ctx.Response.StatusCode = 500;
                line += "500 " + ex.Message;
            }

            ctx.Response.Close();
            Console.WriteLine(line);
        }

        private string Answer(string call, string[] args, Dictionary<string, string> form)
        {
            switch (call)
            {
                case "LoginRESTService/memberRegisterPlain": return RegisterPlain(form);
                case "LoginRESTService/memberRegister": return Register(form);
                case "LoginRESTService/loginSimple": return LoginSimple(form);
                case "LoginRESTService/login": return Login(form);
                case "LoginRESTService/logout": return Wrap(ByLoginID(Arg(args, 1)) != null);
                case "LoginRESTService/checkID": return Wrap(ByLoginID(Arg(args, 1)) != null);
                case "LoginRESTService/updateAccountWithBToken": return UpdateAccount(form, false);
                case "LoginRESTService/updateAccountInfo": return UpdateAccount(form, true);
                case "PlayerRESTService/postLeadingBoardResult": return PostResult(form);
                case "PlayerRESTService/getLeadingBoard": return GetLeadingBoard(args);
                case "PlayerRESTService/getFriendLeadingBoard": return GetFriendLeadingBoard(form);
                case "PlayerRESTService/getMessages": return GetMessages(args, form, false);
                case "PlayerRESTService/getMessagesWithFB": return GetMessages(args, form, true);
                case "PlayerRESTService/postMessageContent": return PostMessage(form);
                case "PlayerRESTService/requestLuckyDraw": return LuckyDraw(form);
                case "PlayerRESTService/convertGamePoints": return ConvertPoints(form);
                case "PlayerRESTService/postPlayerGameData": return PostGameData(args, form);
                case "PlayerRESTService/getPlayerGameData": return GetGameData(args);
                case "GameRESTService/randomGetPlayerGeneral": return RandomPlayer();
                default: return null;
            }
        }

        // The payload's JSON, serialized once more as a JSON string: what PrepareWebRespone unwraps.
        private static string Wrap(object payload)
        {
            return JsonConvert.SerializeObject(JsonConvert.SerializeObject(payload));
        }

        private static string Arg(string[] args, int i)
        {
            return i < args.Length ? args[i] : string.Empty;
        }

        private static string Field(Dictionary<string, string> form, string name)
        {
            string v;
            return form.TryGetValue(name, out v) ? v : string.Empty;
        }

        private static int ToInt(string s, int fallback)
        {
            int n;
            return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : fallback;
        }

        private static CPlayerProfile Copy(CPlayerProfile p)
        {
            return JsonConvert.DeserializeObject<CPlayerProfile>(JsonConvert.SerializeObject(p));
        }

        // What the server sends of a record: a copy without the password, with the given status.
        private static CPlayerProfile Public(CPlayerProfile p, CPlayerProfile.ENUM_MEMBERSTATUS status)
        {
            CPlayerProfile c = Copy(p);
            c.Password = null;
            c.MSTS = (int)status;
            return c;
        }

        private CPlayerProfile Player(string id)
        {
            CPlayerProfile p;
            if (id == null || !players.TryGetValue(id, out p))
            {
                return null;
            }

            p.LastAccessTime = DateTime.Now;
            return p;
        }

        private CPlayerProfile ByLoginID(string loginID)
        {
            return Player(players.Values.Where(x => loginID.Length > 0 && x.LoginID == loginID).Select(x => x.ID).FirstOrDefault());
        }

        private CPlayerProfile ByUDID(string udid)
        {
            return Player(players.Values.Where(x => udid.Length > 0 && x.UDID == udid).Select(x => x.ID).FirstOrDefault());
        }

        private string Add(CPlayerProfile p)
        {
            p.ID = (nextPlayerID++).ToString(CultureInfo.InvariantCulture);
            p.MSTS = (int)CPlayerProfile.ENUM_MEMBERSTATUS.VALID;
            p.LastAccessTime = DateTime.Now;
            // A player without social accounts has empty IDs, not none.
            p.FB = p.FB ?? string.Empty;
            p.GP = p.GP ?? string.Empty;
            players[p.ID] = p;
            Player(p.ID);
            return Wrap(Public(p, CPlayerProfile.ENUM_MEMBERSTATUS.VALID));
        }

        private static string Status(string udid, string loginID, CPlayerProfile.ENUM_MEMBERSTATUS status)
        {
            CPlayerProfile p = new CPlayerProfile();
            p.ID = "0";
            p.UDID = udid;
            p.LoginID = loginID;
            p.MSTS = (int)status;
            return Wrap(p);
        }

        private string RegisterPlain(Dictionary<string, string> form)
        {
            string udid = Field(form, "udid");
            string loginID = Field(form, "loginID");
            CPlayerProfile known = ByUDID(udid) ?? ByLoginID(loginID);
            if (known != null)
            {
                return Wrap(Public(known, CPlayerProfile.ENUM_MEMBERSTATUS.ALREADY_EXIST));
            }

            CPlayerProfile p = new CPlayerProfile();
            p.UDID = udid;
            p.LoginID = loginID.Length > 0 ? loginID : udid;
            p.GameID = Field(form, "gameID");
            return Add(p);
        }

        private string Register(Dictionary<string, string> form)
        {
            CPlayerProfile p = JsonConvert.DeserializeObject<CPlayerProfile>(Field(form, "content"));
            if (p == null)
            {
                return Status(string.Empty, string.Empty, CPlayerProfile.ENUM_MEMBERSTATUS.NOT_SPECIFIED);
            }

            CPlayerProfile known = ByUDID(p.UDID ?? string.Empty) ?? ByLoginID(p.LoginID ?? string.Empty);
            if (known != null)
            {
                return Wrap(Public(known, CPlayerProfile.ENUM_MEMBERSTATUS.ALREADY_EXIST));
            }

            return Add(p);
        }

        private string LoginSimple(Dictionary<string, string> form)
        {
            string udid = Field(form, "udid");
            CPlayerProfile p = ByUDID(udid);
            if (p == null)
            {
                return Status(udid, string.Empty, CPlayerProfile.ENUM_MEMBERSTATUS.NOT_FOUND);
            }

            return Wrap(Public(p, CPlayerProfile.ENUM_MEMBERSTATUS.VALID));
        }

        private string Login(Dictionary<string, string> form)
        {
            string loginID = Field(form, "loginID");
            CPlayerProfile p = ByLoginID(loginID);
            if (p == null)
            {
                return Status(string.Empty, loginID, CPlayerProfile.ENUM_MEMBERSTATUS.NOT_FOUND);
            }

            if (!string.IsNullOrEmpty(p.Password) && p.Password != Field(form, "pswHash"))
            {
                return Status(string.Empty, loginID, CPlayerProfile.ENUM_MEMBERSTATUS.WRONG_PSW);
            }

            return Wrap(Public(p, CPlayerProfile.ENUM_MEMBERSTATUS.VALID));
        }

        // An empty field leaves the kept value as it is.
        private static string Keep(Dictionary<string, string> form, string name, string current)
        {
            string v = Field(form, name);
            return v.Length > 0 ? v : current;
        }

        private string UpdateAccount(Dictionary<string, string> form, bool info)
        {
            CPlayerProfile p = Player(Field(form, "id"));
            if (p == null)
            {
                return Wrap(false);
            }

            p.FB = Keep(form, "fb", p.FB);
            p.GP = Keep(form, "gp", p.GP);
            p.Token = Keep(form, "bt", p.Token);
            if (info)
            {
                p.LoginID = Keep(form, "lg", p.LoginID);
                p.FirstName = Keep(form, "fn", p.FirstName);
                p.LastName = Keep(form, "ln", p.LastName);
                p.Email = Keep(form, "em", p.Email);
                p.Mobile = Keep(form, "tel", p.Mobile);
            }

            return Wrap(true);
        }

        private string PostResult(Dictionary<string, string> form)
        {
            CPlayerProfile p = Player(Field(form, "pid"));
            string text = Field(form, "result");
            double score;
            if (p == null || !double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out score))
            {
                return Wrap(false);
            }

            Dictionary<string, Result> board;
            if (!boards.TryGetValue(Field(form, "lbid"), out board))
            {
                board = new Dictionary<string, Result>();
                boards[Field(form, "lbid")] = board;
            }

            Result old;
            if (!board.TryGetValue(p.ID, out old) || score > old.Score)
            {
                board[p.ID] = new Result { Score = score, Text = text, Time = DateTime.Now };
            }

            return Wrap(true);
        }

        // The board's rows, best score first (earlier first on a tie), ranked from 1.
        private List<LBRD> Ranked(string lbid, Func<CPlayerProfile, bool> keep)
        {
            List<LBRD> rows = new List<LBRD>();
            Dictionary<string, Result> board;
            if (!boards.TryGetValue(lbid, out board))
            {
                return rows;
            }

            foreach (KeyValuePair<string, Result> e in board.OrderByDescending(x => x.Value.Score).ThenBy(x => x.Value.Time))
            {
                CPlayerProfile p = players[e.Key];
                if (keep(p))
                {
                    LBRD row = new LBRD();
                    row.PID = ToInt(p.ID, 0);
                    row.LGN = p.LoginID ?? string.Empty;
                    row.FBID = p.FB ?? string.Empty;
                    row.GPID = p.GP ?? string.Empty;
                    row.PNAME = !string.IsNullOrEmpty(p.FirstName) ? p.FirstName : row.LGN;
                    row.PLVL = p.Level;
                    row.REST = e.Value.Text;
                    row.RANK = rows.Count + 1;
                    rows.Add(row);
                }
            }

            return rows;
        }

        private string BoardAnswer(string lbid, string pid, List<LBRD> rows, int start, int count, bool best)
        {
            CLeaderBoardResult r = new CLeaderBoardResult();
            r.LBID = ToInt(lbid, -1);
            r.CurrentDT = DateTime.Now;
            LBRD mine = rows.FirstOrDefault(x => x.PID.ToString(CultureInfo.InvariantCulture) == pid);
            r.RANK = mine != null ? mine.RANK : -1;
            if (!best)
            {
                rows.Reverse();
            }

            r.PL = rows.Skip(Math.Max(start, 0)).Take(count > 0 ? count : rows.Count).ToList();
            return Wrap(r);
        }

        // getLeadingBoard/<game>/<board>/<player>/<start>/<rows>/<1: best first>
        private string GetLeadingBoard(string[] args)
        {
            string lbid = Arg(args, 1);
            string pid = Arg(args, 2);
            Player(pid);
            return BoardAnswer(lbid, pid, Ranked(lbid, p => true), ToInt(Arg(args, 3), 0), ToInt(Arg(args, 4), 0), Arg(args, 5) != "0");
        }

        // friends is the text "FacebookID in ('a','b')", quotes in an ID doubled.
        private string GetFriendLeadingBoard(Dictionary<string, string> form)
        {
            HashSet<string> friends = new HashSet<string>();
            foreach (Match m in Regex.Matches(Field(form, "friends"), "'((?:[^']|'')*)'"))
            {
                friends.Add(m.Groups[1].Value.Replace("''", "'"));
            }

            string lbid = Field(form, "lbid");
            string pid = Field(form, "pid");
            Player(pid);
            List<LBRD> rows = Ranked(lbid, p => !string.IsNullOrEmpty(p.FB) && friends.Contains(p.FB));
            return BoardAnswer(lbid, pid, rows, 0, 0, true);
        }

        private string PostMessage(Dictionary<string, string> form)
        {
            CMessage msg = JsonConvert.DeserializeObject<CMessage>(Field(form, "msgContent"));
            if (msg == null)
            {
                return Wrap(false);
            }

            msg.Init();
            if (msg.ID <= 0)
            {
                msg.ID = nextMessageID;
            }

            nextMessageID = Math.Max(nextMessageID, msg.ID + 1);
            messages.RemoveAll(x => x.ID == msg.ID);
            messages.Add(msg);
            return Wrap(true);
        }

        private static DateTime Day(string s, DateTime fallback)
        {
            DateTime d;
            return DateTime.TryParseExact(s, "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d : fallback;
        }

        // getMessages[WithFB]/<game>/<nature, -1 for all>/<player>: the messages in effect between
        // et and ed, for everyone (no player named) or for this player (its ID, or its FB or GP ID).
        private string GetMessages(string[] args, Dictionary<string, string> form, bool withSocial)
        {
            int nature = ToInt(Arg(args, 1), -1);
            string pid = Arg(args, 2);
            Player(pid);
            DateTime from = Day(Field(form, "et"), DateTime.MinValue);
            DateTime to = Day(Field(form, "ed"), DateTime.MaxValue);
            string fb = withSocial ? Field(form, "fb") : string.Empty;
            string gp = withSocial ? Field(form, "gp") : string.Empty;
            int rows = ToInt(Field(form, "nr"), 0);

            List<CMessage> found = messages.Where(m =>
                (nature == -1 || m.NT == nature)
                && Day(m.EDT, DateTime.MinValue) <= to && Day(m.XDT, DateTime.MaxValue) >= from
                && (string.IsNullOrEmpty(m.PlayerID) || m.PlayerID == "0" || m.PlayerID == "-1" || m.PlayerID == pid
                    || (fb.Length > 0 && m.PlayerID == fb) || (gp.Length > 0 && m.PlayerID == gp)))
                .Skip(Math.Max(ToInt(Field(form, "sr"), 0), 0)).ToList();
            return Wrap(rows > 0 ? found.Take(rows).ToList() : found);
        }

        // Draws one of the rewards still in their pool, weighted by Seed.
        private string LuckyDraw(Dictionary<string, string> form)
        {
            Player(Field(form, "pid"));
            List<LuckyDraw_ItemDetail> open = rewards.Where(x => x.Pool > 0).ToList();
            int roll = random.Next(open.Sum(x => x.Seed));
            LuckyDraw_ItemDetail pick = open.Last();
            foreach (LuckyDraw_ItemDetail item in open)
            {
                if (roll < item.Seed)
                {
                    pick = item;
                    break;
                }

                roll -= item.Seed;
            }

            pick.Pool--;
            CLuckyDrawResult r = new CLuckyDrawResult();
            r.PlayerID = ToInt(Field(form, "pid"), 0);
            r.RewardID = pick.ID.ToString(CultureInfo.InvariantCulture);
            r.RewardName = pick.Name;
            r.RewardDesc = pick.Prize;
            r.Init();
            string[] prize = pick.Prize.Split('=');
            if (prize.Length == 2)
            {
                r.AddResult(prize[0], prize[1]);
            }

            return Wrap(r);
        }

        private string ConvertPoints(Dictionary<string, string> form)
        {
            CPlayerProfile p = Player(Field(form, "pid"));
            int pts;
            if (p == null || !int.TryParse(Field(form, "pts"), NumberStyles.Integer, CultureInfo.InvariantCulture, out pts))
            {
                return Wrap(false);
            }

            p.FB = Keep(form, "fb", p.FB);
            p.GP = Keep(form, "gp", p.GP);
            p.Token = Keep(form, "bt", p.Token);
            points[p.ID] = GetPoints(p.ID) + pts;
            return Wrap(true);
        }

        // postPlayerGameData/<game>/<type>/<player>/<score>, the timeline in the binary field content.
        private string PostGameData(string[] args, Dictionary<string, string> form)
        {
            CPlayerProfile p = Player(Arg(args, 2));
            if (p == null || !form.ContainsKey("content"))
            {
                return Wrap(false);
            }

            lastGameData[Arg(args, 1)] = form["content"];
            return Wrap(true);
        }

        // getPlayerGameData/<game>/<type>: the timeline of that type posted last, as its plain text
        // in one JSON string ("" when none).
        private string GetGameData(string[] args)
        {
            string text;
            return JsonConvert.SerializeObject(lastGameData.TryGetValue(Arg(args, 1), out text) ? text : string.Empty);
        }

        // Any player it holds (the asker sends no ID); nothing if none.
        private string RandomPlayer()
        {
            List<CPlayerProfile> all = players.Values.ToList();
            if (all.Count == 0)
            {
                return JsonConvert.SerializeObject(string.Empty);
            }

            return Wrap(Public(all[random.Next(all.Count)], CPlayerProfile.ENUM_MEMBERSTATUS.VALID));
        }

        // The posted fields, multipart/form-data as WWWForm sends them.
        private static Dictionary<string, string> ReadForm(HttpListenerRequest req)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            if (!req.HasEntityBody)
            {
                return form;
            }

            byte[] body;
            using (MemoryStream ms = new MemoryStream())
            {
                req.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }

            string type = req.ContentType ?? string.Empty;
            int b = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (b < 0)
            {
                foreach (string pair in Encoding.UTF8.GetString(body).Split('&').Where(x => x.Contains('=')))
                {
                    form[WebUtility.UrlDecode(pair.Split('=')[0])] = WebUtility.UrlDecode(pair.Substring(pair.IndexOf('=') + 1));
                }

                return form;
            }

            // Latin1 keeps one char per byte, so binary parts survive the split.
            string boundary = "--" + type.Substring(b + 9).Split(';')[0].Trim().Trim('"');
            foreach (string part in Encoding.Latin1.GetString(body).Split(boundary))
            {
                int head = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                Match name = head < 0 ? Match.Empty : Regex.Match(part.Substring(0, head), "\\bname=\"?([^\";\r\n]*)");
                if (name.Success)
                {
                    string value = part.Substring(head + 4);
                    value = value.EndsWith("\r\n", StringComparison.Ordinal) ? value.Substring(0, value.Length - 2) : value;
                    form[name.Groups[1].Value] = Encoding.UTF8.GetString(Encoding.Latin1.GetBytes(value));
                }
            }

            return form;
        }
    }
}
