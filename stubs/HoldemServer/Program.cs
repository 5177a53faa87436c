// Stand-in for the game's servers, NOT the real game server. It plays the version/server-list
// server (port 31211), the game server (port 31324) and the web server for player photos and the
// update file (port 31280), all on 127.0.0.1 only, so that the Holdem client can run on one
// machine. Users, rooms, seats, messages and bonuses live in memory (users seeded from users.txt);
// each message the client sends gets the replies that the client's handlers parse
// (src/Game1.LoadContent.cs LoadContent, src/Game1.cs Listening, src/Game1.Messages.cs
// ListeningProc). At a table with one user the stand-in seats its own player "house", which only
// checks or calls. Users with rentals (users.txt) are room managers: they rent rooms with a title
// and a fee, and get that share of each pot there; a manager is satisfied after 10 hands at the
// rooms they rent, and the rental period ends with the UTC month. Amounts are in GTQ (symbol Q);
// the stand-in takes no house fee.
// Operator lines "<user id> <message>", read from standard input and from the --operator file,
// go to that user's connection as they are (a table message with its "<room>#>" prefix), e.g.
// "alice notice$Hello$5000" or "alice 1#>requestFold$".
// Options: --new-version <v>  the version check answers noMatchVersion$ with this version (at
//                             least 5 characters, e.g. 1.38.0) unless the client has it;
//          --auto-select      okMatchVer$False: the client connects to the first server itself;
//          --http-port <n>    the web server's port (default 31280);
//          --operator <path>  a file (lines appended to it) or named pipe of operator lines.
using System.Collections.Concurrent;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

namespace HoldemServer;

/// <summary>The framing of src/RWConnection.cs: 4-byte little-endian length, then DES-CBC.</summary>
static class Wire
{
	static readonly byte[] Key = Encoding.Default.GetBytes("CHANGEME");

	public static string Read(Stream s)
	{
		var len = new byte[4];
		s.ReadExactly(len);
		var data = new byte[BitConverter.ToInt32(len, 0)];
		s.ReadExactly(data);
		using var des = DES.Create();
		des.Key = Key;
		return Encoding.UTF8.GetString(des.DecryptCbc(data, Key));
	}

	public static void Write(Stream s, string msg)
	{
		using var des = DES.Create();
		des.Key = Key;
		var ct = des.EncryptCbc(Encoding.UTF8.GetBytes(msg), Key);
		s.Write(BitConverter.GetBytes(ct.Length));
		s.Write(ct);
		s.Flush();
	}
}

/// <summary>One client connection; replies go out in order through a queue and a writer thread.</summary>
class Conn
{
	public readonly TcpClient Tcp;
	public readonly NetworkStream Ns;
	public Session S;
	readonly BlockingCollection<string> queue = new();

	public Conn(TcpClient tcp)
	{
		Tcp = tcp;
		Ns = tcp.GetStream();
		new Thread(() =>
		{
			try { foreach (var m in queue.GetConsumingEnumerable()) Wire.Write(Ns, m); } catch (Exception) { }
			Tcp.Close();
		}) { IsBackground = true }.Start();
	}

	public void Send(string m)
	{
		Console.WriteLine("-> " + (S?.U.Id ?? "?") + ": " + m);
		try { queue.Add(m); } catch (InvalidOperationException) { }
	}

	public void Close() => queue.CompleteAdding();
}

class User
{
	public string Id, Pwd, Photo = Program.NoPhoto, Voice = "m_1_";
	public decimal Credit, Bonus, MainCredit, MainBonus;
	public int Rentals, MgrHands;   // rentals left; hands dealt at the rooms the user rents
	public bool Manager;
	public DateTime Daily;
	public List<Msg> Box = new();
	public List<string> DenyMsg = new(), DenyPhoto = new();
}

class Msg
{
	public string Key, From, To, Text, Date;
	public bool Read;
	public override string ToString() => Key + "#@" + From + "#@" + To + "#@" + Text + "#@" + Date;
}

class Session
{
	public User U;
	public Conn C;
	public string Code;
	public bool Loaded, MsgLoaded;
	public DateTime Dropped;
	public List<Table> Rooms = new();
	public int ViewRoom = -1, MsgPos, MsgPage = 10; // MsgPos: messages the client's list holds
	public decimal ShownC, ShownB;
	public Dictionary<int, decimal> Profit = new(), Ratio = new(); // by room: profit, auto-charge %
	public void Send(string m) => C?.Send(m);
}

static partial class Program
{
	public const string NoPhoto = "noPhoto_-.jpg", Bot = "house";
	const int GamePort = 31324, CntRoom = 10, CsPeriod = 1000, SatisfyHands = 10;
	const decimal MaxFee = 0.1m;
	static readonly object G = new();
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
	static readonly Dictionary<string, User> Users = new();
	static readonly Dictionary<string, List<string>> GuestsByIp = new();
	static readonly List<Session> Sessions = new();
	static readonly SortedDictionary<int, Table> Tables = new();
	static string NewVersion, Web;
	static bool AutoSelect;
	static byte[] Png;
	static int msgNo;

	static void Main(string[] args)
	{
		int httpPort = 31280;
		string ops = null;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--new-version") NewVersion = args[++i];
			else if (args[i] == "--auto-select") AutoSelect = true;
			else if (args[i] == "--http-port") httpPort = int.Parse(args[++i]);
			else if (args[i] == "--operator") ops = args[++i];
		}
		if (NewVersion != null && NewVersion.Length < 5)
		{
			Console.Error.WriteLine("--new-version needs at least 5 characters (the client reads its 5th), e.g. 1.38.0");
			return;
		}
		CultureInfo.DefaultThreadCurrentCulture = Inv;
		Web = "http://127.0.0.1:" + httpPort + "/";
		Png = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "photo.png"));
		foreach (var line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "users.txt")))
		{
			var f = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (f.Length < 8 || f[0].StartsWith('#') || f[0] == Bot) continue;
			Users[f[0]] = new User
			{
				Id = f[0], Pwd = f[1], Credit = decimal.Parse(f[2], Inv), Bonus = decimal.Parse(f[3], Inv),
				MainCredit = decimal.Parse(f[4], Inv), MainBonus = decimal.Parse(f[5], Inv),
				Photo = f[6] == "yes" ? f[0] + "_-1.png" : NoPhoto, Rentals = int.Parse(f[7]), Manager = f[7] != "0"
			};
		}
		Tables[1] = new Table(1, 0.01m, 0.02m, 9, false, "Good Game") { Seeded = true };
		Tables[2] = new Table(2, 0.05m, 0.1m, 6, false, "Friendly table") { Seeded = true };

		var http = new HttpListener();
		http.Prefixes.Add(Web);
		http.Start();
		Loop(() => { var ctx = http.GetContext(); ThreadPool.QueueUserWorkItem(_ => ServeHttp(ctx)); });
		var ver = new TcpListener(IPAddress.Loopback, 31211);
		ver.Start();
		Loop(() => { var tcp = ver.AcceptTcpClient(); new Thread(() => ServeVersion(tcp)) { IsBackground = true }.Start(); });
		var game = new TcpListener(IPAddress.Loopback, GamePort);
		game.Start();
		Loop(() => { var tcp = game.AcceptTcpClient(); new Thread(() => ServeGame(tcp)) { IsBackground = true }.Start(); });
		Console.WriteLine("Holdem server stand-in: 127.0.0.1 ports 31211, " + GamePort + ", http " + httpPort
			+ (NewVersion != null ? ", newer version " + NewVersion : ""));
		new Thread(() => Operator(Console.In, false)) { IsBackground = true }.Start();
		if (ops != null)
			new Thread(() =>
			{
				var fs = new FileStream(ops, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				if (fs.CanSeek) fs.Seek(0, SeekOrigin.End);
				Operator(new StreamReader(fs), true);
			}) { IsBackground = true }.Start();
		while (true)
		{
			Thread.Sleep(100);
			lock (G) Guard(Tick);
		}
	}

	/// <summary>Operator lines; a file or pipe is read on as lines are added, standard input to its end.</summary>
	static void Operator(TextReader r, bool follow)
	{
		for (string line; (line = r.ReadLine()) != null || follow;)
		{
			if (line == null) { Thread.Sleep(200); continue; }
			int sp = line.IndexOf(' ');
			if (sp <= 0) continue;
			lock (G)
			{
				var s = Sessions.Find(x => x.U.Id == line[..sp] && x.C != null);
				if (s != null) s.Send(line[(sp + 1)..]); else Console.Error.WriteLine("operator: " + line[..sp] + " is not connected");
			}
		}
	}

	static void Loop(Action a) => new Thread(() => { while (true) a(); }) { IsBackground = true }.Start();

	static void Guard(Action a)
	{
		try { a(); } catch (Exception e) { Console.Error.WriteLine(e); }
	}

	static string N(decimal d) => d.ToString("0.####", Inv);
	static decimal D(string s) => decimal.Parse(s, Inv);
	static void Abs(Session s) { s.ShownC = s.U.Credit; s.ShownB = s.U.Bonus; }
	static void Lobby(string m) { foreach (var s in Sessions) if (s.Loaded) s.Send(m); }

	static void ServeHttp(HttpListenerContext ctx)
	{
		var path = ctx.Request.Url.AbsolutePath.Split('/');
		byte[] body = null;
		lock (G)
		{
			if (path.Length == 4 && path[1] == "UserPhoto" && Users.TryGetValue(path[2], out var u) && u.Photo == path[3] && u.Photo != NoPhoto)
				body = Png;
			else if (path.Length == 3 && path[1] == "update" && NewVersion != null)
				body = Encoding.UTF8.GetBytes("Holdem " + NewVersion + " update package (server stand-in placeholder)\n");
		}
		Console.WriteLine("http " + ctx.Request.Url.AbsolutePath + (body == null ? " 404" : " 200"));
		ctx.Response.StatusCode = body == null ? 404 : 200;
		if (body != null) ctx.Response.OutputStream.Write(body);
		ctx.Response.Close();
	}

	static void ServeVersion(TcpClient tcp)
	{
		using (tcp)
		{
			try
			{
				while (true)
				{
					var m = Wire.Read(tcp.GetStream());
					Console.WriteLine("<- version port: " + m);
					string r = null;
					if (m.StartsWith("gameVer$"))
						r = NewVersion != null && m.Split('$')[1] != NewVersion ? "noMatchVersion$#" + NewVersion + "$" + Web + "update/" : "okMatchVer$" + !AutoSelect;
					else if (m.StartsWith("serverList$"))
						r = "okServerList$local@^Holdem stand-in (127.0.0.1)@^127.0.0.1@^" + GamePort;
					if (r != null) Wire.Write(tcp.GetStream(), r);
				}
			}
			catch (Exception) { }
		}
	}

	static void ServeGame(TcpClient tcp)
	{
		tcp.NoDelay = true;
		var c = new Conn(tcp);
		try
		{
			while (true)
			{
				var m = Wire.Read(c.Ns);
				lock (G) Guard(() => Handle(c, m));
			}
		}
		catch (Exception) { }
		lock (G)
		{
			// A dropped session keeps its seats for a minute so that reconnect$ can take it back.
			if (c.S != null && c.S.C == c) { c.S.C = null; c.S.Dropped = DateTime.UtcNow; }
		}
		c.Close();
	}

	static void Handle(Conn c, string data)
	{
		if (data != "cs$") Console.WriteLine("<- " + (c.S?.U.Id ?? "?") + ": " + data);
		int room = -1;
		string m = data;
		int at = data.IndexOf("#>");
		if (at > 0 && int.TryParse(data[..at], out room)) m = data[(at + 2)..]; else room = -1;
		var f = m.Split('$');
		string cmd = m.StartsWith("login#") ? "login" : m.StartsWith("sendMsg#_") ? "sendMsg" : m.StartsWith("sendBonus#_") ? "sendBonus" : f[0];
		switch (cmd)
		{
			case "lgVer": c.Send("lgOk$#Holdem server stand-in on 127.0.0.1#True##0:0#True#True"); return;
			case "login": Login(c, m); return;
			case "createGuest": CreateGuest(c); return;
			case "reconnect": Reconnect(c, f); return;
			case "exit":
				if (c.S != null) Logout(c.S);
				c.S = null;
				c.Close();
				return;
			case "err": Console.Error.WriteLine("client error: " + data); return;
		}
		var s = c.S;
		if (s == null) return;
		if (room != -1)
		{
			if (Tables.TryGetValue(room, out var t) && t.Watch.Contains(s)) TableCmd(t, s, cmd, f, m);
			return;
		}
		var u = s.U;
		switch (cmd)
		{
			case "checkNewMsg": s.Send("newMsgCnt$" + Unread(u)); break;
			case "isOnSelect":
				if (s.Loaded) break;
				s.Loaded = true;
				SendLobby(s, "allRoomList$");
				foreach (var o in Sessions) if (o.Loaded && o != s) o.Send("lobbyAddPlayer$" + PlayerEntry(s));
				break;
			case "getDailyBonus": Daily(s); break;
			case "lobbyAllChat": Lobby("lobbyAllChat$" + u.Id + " : " + m["lobbyAllChat$".Length..]); break;
			case "callRoomPlayerInfo":
				s.ViewRoom = int.Parse(f[1]);
				Tables.TryGetValue(s.ViewRoom, out var vt);
				s.Send("roomPlayers$" + (vt == null ? "" : string.Join("#", vt.Seats.Where(x => x != null).Select(x => x.Id + "/" + x.Idx + "/" + N(x.Stack - x.TotalBuyin))))
					+ "$" + vt?.Title);
				break;
			case "enterRoom":
				if (Tables.TryGetValue(int.Parse(f[1]), out var et) && !et.Watch.Contains(s) && !et.Banned.Contains(u.Id)) Join(et, s);
				else s.Send("failEnterRoom$");
				break;
			case "makeRoom": MakeRoom(s, m); break;
			case "refresh":
				s.Send("refresh$" + N(u.Credit - s.ShownC) + "/" + N(u.Bonus - s.ShownB));
				Abs(s);
				break;
			case "getMainCredit": s.Send("okGetMainCredit$" + N(u.Credit + u.MainCredit) + "$" + N(u.Bonus + u.MainBonus)); break;
			case "setMainCredit":
			{
				decimal tc = u.Credit + u.MainCredit, tb = u.Bonus + u.MainBonus;
				u.Credit = Math.Clamp(D(f[1]), 0, tc);
				u.Bonus = Math.Clamp(D(f[2]), 0, tb);
				u.MainCredit = tc - u.Credit;
				u.MainBonus = tb - u.Bonus;
				s.Send("okSetMainCredit$" + N(u.Credit) + "$" + N(u.Bonus));
				Abs(s);
				break;
			}
			case "getMyPhoto": s.Send("okGetMyPhoto$" + u.Photo); break;
			case "voice":
				u.Voice = f[1];
				s.Send("voice$-1$" + u.Voice);
				foreach (var t in s.Rooms)
				{
					var p = SeatOf(t, s);
					if (p != null) foreach (var o in t.Watch) if (o != s) To(o, t, "voice$" + p.Idx + "$" + u.Voice);
				}
				break;
			case "sendMsg": SendMsg(s, m); break;
			case "msgBoxList":
				// The client keeps its list (and adds what okSendMsg/newMsg bring) while it runs;
				// after the first page every open is answered Already.
				if (s.MsgLoaded) { s.Send("okMsgBoxListAlready#$"); break; }
				s.MsgLoaded = true;
				s.MsgPage = int.Parse(f[2]);
				s.MsgPos += (int.Parse(f[1]) - 1) * s.MsgPage;
				s.Send("okMsgBoxList#$" + MsgPage(s));
				break;
			case "moreLoadMsgBox":
				var more = MsgPage(s);
				s.Send(more == "" ? "okMoreLoadMsgBoxEnd#$" : "okMoreLoadMsgBox#$" + more);
				break;
			case "isReadMsgBoxContent": foreach (var x in u.Box) if (x.Key == f[1]) x.Read = true; break;
			case "deleteMsg": s.Send(u.Box.RemoveAll(x => x.Key == f[1]) > 0 ? "okDeleteMsg$" + f[1] : "failDeleteMsg$"); break;
			case "reportMsg":
			case "denyMsgUser":
				var code = Deny(u.DenyMsg, f[1]);
				s.Send(code == null ? "ok" + Up(cmd) + "$" + f[1] : "fail" + Up(cmd) + "$" + f[1] + "$" + code);
				break;
			case "deniedMsgUserList": s.Send("okDeniedMsgUserList$" + Slashed(u.DenyMsg)); break;
			case "allowDeniedMsgList":
			{
				var ids = f[1].Split('/', StringSplitOptions.RemoveEmptyEntries);
				u.DenyMsg.RemoveAll(ids.Contains);
				s.Send("okAllowDeniedMsgList$" + Slashed(ids));
				break;
			}
			case "deniedPhotoUserList": s.Send("okDeniedPhotoUserList$" + Slashed(u.DenyPhoto)); break;
			case "clearPhotoDenyList":
			{
				var ids = u.DenyPhoto.ToList();
				u.DenyPhoto.Clear();
				s.Send(s.Rooms.Count > 0 ? "okClearPhotoDenyListRoom$" + PhotoMap(s, ids) : "okClearPhotoDenyListLobby$");
				break;
			}
			case "allowDeniedPhotoList":
			{
				var ids = f[1].Split('/', StringSplitOptions.RemoveEmptyEntries).Distinct().ToList();
				u.DenyPhoto.RemoveAll(ids.Contains);
				s.Send(s.Rooms.Count > 0 ? "okAllowDeniedPhotoListRoom$" + Slashed(ids) + "$" + PhotoMap(s, ids) : "okAllowDeniedPhotoListLobby$" + Slashed(ids));
				break;
			}
			case "sendBonus": SendBonus(s, m); break;
		}
	}

	static string Up(string cmd) => char.ToUpper(cmd[0]) + cmd[1..];
	static string Slashed(IEnumerable<string> ids) => string.Concat(ids.Select(x => "/" + x));
	static string PhotoMap(Session s, List<string> ids) => string.Join("#", ids.Select(x => x + "/" + PhotoFor(s, x)));

	/// <summary>Adds id to a deny list (at most 30); returns null, or the failure code 1 (listed) or 2 (full).</summary>
	static string Deny(List<string> list, string id)
	{
		if (list.Contains(id)) return "1";
		if (list.Count >= 30) return "2";
		list.Add(id);
		return null;
	}

	static string PhotoFor(Session viewer, string id) =>
		!Users.TryGetValue(id, out var u) ? NoPhoto : viewer.U.DenyPhoto.Contains(id) ? "denied_-.jpg" : u.Photo;

	static void Login(Conn c, string m)
	{
		var p = m.Split('#');
		string id = p.Length > 1 ? p[1] : "", pwd = string.Join("#", p.Skip(2));
		if (!Users.TryGetValue(id, out var u)) { c.Send("incorrect_id$"); return; }
		if (u.Pwd != pwd) { c.Send("incorrect_pwd$"); return; }
		var old = Sessions.Find(x => x.U == u);
		if (c.S != null || old?.C != null) { c.Send("duplication$"); return; }
		if (old != null) Logout(old);
		var s = new Session { U = u, C = c, Code = Convert.ToHexString(RandomNumberGenerator.GetBytes(8)) };
		c.S = s;
		Sessions.Add(s);
		c.Send("correct$" + s.Code + "$" + Web + "upload$" + Web + "UserPhoto/$" + Web + "charge$" + Web + "withdrawal$"
			+ Web + "autologin$" + CntRoom + "$" + u.Id + "$" + Web + "coupon$" + u.Manager + "$" + u.Rentals + "$" + MgrState(u) + "$0$GTQ$Q");
		c.Send("setCsPeriod$" + CsPeriod + "$True");
	}

	/// <summary>Satisfied, the share of the hands that satisfy, and the end of the rental period (y+M+d+H+m, UTC).</summary>
	static string MgrState(User u)
	{
		var now = DateTime.UtcNow;
		return (u.MgrHands >= SatisfyHands) + "$" + N(Math.Min(1, (decimal)u.MgrHands / SatisfyHands)) + "$"
			+ new DateTime(now.Year, now.Month, 1).AddMonths(1).ToString("yyyy+M+d+H+m", Inv);
	}

	static void CreateGuest(Conn c)
	{
		var ip = ((IPEndPoint)c.Tcp.Client.RemoteEndPoint).Address.ToString();
		if (!GuestsByIp.TryGetValue(ip, out var mine)) GuestsByIp[ip] = mine = new();
		if (mine.Count >= 3) { c.Send("okCreateGuest$False$$$fail$x#3#" + string.Join("@", mine)); return; }
		string id;
		do id = "guest" + Random.Shared.Next(100, 1000); while (Users.ContainsKey(id));
		var u = new User { Id = id, Pwd = Random.Shared.Next(1000, 10000).ToString(), Credit = 10 };
		Users[id] = u;
		mine.Add(id);
		c.Send("okCreateGuest$True$" + id + "$" + u.Pwd + "$success$30");
	}

	static void Reconnect(Conn c, string[] f)
	{
		var s = f.Length > 2 ? Sessions.Find(x => x.U.Id == f[1] && x.Code == f[2]) : null;
		if (s == null) { c.Send("failRecon$"); return; }
		if (s.C != null && s.C != c) { s.C.S = null; s.C.Close(); }
		s.C = c;
		c.S = s;
		c.Send("okReconnect$");
		if (s.Loaded) SendLobby(s, "roomList$");
		foreach (var t in s.Rooms) Snapshot(t, s);
	}

	static void Logout(Session s)
	{
		foreach (var t in s.Rooms.ToList()) LeaveRoom(t, s, false);
		Sessions.Remove(s);
		if (s.Loaded) Lobby("lobbyRemovePlayer$" + s.U.Id);
	}

	static string PlayerEntry(Session s) => s.U.Id + "/" + string.Join("@", s.Rooms.Select(t => t.No));

	/// <summary>Profile, rooms and players; after a reconnect roomList$ updates the rows without clearing them.</summary>
	static void SendLobby(Session s, string rooms)
	{
		var u = s.U;
		s.Send("profile$" + u.Id + "/" + N(u.Credit) + "/" + N(u.Bonus) + "/" + u.Voice + "/" + u.Photo);
		Abs(s);
		s.Send(rooms + string.Join("@", Tables.Values.Select(RoomInfo)));
		s.Send("allPlayers$" + string.Join("#", Sessions.Where(x => x.Loaded).Select(PlayerEntry)));
	}

	/// <summary>The lobby's rooms and players changed: a room's row, or the rooms a player is in.</summary>
	static void RoomChanged(Table t) => Lobby("roomList$" + RoomInfo(t));
	static void PlayerMoved(Session s)
	{
		if (!s.Loaded) return;
		Lobby("lobbyRemovePlayer$" + s.U.Id);
		Lobby("lobbyAddPlayer$" + PlayerEntry(s));
	}

	/// <summary>The daily bonus: +1 once a UTC day while the bonus is under 10.</summary>
	static void Daily(Session s)
	{
		var u = s.U;
		if (u.Daily != DateTime.UtcNow.Date && u.Bonus < 10)
		{
			u.Daily = DateTime.UtcNow.Date;
			u.Bonus += 1;
			s.ShownB += 1;
			s.Send("okGetDailyBonus$1");
		}
		else s.Send("failGetDailyBonus$1$10");
	}

	static void MakeRoom(Session s, string m)
	{
		var parts = m.Split("_i$_");
		var f = parts[0].Split('$');
		var stake = f[1].Split('/');
		int no = int.Parse(f[3]);
		bool rental = bool.Parse(f[5]);
		decimal fee = rental ? D(f[6]) : 0;
		if (fee < 0 || fee > MaxFee) { s.Send("failRoomFeeRatio$" + N(MaxFee)); return; }
		if (rental && s.U.Rentals <= 0) { s.Send("failRoomRental$" + s.U.Rentals); return; }
		if (no < 1 || no > CntRoom || Tables.ContainsKey(no))
		{
			s.Send("failRoom$" + (Tables.TryGetValue(no, out var e) ? RoomInfo(e) : ""));
			return;
		}
		var t = Tables[no] = new Table(no, D(stake[0]), D(stake[1]), int.Parse(f[2]), bool.Parse(f[4]), parts.Length > 1 ? parts[1] : "")
			{ Fee = fee, Manager = rental ? s.U.Id : "" };
		if (rental) s.U.Rentals--;
		RoomChanged(t);
		s.Send("successRoom$");
		Join(t, s);
	}

	static int Unread(User u) => u.Box.Count(x => x.Key.StartsWith("R_") && !x.Read);

	static string MsgPage(Session s)
	{
		var page = Enumerable.Reverse(s.U.Box).Skip(s.MsgPos).Take(s.MsgPage).ToList();
		s.MsgPos += page.Count;
		return string.Concat(page.Select(x => x + "#@" + x.Read + "#%"));
	}

	static void SendMsg(Session s, string m)
	{
		var p = m.Split("#_");
		string to = p.Length > 2 ? p[2].Trim() : "", text = p.Length > 3 ? p[3] : "";
		if (!Users.TryGetValue(to, out var r) || text == "") { s.Send("failSendMsg#_"); return; }
		if (r.DenyMsg.Contains(s.U.Id)) { s.Send("failRejectedMsg$" + to); return; }
		// Dates go out in UTC: lgOk$ gives the server's UTC offset as 0:0.
		string date = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", Inv);
		int n = ++msgNo;
		var sent = new Msg { Key = "S_" + n, From = s.U.Id, To = to, Text = text, Date = date, Read = true };
		var got = new Msg { Key = "R_" + n, From = s.U.Id, To = to, Text = text, Date = date };
		s.U.Box.Add(sent);
		r.Box.Add(got);
		s.Send("okSendMsg#_" + sent);
		s.MsgPos++;
		var rs = Sessions.Find(x => x.U == r && x.Loaded);
		if (rs == null) return;
		rs.Send("newMsg#_" + Unread(r) + "#_" + got);
		rs.MsgPos++;
	}

	static void SendBonus(Session s, string m)
	{
		var p = m.Split("#_");
		decimal amt = p.Length > 3 && decimal.TryParse(p[3], NumberStyles.Number, Inv, out var a) ? a : 0;
		// Only a manager sends a bonus, to a player seated at a room the manager rents.
		if (p.Length < 4 || !Users.TryGetValue(p[2], out var r) || r == s.U || amt <= 0 || amt > s.U.Credit
			|| !Tables.Values.Any(t => t.Manager == s.U.Id && t.Seats.Any(x => x?.Id == r.Id))) { s.Send("failSendBonus$"); return; }
		s.U.Credit -= amt;
		r.Bonus += amt;
		s.Send("okSendBonus$" + N(s.U.Credit));
		s.ShownC = s.U.Credit;
		var rs = Sessions.Find(x => x.U == r && x.Loaded);
		if (rs == null) return;
		rs.Send("offerBonus#_" + N(r.Bonus) + "#_" + N(amt) + "#_" + s.U.Id + "#_" + (p.Length > 4 ? p[4] : ""));
		rs.ShownB = r.Bonus;
	}
}
