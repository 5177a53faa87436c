// Stand-in for the game server's rooms and tables (see Program.cs): seats, bookings, and a no-limit
// hold'em hand with blinds, a shuffled deck, turns, streets, side pots and a showdown; a rented
// room's manager, title, fee and bans; automatic recharge after a hand.
namespace HoldemServer;

/// <summary>
/// Table state changes by two routes: player commands through TableCmd, and Tick, which acts for
/// turns that ran out and deals when NextAt has passed. StartHand posts the blinds and passes
/// control to Advance, which opens the next turn, ends the street, or pays out through Finish; Act
/// and Fold call Advance again after each action. Finish splits the pots from Pots and sets the
/// timers that Tick later uses to reset the table and deal again.
/// </summary>
class Seat
{
	public int Idx;
	public Session S;       // null for the stand-in's own player
	public string Id, Word = "";
	public decimal Stack, StartBuyin, TotalBuyin, StreetBet, Put, StreetStart;
	public bool Paused, InHand, Folded, AllIn, Acted, Charge, Left;
	public DateTime PauseEnd;
	public (int k, int n)[] Cards;
}

class Table(int no, decimal sb, decimal bb, int max, bool auto, string title)
{
	public int No = no, Max = max, Dealer = -1, Street, HandNo;
	public decimal Sb = sb, Bb = bb, Cur, MinRaise, Fee, MgrProfit;
	public bool Auto = auto, Seeded, InHand, NeedReset;
	public string Title = title, Manager = "";   // a rented room's manager and fee ratio
	public HashSet<string> Banned = new();
	public Seat[] Seats = new Seat[max];
	public List<Session> Watch = new(), BookList = new();
	public Dictionary<int, Session> Booked = new();
	public List<Seat> Hand = new(), ShowOk = new();
	public Stack<(int k, int n)> Deck;
	public List<(int k, int n)> Board = new();
	public Seat Turn;
	public DateTime TurnEnd;
	public DateTime? NextAt, RunAt, FrontAt;
}

static partial class Program
{
	const int TurnS = 15, BotS = 4;   // the stand-in's player leaves time to pre-select an action

	static string Card((int k, int n) c) => c.k + "/" + c.n;
	static string RoomInfo(Table t) =>
		t.No + "#" + N(t.Sb) + "/" + N(t.Bb) + "#" + t.Seats.Count(x => x != null) + "/" + t.Max + "#" + t.BookList.Count + "#" + t.Auto + "#" + N(t.Fee) + "#" + t.Manager + "#" + t.Title;
	static Seat SeatOf(Table t, Session s) => t.Seats.FirstOrDefault(x => x != null && x.S == s);
	static bool Free(Table t, int i) => t.Seats[i] == null && !t.Booked.ContainsKey(i);
	static void To(Session s, Table t, string m) => s.Send(t.No + "#>" + m);
	static void Tbl(Table t, string m) { foreach (var s in t.Watch) To(s, t, m); }
	static void Tbl(Table t, Func<Session, string> f) { foreach (var s in t.Watch) To(s, t, f(s)); }
	static void Viewers(Table t, string m) { foreach (var s in Sessions) if (s.Loaded && s.ViewRoom == t.No) s.Send(m); }
	static decimal Pot(Table t) => t.Hand.Sum(x => x.Put);

	static void Join(Table t, Session s)
	{
		t.Watch.Add(s);
		s.Rooms.Add(t);
		To(s, t, "cntSeat$" + t.Max + "$" + t.No);
		To(s, t, "okEnterRoom$" + N(t.Sb) + "/" + N(t.Bb) + "$" + N(s.Ratio.GetValueOrDefault(t.No)) + "$" + t.Auto + "$" + (t.Manager == s.U.Id)
			+ "$" + s.U.Rentals + "$" + t.Title + "$" + t.Manager);
		Snapshot(t, s);
		PlayerMoved(s);
	}

	/// <summary>The whole table for one viewer: seats, board, bookings, own cards and the turn.</summary>
	static void Snapshot(Table t, Session s)
	{
		var users = t.Seats.Where(x => x != null).Select(x => x.Id + "/" + x.Idx + "/" + (x.InHand ? x.Word : "") + "/" + N(x.StreetBet) + "/"
			+ N(x.Stack) + "/0/" + x.Id + "/" + PhotoFor(s, x.Id) + "/" + x.Paused + "/" + N(x.StreetStart));
		To(s, t, "usrInfo$" + string.Join("#", users) + "$" + string.Join("#", t.Board.Select(Card)) + "$" + t.InHand + "$False");
		if (t.Booked.Count > 0) To(s, t, "bookedUserInfo$" + string.Join("#", t.Booked.Keys));
		var me = SeatOf(t, s);
		if (t.InHand) To(s, t, "hand$True");
		if (t.InHand && me != null && me.InHand)
		{
			To(s, t, "recv$" + string.Join("#", me.Cards.Select(Card)) + "$0$True");
			MyRank(t, me);
		}
		if (t.Turn != null) To(s, t, TurnMsg(t, s));
	}

	static void LeaveRoom(Table t, Session s, bool reply, bool ban = false)
	{
		var me = SeatOf(t, s);
		if (me != null) LeaveSeat(t, me, false);
		Unbook(t, s);
		t.BookList.Remove(s);
		t.Watch.Remove(s);
		s.Rooms.Remove(t);
		s.Profit.Remove(t.No, out var profit);
		s.Ratio.Remove(t.No);
		if (reply)
		{
			To(s, t, "okSelectRoom$" + N(s.U.Credit) + "$" + N(s.U.Bonus) + "$" + N(profit) + "$" + s.U.Rentals + "$" + ban + "$" + ban);
			Abs(s);
		}
		PlayerMoved(s);
		if (!t.Seeded && t.Watch.Count == 0)
		{
			Tables.Remove(t.No);
			t.InHand = false;
			Lobby("roomRemove$" + t.No);
		}
	}

	static void TableCmd(Table t, Session s, string cmd, string[] f, string m)
	{
		var u = s.U;
		var p = SeatOf(t, s);
		switch (cmd)
		{
			case "participate": Participate(t, s, D(f[1]), int.Parse(f[2])); break;
			case "cancelBook":
				Unbook(t, s);
				To(s, t, "okCancelBook$");
				break;
			case "book":
				if (p == null && !Enumerable.Range(0, t.Max).Any(i => Free(t, i)))
				{
					if (!t.BookList.Contains(s)) t.BookList.Add(s);
					To(s, t, "okAddBookList$");
					RoomChanged(t);
				}
				else To(s, t, "failBookAdd$");
				break;
			case "sitOut":
				if (p == null) To(s, t, "failSitOut$"); else LeaveSeat(t, p, false);
				break;
			case "selectRoom": LeaveRoom(t, s, true); break;
			case "pause":
				if (p == null) { To(s, t, "failPause$"); break; }
				p.Paused = true;
				p.PauseEnd = DateTime.UtcNow.AddSeconds(300);
				To(s, t, "okPause$300");
				Tbl(t, "pauseUser$" + p.Idx);
				break;
			case "cancelPause":
				To(s, t, "okCancelPause$");
				if (p == null || !p.Paused) break;
				p.Paused = false;
				Tbl(t, "cancelPauseUser$" + p.Idx);
				if (!t.InHand) t.NextAt ??= DateTime.UtcNow.AddSeconds(2);
				break;
			case "buyinCharge":
				if (p == null) break;
				if (p.InHand) p.Charge = true; else DoCharge(t, p);
				break;
			case "roomChat": Tbl(t, "roomChat$" + u.Id + "_i$_" + m["roomChat$".Length..]); break;
			case "setAutoCharge": s.Ratio[t.No] = D(f[1]); break;
			case "showFold":
				if (p == null || t.InHand || !t.ShowOk.Remove(p)) break;
				foreach (var o in t.Watch) if (o != s) To(o, t, "openHand$" + string.Join("#", p.Cards.Select(Card)) + "$" + p.Idx);
				break;
			case "Call": case "Check": case "Bet": case "Raise": case "fold":
				if (p != null) Act(t, p, cmd, f.Length > 1 && f[1] != "" ? D(f[1]) : 0);
				break;
			case "reportPhoto":
			case "denyUserPhoto":
				var code = Deny(u.DenyPhoto, f[1]);
				To(s, t, code == null ? "ok" + Up(cmd) + "$" + f[1] : "fail" + Up(cmd) + "$" + f[1] + "$" + code);
				break;
			case "allowDeniedPhoto":
				bool ok = u.DenyPhoto.Remove(f[1]);
				To(s, t, (ok ? "ok" : "fail") + "AllowDeniedPhoto$" + f[1] + "$" + PhotoFor(s, f[1]));
				break;
		}
		if (t.Manager != u.Id) return;
		switch (cmd)
		{
			case "managerChat": Tbl(t, "managerChat$" + u.Id + "_i$_" + m["managerChat$".Length..]); break;
			case "setRoomTitle":
				t.Title = f[1];
				To(s, t, "okSetRoomTitle$");
				RoomChanged(t);
				break;
			case "banUser":
				// A manager is not banned; anyone else leaves once out of the hand and may not come back.
				if (!Users.TryGetValue(f[1], out var b)) break;
				To(s, t, "okBanUser$" + f[1] + "$" + b.Manager);
				if (!b.Manager) t.Banned.Add(f[1]);
				Kick(t);
				break;
		}
	}

	/// <summary>Banned users leave the room, forced and banned, once they are out of the hand.</summary>
	static void Kick(Table t)
	{
		foreach (var v in t.Watch.Where(v => t.Banned.Contains(v.U.Id) && !(t.InHand && SeatOf(t, v)?.InHand == true)).ToList())
			LeaveRoom(t, v, true, true);
	}

	static void Book(Table t, Session s, int i)
	{
		t.Booked[i] = s;
		Tbl(t, "booking$" + i);
		To(s, t, "requestParticipate$" + i);
	}

	static void Unbook(Table t, Session s)
	{
		foreach (var i in t.Booked.Where(kv => kv.Value == s).Select(kv => kv.Key).ToList())
		{
			t.Booked.Remove(i);
			Tbl(t, "cancelBook$" + i);
		}
	}

	/// <summary>participate$-1$-1 books a free seat and asks for the buy-in; participate$amount$seat sits.</summary>
	static void Participate(Table t, Session s, decimal amt, int seat)
	{
		var u = s.U;
		if (SeatOf(t, s) != null) { To(s, t, "failParticipate$"); return; }
		int booked = t.Booked.FirstOrDefault(kv => kv.Value == s, new(-1, null)).Key;
		if (amt < 0)
		{
			// ok$ ends the client's wait for this request (the table stays loading until then).
			if (booked >= 0) To(s, t, "requestParticipate$" + booked);
			else
			{
				int i = seat >= 0 && seat < t.Max && Free(t, seat) ? seat : Enumerable.Range(0, t.Max).FirstOrDefault(x => Free(t, x), -1);
				if (i < 0) { To(s, t, "seatFull$"); return; }
				Book(t, s, i);
			}
			To(s, t, "ok$");
			return;
		}
		string fail = seat < 0 || seat >= t.Max || !(Free(t, seat) || booked == seat) ? "seatFull$"
			: amt < t.Sb * 80 || amt > t.Bb * 200 ? "failParticipate$"
			: u.Credit + u.Bonus < amt ? "notEnoughCredit$" : null;
		if (fail != null)
		{
			To(s, t, fail);
			Unbook(t, s);
			return;
		}
		t.Booked.Remove(seat);
		var fromCredit = Math.Min(u.Credit, amt);
		u.Credit -= fromCredit;
		u.Bonus -= amt - fromCredit;
		t.Seats[seat] = new Seat { Idx = seat, S = s, Id = u.Id, Stack = amt, StartBuyin = amt, TotalBuyin = amt, StreetStart = amt };
		Tbl(t, v => "sitUser$" + seat + "$" + u.Id + "$" + N(amt) + "$0$" + u.Id + "$" + PhotoFor(v, u.Id));
		To(s, t, "okParticipate$" + N(u.Credit) + "$" + N(u.Bonus) + "$" + N(amt));
		Abs(s);
		Sat(t, t.Seats[seat]);
		if (!t.InHand)
		{
			Arrange(t);
			t.NextAt ??= DateTime.UtcNow.AddSeconds(2);
		}
	}

	static void Sat(Table t, Seat p)
	{
		RoomChanged(t);
		Viewers(t, "roomAddPlayer$" + p.Id + "/" + p.Idx + "/" + N(p.Stack - p.TotalBuyin));
	}

	/// <summary>A player leaves the seat (folding first if still in the hand); the stack goes back to credit.</summary>
	static void LeaveSeat(Table t, Seat p, bool bankrupt)
	{
		p.Charge = false;
		if (t.InHand && p.InHand && !p.Folded) Fold(t, p);
		var s = p.S;
		decimal profit = p.Stack - p.TotalBuyin;
		t.Seats[p.Idx] = null;
		p.Left = true;
		if (s != null)
		{
			s.U.Credit += p.Stack;
			s.Profit[t.No] = s.Profit.GetValueOrDefault(t.No) + profit;
		}
		p.Stack = 0;
		Tbl(t, "exitUser$" + p.Idx + "$" + p.Id + "$" + N(s?.U.Credit ?? 0) + "$" + N(s?.U.Bonus ?? 0) + "$True/" + bankrupt + "$False/False$False$" + N(profit));
		if (s != null) Abs(s);
		RoomChanged(t);
		Viewers(t, "roomRemovePlayer$" + p.Id);
		while (t.BookList.Count > 0)
		{
			var b = t.BookList[0];
			t.BookList.RemoveAt(0);
			if (t.Watch.Contains(b) && SeatOf(t, b) == null) { Book(t, b, p.Idx); break; }
		}
		if (!t.InHand) Arrange(t);
	}

	static void DoCharge(Table t, Seat p)
	{
		var e = TopUp(p, "$");
		if (e != null) Tbl(t, "buyinCharge$" + e);
	}

	/// <summary>Tops the stack up to the buy-in from credit, then bonus: seat, credit, bonus, buy-in and stack, or null.</summary>
	static string TopUp(Seat p, string sep)
	{
		var u = p.S.U;
		var add = Math.Min(p.StartBuyin - p.Stack, u.Credit + u.Bonus);
		if (add <= 0) return null;
		var fromCredit = Math.Min(u.Credit, add);
		u.Credit -= fromCredit;
		u.Bonus -= add - fromCredit;
		p.Stack += add;
		p.TotalBuyin += add;
		Abs(p.S);
		return string.Join(sep, p.Idx, N(u.Credit), N(u.Bonus), N(p.StartBuyin), N(p.Stack));
	}

	/// <summary>Between hands: the stand-in's player sits while exactly one user is seated, and refills when broke.</summary>
	static void Arrange(Table t)
	{
		int users = t.Seats.Count(x => x?.S != null);
		var bot = t.Seats.FirstOrDefault(x => x != null && x.S == null);
		if (bot == null && users == 1)
		{
			int h = t.Seats.First(x => x != null).Idx;
			int i = Enumerable.Range(1, t.Max - 1).Select(k => (h + k) % t.Max).FirstOrDefault(k => Free(t, k), -1);
			if (i < 0) return;
			var stack = t.Bb * 100;
			bot = t.Seats[i] = new Seat { Idx = i, Id = Bot, Stack = stack, StartBuyin = stack, TotalBuyin = stack, StreetStart = stack };
			Tbl(t, "sitUser$" + i + "$" + Bot + "$" + N(stack) + "$0$" + Bot + "$" + NoPhoto);
			Sat(t, bot);
		}
		else if (bot != null && users != 1) LeaveSeat(t, bot, false);
		else if (bot != null && bot.Stack < t.Bb)
		{
			var add = bot.StartBuyin - bot.Stack;
			bot.Stack += add;
			bot.TotalBuyin += add;
			Tbl(t, "buyinCharge$" + bot.Idx + "$0$0$" + N(bot.StartBuyin) + "$" + N(bot.Stack));
		}
	}

	static Seat After(List<Seat> list, int idx, Func<Seat, bool> ok) =>
		list.Where(x => x.Idx > idx).Concat(list.Where(x => x.Idx <= idx)).FirstOrDefault(ok);

	static void StartHand(Table t)
	{
		var ps = t.Seats.Where(x => x != null && !x.Paused && x.Stack > 0 && (x.S == null || x.S.C != null)).ToList();
		if (ps.Count < 2) return;
		t.InHand = true;
		t.HandNo++;
		t.Hand = ps;
		t.Board.Clear();
		var deck = Enumerable.Range(0, 52).Select(i => (i / 13, i % 13)).ToArray();
		Random.Shared.Shuffle(deck);
		t.Deck = new(deck);
		foreach (var p in ps)
		{
			p.InHand = true;
			p.Folded = p.AllIn = p.Acted = false;
			p.StreetBet = p.Put = 0;
			p.Word = "";
			p.StreetStart = p.Stack;
			p.Cards = [t.Deck.Pop(), t.Deck.Pop()];
		}
		bool moving = t.Dealer >= 0;
		var d = After(ps, t.Dealer, _ => true);
		t.Dealer = d.Idx;
		var sb = ps.Count == 2 ? d : After(ps, d.Idx, _ => true);
		var bb = After(ps, sb.Idx, _ => true);
		Tbl(t, "startLogCode$G" + t.No + "-" + t.HandNo + "$0$" + string.Join("/", ps.Select(x => x.Idx)));
		Tbl(t, "dealer$" + d.Idx + "$" + moving);
		Tbl(t, "sBlind$" + sb.Idx);
		Tbl(t, "bBlind$" + bb.Idx);
		Bet(sb, t.Sb);
		sb.Word = sb.AllIn ? "allin" : "sb";
		Disp(t, sb, sb.StreetBet);
		Bet(bb, t.Bb);
		bb.Word = bb.AllIn ? "allin" : "bb";
		Disp(t, bb, bb.StreetBet);
		t.Cur = t.Bb;
		t.MinRaise = t.Bb;
		t.Street = 0;
		Tbl(t, "hand$False");
		foreach (var p in ps.Where(x => x.S != null))
		{
			To(p.S, t, "recv$" + string.Join("#", p.Cards.Select(Card)) + "$0$False");
			MyRank(t, p);
		}
		Advance(t, bb.Idx);
	}

	/// <summary>The user's hand rank (the client's RankOrder) and its best cards, whenever the user's cards or the board change.</summary>
	static void MyRank(Table t, Seat p)
	{
		var b = Eval.Best(p.Cards.Concat(t.Board));
		To(p.S, t, "myRank$" + p.Idx + "$" + p.Id + "$" + Eval.Order(b.score) + "$" + string.Join("&", b.cards.Select(Card)) + "$$");
	}

	static void Bet(Seat p, decimal amt)
	{
		var a = Math.Min(amt, p.Stack);
		p.Stack -= a;
		p.StreetBet += a;
		p.Put += a;
		p.AllIn = p.Stack == 0;
	}

	/// <summary>The action echo; bet is the player's total this street, or -1 when no chips moved.</summary>
	static void Disp(Table t, Seat p, decimal bet) =>
		Tbl(t, "disp$" + p.Idx + "/" + p.Word + "/" + N(bet) + "/" + N(Pot(t)) + "/" + N(p.Stack) + "/0/" + N(p.StreetStart));

	/// <summary>The turn for one viewer: the buttons (stack) only for the player on turn, the pre-action box for the others still in the hand.</summary>
	static string TurnMsg(Table t, Session v)
	{
		var p = t.Turn;
		var me = SeatOf(t, v);
		var toCall = Math.Min(t.Cur - p.StreetBet, p.Stack);
		var minAdd = Math.Min(t.Cur + t.MinRaise - p.StreetBet, p.Stack);
		var left = Math.Max(0, (int)Math.Ceiling((t.TurnEnd - DateTime.UtcNow).TotalSeconds));
		return "turn$" + p.Idx + "/" + N(toCall) + "/" + N(minAdd) + "/" + (p.Stack <= t.Cur - p.StreetBet) + "/0/" + (me == p ? N(p.Stack) : "-1") + "/0/"
			+ (me != null && me != p && me.InHand && !me.Folded && !me.AllIn) + "/" + N(t.Bb) + "$" + t.Street + "/" + left + "/" + TurnS;
	}

	static void StartTurn(Table t, Seat p)
	{
		t.Turn = p;
		t.TurnEnd = DateTime.UtcNow.AddSeconds(p.S == null ? BotS : TurnS);
		Tbl(t, v => TurnMsg(t, v));
	}

	/// <summary>Call$, Check$, Bet$x, Raise$x (x = chips added now) and fold$ from the player on turn.</summary>
	static void Act(Table t, Seat p, string cmd, decimal x)
	{
		if (!t.InHand || t.Turn != p) return;
		if (cmd == "fold") { Fold(t, p); return; }
		var toCall = Math.Min(t.Cur - p.StreetBet, p.Stack);
		var add = cmd is "Bet" or "Raise" ? Math.Min(Math.Round(x, 2), p.Stack) : toCall;
		if (add <= toCall)
		{
			Bet(p, toCall);
			p.Word = toCall == 0 ? "check" : p.AllIn ? "allin" : "call";
		}
		else
		{
			var to = p.StreetBet + add;
			if (to - t.Cur < t.MinRaise && add < p.Stack)
			{
				add = Math.Min(t.Cur + t.MinRaise - p.StreetBet, p.Stack);
				to = p.StreetBet + add;
			}
			if (to - t.Cur >= t.MinRaise) t.MinRaise = to - t.Cur;
			bool opening = t.Cur == 0;
			t.Cur = to;
			Bet(p, add);
			foreach (var o in t.Hand) o.Acted = false;
			p.Word = p.AllIn ? "allin" : opening ? "bet" : "raise";
		}
		p.Acted = true;
		Disp(t, p, p.Word == "check" ? -1 : p.StreetBet);
		Advance(t, p.Idx);
	}

	static void Fold(Table t, Seat p)
	{
		p.Folded = true;
		p.Word = "fold";
		Disp(t, p, -1);
		if (t.Turn == p || t.Hand.Count(x => !x.Folded) < 2) Advance(t, p.Idx);
	}

	static void Advance(Table t, int from)
	{
		var live = t.Hand.Where(x => !x.Folded).ToList();
		if (live.Count == 1) { Finish(t, live, false); return; }
		var next = After(t.Hand, from, x => !x.Folded && !x.AllIn && !(x.Acted && x.StreetBet == t.Cur));
		if (next != null) StartTurn(t, next); else EndStreet(t);
	}

	/// <summary>Bets go to the centre; then the next street is dealt, or the hand is shown down.</summary>
	static void EndStreet(Table t)
	{
		t.Turn = null;
		ReturnUncalled(t);
		Collect(t);
		if (t.Street == 3) { Finish(t, t.Hand.Where(x => !x.Folded).ToList(), true); return; }
		t.Street++;
		var cards = Enumerable.Range(0, t.Street == 1 ? 3 : 1).Select(_ => t.Deck.Pop()).ToList();
		t.Board.AddRange(cards);
		Tbl(t, "center$" + string.Join("#", cards.Select(Card)));
		foreach (var p in t.Hand.Where(x => x.S != null && !x.Folded && !x.Left)) MyRank(t, p);
		if (t.Hand.Count(x => !x.Folded && !x.AllIn) < 2) t.RunAt = DateTime.UtcNow.AddSeconds(1.5);
		else StartTurn(t, After(t.Hand, t.Dealer, x => !x.Folded && !x.AllIn));
	}

	static void Collect(Table t)
	{
		Tbl(t, "next$" + N(Pot(t)) + "$0$" + string.Join("#", t.Hand.Where(x => !x.Left).Select(x => "x/" + x.Idx + "/0/" + N(x.Stack) + "/0")));
		Tbl(t, "calcBet$" + N(Pot(t)) + "#" + string.Join("/", Pots(t).Select(x => N(x.amt))) + "#");
		foreach (var x in t.Hand)
		{
			x.StreetBet = 0;
			x.Acted = false;
			x.StreetStart = x.Stack;
			if (!x.Folded && !x.AllIn) x.Word = "";
		}
		t.Cur = 0;
		t.MinRaise = t.Bb;
	}

	/// <summary>The part of the top bet that nobody matched goes back to its owner.</summary>
	static void ReturnUncalled(Table t)
	{
		var top = t.Hand.OrderByDescending(x => x.StreetBet).ToList();
		var diff = top[0].StreetBet - top[1].StreetBet;
		if (diff <= 0) return;
		var h = top[0];
		h.StreetBet -= diff;
		h.Put -= diff;
		if (h.Left) { if (h.S != null) h.S.U.Credit += diff; return; }
		h.Stack += diff;
		h.AllIn = h.Stack == 0;
		Tbl(t, "returnChip$" + h.Idx + "$" + N(h.StreetBet) + "$" + N(h.Stack) + "$" + N(Pot(t)));
	}

	/// <summary>Main pot and side pots from what each player put in, with who may win each.</summary>
	static List<(decimal amt, List<Seat> elig)> Pots(Table t)
	{
		var res = new List<(decimal amt, List<Seat> elig)>();
		decimal prev = 0;
		foreach (var level in t.Hand.Where(x => !x.Folded && x.Put > 0).Select(x => x.Put).Distinct().OrderBy(v => v))
		{
			var amt = t.Hand.Sum(x => Math.Min(x.Put, level) - Math.Min(x.Put, prev));
			var elig = t.Hand.Where(x => !x.Folded && x.Put >= level).ToList();
			if (res.Count > 0 && res[^1].elig.Count == elig.Count) res[^1] = (res[^1].amt + amt, elig); else res.Add((amt, elig));
			prev = level;
		}
		var rest = Pot(t) - res.Sum(x => x.amt);
		if (rest > 0 && res.Count > 0) res[^1] = (res[^1].amt + rest, res[^1].elig);
		return res;
	}

	/// <summary>Pays every pot: at a showdown to the best hands among those eligible, else to the last player.</summary>
	static void Finish(Table t, List<Seat> live, bool showdown)
	{
		t.Turn = null;
		t.RunAt = null;
		var best = showdown ? live.ToDictionary(x => x, x => Eval.Best(x.Cards.Concat(t.Board))) : null;
		if (showdown)
		{
			foreach (var v in t.Watch)
				foreach (var x in live)
					if (x.S != v) To(v, t, "openHand$" + string.Join("#", x.Cards.Select(Card)) + "$" + x.Idx);
			Tbl(t, "rankNCard$" + string.Join("#", live.Select(x => x.Idx + "/" + Eval.Name(best[x].score) + "@@" + string.Join("&", best[x].cards.Select(Card)))));
		}
		else
		{
			ReturnUncalled(t);
			Collect(t);
		}
		var pots = Pots(t);
		var winners = new List<Seat>();
		decimal fees = 0;
		for (int i = 0; i < pots.Count; i++)
		{
			// A rented room's manager takes the fee share of the pot (to the 1/1000).
			var fee = Math.Floor(pots[i].amt * t.Fee * 1000) / 1000;
			var amt = pots[i].amt - fee;
			fees += fee;
			// At a showdown the best hands split the pot; the first seat after the dealer gets the odd cent.
			var top = showdown ? pots[i].elig.Max(x => best[x].score) : 0;
			var w = pots[i].elig.Where(x => !showdown || best[x].score == top).OrderBy(x => (x.Idx - t.Dealer - 1 + t.Max) % t.Max).ToList();
			var share = Math.Floor(amt * 100 / w.Count) / 100;
			for (int k = 0; k < w.Count; k++)
			{
				var a = k == 0 ? amt - share * (w.Count - 1) : share;
				w[k].Stack += a;
				Tbl(t, "chipSplit$" + w[k].Idx + "@" + i + "@" + N(a));
				if (!winners.Contains(w[k])) winners.Add(w[k]);
			}
		}
		foreach (var x in t.Hand) x.Put = 0;
		Tbl(t, v =>
		{
			var me = SeatOf(t, v);
			var charge = me == null ? 0 : Math.Max(0, me.StartBuyin - me.Stack);
			return "winner$" + string.Join("/", winners.Select(x => x.Idx)) + "$" + (charge > 0) + "$" + N(charge) + "$" + showdown + "$" + N(me == null ? 0 : me.Stack - me.TotalBuyin);
		});
		t.InHand = false;
		t.NeedReset = true;
		t.NextAt = DateTime.UtcNow.AddSeconds(5);
		t.FrontAt = DateTime.UtcNow.AddSeconds(2.5);
		t.ShowOk = t.Hand.Where(x => !x.Left).ToList();
		var auto = new List<string>();
		foreach (var x in t.Hand)
		{
			x.InHand = false;
			x.StreetStart = x.Stack;
			if (x.Left) continue;
			Viewers(t, "roomUpdatePlayer$" + x.Id + "/" + N(x.Stack - x.TotalBuyin));
			if (x.Charge) { x.Charge = false; DoCharge(t, x); }
			// Automatic recharge: a stack below the user's ratio of the buy-in is topped up.
			else if (x.S != null && x.Stack < x.StartBuyin * x.S.Ratio.GetValueOrDefault(t.No) / 100 && TopUp(x, "/") is string e) auto.Add(e);
		}
		if (auto.Count > 0) Tbl(t, "autoBuyinCharge$" + string.Join("@", auto));
		if (t.Manager != "") ManageResult(t, fees);
		Kick(t);
	}

	/// <summary>After a hand at a rented room: the fees go to the manager, who is told at the table or else in the lobby.</summary>
	static void ManageResult(Table t, decimal fees)
	{
		var u = Users[t.Manager];
		u.Credit += fees;
		u.MgrHands++;
		t.MgrProfit += fees;
		var s = Sessions.Find(x => x.U == u && x.Loaded);
		if (s != null && t.Watch.Contains(s))
		{
			To(s, t, "manageResult$" + N(u.Credit) + "$" + N(t.MgrProfit) + "$" + MgrState(u));
			s.ShownC = u.Credit;
		}
		else s?.Send("managerOk$" + u.Rentals + "$" + MgrState(u) + "$0");
	}

	/// <summary>Every 100 ms: turns that ran out, the stand-in's player, board run-outs, next hands, pauses, dropped sessions.</summary>
	static void Tick()
	{
		var now = DateTime.UtcNow;
		foreach (var t in Tables.Values.ToList())
		{
			if (t.InHand && t.Turn != null && now >= t.TurnEnd)
			{
				var p = t.Turn;
				Act(t, p, p.S == null || t.Cur == p.StreetBet ? "Call" : "fold", 0);
			}
			if (t.InHand && t.RunAt <= now) { t.RunAt = null; EndStreet(t); }
			// The pots won, once in front of the winners, go into their stacks before the next deal.
			if (t.FrontAt <= now) { t.FrontAt = null; Tbl(t, "getFrontChip$False"); }
			foreach (var p in t.Seats.Where(x => x != null && x.Paused && x.PauseEnd <= now).ToList()) LeaveSeat(t, p, false);
			if (!t.InHand && t.NextAt <= now)
			{
				t.NextAt = null;
				if (t.NeedReset) { Tbl(t, "reset$"); t.NeedReset = false; t.ShowOk.Clear(); }
				foreach (var p in t.Seats.Where(x => x?.S != null && x.Stack == 0).ToList()) LeaveSeat(t, p, true);
				Arrange(t);
				StartHand(t);
			}
		}
		foreach (var s in Sessions.Where(x => x.C == null && x.Dropped < now.AddSeconds(-60)).ToList()) Logout(s);
	}
}

/// <summary>Best five of the cards (all of them when fewer); a higher score is a better hand.</summary>
static class Eval
{
	const long Cat = 13L * 13 * 13 * 13 * 13;
	static readonly string[] Names = ["High Card", "One Pair", "Two Pair", "Triple", "Straight", "Flush", "Full House", "Four Card", "Straight Flush"];

	public static (long score, (int k, int n)[] cards) Best(IEnumerable<(int k, int n)> cards)
	{
		var c = cards.ToArray();
		(long score, (int k, int n)[] cards) best = (-1, null);
		for (int m = 0; m < 1 << c.Length; m++)
		{
			if (System.Numerics.BitOperations.PopCount((uint)m) != Math.Min(5, c.Length)) continue;
			var five = c.Where((_, x) => (m >> x & 1) == 1).ToArray();
			var sc = Score(five);
			if (sc > best.score) best = (sc, five);
		}
		return best;
	}

	static long Score((int k, int n)[] h)
	{
		var groups = h.GroupBy(x => x.n).OrderByDescending(g => g.Count()).ThenByDescending(g => g.Key).ToList();
		var r = h.Select(x => x.n).OrderByDescending(x => x).ToArray();
		bool flush = h.Length == 5 && h.All(x => x.k == h[0].k);
		int high = groups.Count < 5 ? -1 : r[0] - r[4] == 4 ? r[0] : r[0] == 12 && r[1] == 3 ? 3 : -1;
		int a = groups[0].Count(), b = groups.Count > 1 ? groups[1].Count() : 0;
		int cat = high >= 0 && flush ? 8 : a == 4 ? 7 : a == 3 && b == 2 ? 6 : flush ? 5 : high >= 0 ? 4 : a == 3 ? 3 : a == 2 && b == 2 ? 2 : a == 2 ? 1 : 0;
		long tie = 0;
		IEnumerable<int> keys = high >= 0 ? [high] : groups.Select(g => g.Key);
		foreach (var k in keys.Concat([0, 0, 0, 0]).Take(5)) tie = tie * 13 + k;
		return cat * Cat + tie;
	}

	/// <summary>The client's RankOrder: 4 is the straight to 5, 6 the straight to the ace (Mountain).</summary>
	public static int Order(long score)
	{
		long cat = score / Cat, high = score % Cat / (Cat / 13);
		return cat < 4 ? (int)cat : cat == 4 ? (high == 3 ? 4 : high == 12 ? 6 : 5) : cat == 8 ? (high == 12 ? 11 : 10) : (int)cat + 2;
	}

	public static string Name(long score) => score / Cat == 8 && score % Cat / (Cat / 13) == 12 ? "Royal Straight Flush" : Names[score / Cat];
}
