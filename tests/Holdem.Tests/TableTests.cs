/*
 * Drives the running poker client end to end from xUnit. Each test opens a table in room 1, 2 or 3
 * by feeding server lines through the fixture's server, clicks the table's controls on the game
 * thread, and then checks two things: the lines the client sends back, and the state of Manager,
 * Player and UI controls read by member name. Every line in either direction carries the room
 * number and "#>" as a prefix. Open must come first, and Sit usually follows. Each test ends with
 * Leave inside finally, so the next test in the shared "Program" collection finds no table still
 * open in its room.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Holdem.Controls;
using Holdem.Tests.Harness;
using Holdem.UI;
using Xunit;

namespace Holdem.Tests
{
    /// <summary>
    /// The table's jobs (T1-T11, L10, G3) through the server's messages and the table's own
    /// buttons. Rooms 1-3; bob sits in seat 1 with 2, alice takes seat 0.
    /// </summary>
    [Collection("Program")]
    public class TableTests
    {
        /// <summary>
        /// The usrInfo record for the other player, with fields split by '/'. T1 shows that it
        /// seats id "bob" in seat 1 with a buy-in of 2. T4 joins nine records of this shape with
        /// '#' to fill a table.
        /// </summary>
        const string Bob = "bob/1//0/2/0/bob/noPhoto_-.jpg/False/2";
        readonly ProgramFixture p;

        public TableTests(ProgramFixture p)
        {
            this.p = p;
            // xUnit builds a new instance for every test, so this empties the fake server before
            // each one. Without it, a line the previous test left behind could be the one Expect
            // picks up.
            p.Server.Clear();
        }

        /// <summary>
        /// Reads a member by its name through the fixture, which is how the tests reach non-public
        /// fields such as "playerList" and "buyinWin".
        /// </summary>
        static T Get<T>(object o, string name) => ProgramFixture.Get<T>(o, name);
        /// <summary>
        /// An unoccupied seat still has a Player in this list, so tests check IsEmpty rather than
        /// null.
        /// </summary>
        static Player Seat(Manager m, int seat) => Get<List<Player>>(m, "playerList")[seat];
        /// <summary>
        /// Gives null once the room's Manager has left managerList, which is what Leave and L10
        /// wait for.
        /// </summary>
        Manager Table(int room) => Get<List<Manager>>(p.Game, "managerList").Find(m => m.RoomNum == room);
        /// <summary>
        /// Runs the click through OnGame, so the control is touched on the game's side, as all UI
        /// work here is.
        /// </summary>
        void Click(object owner, string control) => p.OnGame(() => ProgramFixture.Click(Get<object>(owner, control)));
        /// <summary>
        /// Returns the whole line with its prefix, for example "2#&gt;participate$-1$-1". Splitting
        /// it on '$' therefore puts the first argument at index 1, because the prefix contains no
        /// '$'.
        /// </summary>
        string Expect(int room, string prefix) => p.Server.Expect(room + "#>" + prefix);

        /// <summary>
        /// Waits through the fixture until the condition holds, with 10000 ms as the default limit.
        /// </summary>
        void Until(Func<bool> condition, int timeoutMs = 10000) => p.Until(condition, timeoutMs);

        void Send(int room, params string[] msgs)
        {
            // Lines go out one at a time in the order given, and several handlers depend on that
            // order: the seat count arrives before the room and the players, and disp comes before
            // turn.
            foreach (string msg in msgs)
                p.Server.Send(room + "#>" + msg);
        }

        Manager Open(int room, string users = Bob)
        {
            // Opens a 9-seat room with blinds 0.01/0.02 and then sends its players. IsGotUserInfo
            // is set only when usrInfo, the last of the three lines, has been handled. The Manager
            // is looked up again only after that, so the returned table is the one that exists
            // once loading is done.
            Send(room, "cntSeat$9$" + room, "okEnterRoom$0.01/0.02$0$False$False$0$Good Game$", "usrInfo$" + users + "$$False$False");
            Until(() => Table(room).IsGotUserInfo);
            return Table(room);
        }

        /// <summary>The server's answer to a buy-in of 2 for seat 0.</summary>
        void Sit(int room, Manager m)
        {
            // sitUser puts alice in seat 0 with 2, and okParticipate answers with credit 998, then
            // 50, then the start buy-in 2. The wait needs both flags, because IsParticipated can
            // be set while the table is still loading.
            Send(room, "sitUser$0$alice$2$0$alice$noPhoto_-.jpg", "okParticipate$998$50$2");
            Until(() => m.IsParticipated && !m.IsLoading);
        }

        /// <summary>Closes the table with its X, as the user leaves it, if it is still open.</summary>
        void Leave(int room)
        {
            Manager m = Table(room);
            // L10 has already closed its table, and a test may fail before opening one, so Leave
            // returns quietly when there is no table.
            if (m == null)
                return;
            Click(m, "iBtnClose");
            // The X only asks the server. The table closes on okSelectRoom, and the wait below
            // keeps a closing table from overlapping the next test's Open of the same room.
            Expect(room, "selectRoom$");
            Send(room, "okSelectRoom$1000$50$0$0$False$False");
            Until(() => Table(room) == null);
        }

        [Fact]
        public void T2_TheBuyInGoesOutWithAPointOnACommaCulture()
        {
            Manager m = Open(2);
            try
            {
                Click(Get<StartPnl>(m, "startPnl"), "btnStart");
                Expect(2, "participate$");
                // booking and requestParticipate with seat 0 are the server granting a seat, and
                // that grant is what enables the buy-in window.
                Send(2, "booking$0", "requestParticipate$0");
                BuyinWindow win = Get<BuyinWindow>(m, "buyinWin");
                Until(() => win.IsEnabled);
                // OK is clicked under de-DE, where the decimal separator is a comma. The amount
                // must still parse as 0.8 with InvariantCulture, which means the client formats it
                // with a point whatever the thread's culture.
                p.OnGame("de-DE", () => ProgramFixture.Click(Get<object>(win, "btnOk")));
                Assert.Equal(0.8m, decimal.Parse(Expect(2, "participate$").Split('$')[1], CultureInfo.InvariantCulture));
                // The refusal lets the seat request end without seating alice, so Leave finds no
                // seat to give up.
                Send(2, "notEnoughCredit$");
                Until(() => !m.IsLoading);
            }
            finally
            {
                Leave(2);
            }
        }

        [Fact]
        public void T1_EnteringARoomOpensTheTableWithItsPlayersAndStakes()
        {
            Manager m = Open(1);
            try
            {
                Assert.Equal(9, m.CntSeat);
                Assert.Equal("bob", Seat(m, 1).Id);
                Assert.Equal(2m, Seat(m, 1).Buyin);
                Assert.True(Seat(m, 0).IsEmpty);
                Assert.False(m.IsLoading);
                Assert.Equal(0.01m, m.SbAmt);
                Assert.Equal(0.02m, m.BbAmt);
                // The stakes label ends with both blinds printed with points, taken from
                // okEnterRoom's "0.01/0.02".
                Assert.EndsWith("0.01 / 0.02", Get<LabelButton>(m, "lBtnSteak").Text);
                Assert.True(Get<Window>(m, "ltWin").IsEnabled);
                StartPnl sp = Get<StartPnl>(m, "startPnl");
                Assert.True(Get<MainButton>(sp, "btnStart").IsEnabled);
                // Book stays off while a seat is free. T4 shows the reverse on a full table.
                Assert.False(Get<MainButton>(sp, "btnBook").IsEnabled);
            }
            finally
            {
                Leave(1);
            }
        }

        [Fact]
        public void T2_StartThenBuyInSeatsTheUserAndARefusalGivesStartBack()
        {
            Manager m = Open(2);
            try
            {
                StartPnl sp = Get<StartPnl>(m, "startPnl");
                BuyinWindow win = Get<BuyinWindow>(m, "buyinWin");
                // The first attempt is refused with notEnoughCredit to prove that Start comes
                // back. The second is accepted, so the same window and panel are reused after a
                // refusal.
                for (int attempt = 0; attempt < 2; attempt++)
                {
                    Click(sp, "btnStart");
                    // Start asks for no particular seat, so both arguments are -1. A tap on seat 4
                    // in T3 sends "-1$4" instead.
                    Assert.Equal("2#>participate$-1$-1", Expect(2, "participate$"));
                    Assert.True(m.IsLoading);
                    Send(2, "booking$0", "requestParticipate$0");
                    Until(() => win.IsEnabled);
                    Assert.True(Seat(m, 0).IsBooked);
                    Assert.False(sp.IsEnabled);
                    // The buy-in runs from 80 small blinds to 200 big blinds and starts at the least.
                    Slider slider = Get<Slider>(win, "slider");
                    // With blinds 0.01/0.02, 80 × 0.01 gives the minimum of 0.8 and 200 × 0.02
                    // gives the maximum of 4.
                    Assert.Equal(0.8m, slider.Min);
                    Assert.Equal(4m, slider.Max);

                    Click(win, "btnOk");
                    string[] participate = Expect(2, "participate$").Split('$');
                    // OK without moving the slider sends the minimum, 0.8, followed by the granted
                    // seat, "0".
                    Assert.Equal(0.8m, decimal.Parse(participate[1], CultureInfo.InvariantCulture));
                    Assert.Equal("0", participate[2]);
                    if (attempt == 0)
                    {
                        Send(2, "notEnoughCredit$");
                        // After the refusal, loading must end before the flags are read, or Start
                        // could still be disabled from the request.
                        Until(() => !m.IsLoading);
                        Assert.False(m.IsParticipated);
                        Assert.True(sp.IsEnabled);
                        Assert.True(Get<MainButton>(sp, "btnStart").IsEnabled);
                    }
                }

                // The accepted buy-in: sitUser seats alice with 0.8, and okParticipate's first
                // field, 999.2, becomes UserInfo.Credit.
                Send(2, "sitUser$0$alice$0.8$0$alice$noPhoto_-.jpg", "okParticipate$999.2$50$0.8");
                Until(() => m.IsParticipated && !m.IsLoading);
                Assert.Equal("alice", Seat(m, 0).Id);
                Assert.Equal(0.8m, Seat(m, 0).Buyin);
                Assert.Equal(0.8m, m.StartBuyin);
                Assert.Equal(999.2m, UserInfo.Credit);
                Assert.False(win.IsEnabled);
                Assert.False(sp.IsEnabled);
                // Once seated, Sit Out and Pause become usable, while Start stays off.
                Assert.True(Get<MainButton>(m, "btnSitOut").IsEnabled);
                Assert.True(Get<CheckButton>(m, "cBtnPause").IsEnabled);
            }
            finally
            {
                Leave(2);
            }
        }

        [Fact]
        public void T3_TappingAnEmptySeatAsksForItAndCancelGivesItBack()
        {
            Manager m = Open(3);
            try
            {
                // A tap on bob's seat asks for nothing; the tap on the empty seat 4 asks for seat 4.
                p.OnGame(() =>
                {
                    ProgramFixture.Click(Seat(m, 1));
                    ProgramFixture.Click(Seat(m, 4));
                });
                // Only the empty seat's tap sent a request, with -1 for the buy-in and 4 as the
                // seat.
                Assert.Equal("3#>participate$-1$4", Expect(3, "participate$"));
                Send(3, "booking$4", "requestParticipate$4");
                BuyinWindow win = Get<BuyinWindow>(m, "buyinWin");
                Until(() => win.IsEnabled);
                Assert.Equal(4, win.SeatNum);
                // A booked seat no longer counts as empty, so nobody else can be shown in it while
                // the window is open.
                Assert.False(Seat(m, 4).IsEmpty);

                Click(win, "btnCancel");
                Assert.Equal("3#>cancelBook$4", Expect(3, "cancelBook$"));
                // The server both confirms the cancel and frees seat 4. The wait needs the seat
                // empty and loading over before the window and panel are checked.
                Send(3, "okCancelBook$", "cancelBook$4");
                Until(() => Seat(m, 4).IsEmpty && !m.IsLoading);
                Assert.False(win.IsEnabled);
                Assert.True(Get<StartPnl>(m, "startPnl").IsEnabled);
            }
            finally
            {
                Leave(3);
            }
        }

        [Fact]
        public void T4_AFullTableOffersBooking()
        {
            // Nine records p0 to p8, each in the seat matching its number and each with a buy-in
            // of 2, fill every one of the 9 seats.
            string full = string.Join("#", Enumerable.Range(0, 9).Select(i => "p" + i + "/" + i + "//0/2/0/p" + i + "/noPhoto_-.jpg/False/2"));
            Manager m = Open(1, full);
            try
            {
                StartPnl sp = Get<StartPnl>(m, "startPnl");
                Assert.False(Get<MainButton>(sp, "btnStart").IsEnabled);
                Assert.True(Get<MainButton>(sp, "btnBook").IsEnabled);
                Click(sp, "btnBook");
                // Book sends no arguments, and okAddBookList only ends the loading, leaving the
                // whole start panel disabled.
                Assert.Equal("1#>book$", Expect(1, "book$"));
                Send(1, "okAddBookList$");
                Until(() => !m.IsLoading);
                Assert.False(sp.IsEnabled);
            }
            finally
            {
                Leave(1);
            }
        }

        [Fact]
        public void T5_AHandFromTheBlindsToTheShowdown()
        {
            Manager m = Open(1);
            try
            {
                Sit(1, m);
                Player me = Seat(m, 0), bob = Seat(m, 1);
                ControlBox box = m.CBox;
                MainButton call = Get<MainButton>(box, "btnCall"), bet = Get<MainButton>(box, "btnBet");
                // A local function, so each call reads centerCardList afresh instead of keeping
                // the list it first found.
                List<Card> board() => Get<List<Card>>(m, "centerCardList");

                // Preflop: blinds, alice's aces, her turn with 0.01 to call and a raise to 0.03.
                Send(1, "startLogCode$G0001$0$0/1", "dealer$0$False", "sBlind$0", "bBlind$1",
                    "disp$0/sb/0.01/0.01/1.99/0/2", "disp$1/bb/0.02/0.03/1.98/0/2", "recv$3/12#2/12$0$False", "hand$False",
                    "turn$0/0.01/0.02/False/0/1.99/0/False/0.02$0/15/15");
                Until(() => box.IsEnabled);
                Assert.True(me.IsDealer && me.IsSB && bob.IsBB);
                Assert.Equal(0.03m, m.Pot);
                Assert.Equal(1.99m, me.Buyin);
                // recv's "3/12#2/12" becomes alice's two cards as (Kind, Num) pairs, in that
                // order. bob's cards stay hidden, but IsSetHand shows he holds some.
                Assert.Equal(new[] { (3, 12), (2, 12) }, me.GetHandList().Select(c => (c.Kind, c.Num)));
                Assert.True(bob.IsSetHand);
                // Button captions put the action and the amount on two lines split by "\r\n".
                Assert.Equal("Call\r\n0.01", call.Text);
                Assert.Equal("Raise\r\n0.03", bet.Text);
                Click(box, "btnCall");
                Assert.Equal("1#>Call$", Expect(1, "Call$"));
                // The box turns off as soon as the action is sent, before the server confirms it.
                Assert.False(box.IsEnabled);

                // Flop: nothing to call, so Check and Bet at the big blind.
                Send(1, "disp$0/call/0.02/0.04/1.98/0/2", "turn$1/0/0.02/False/0/1.98/0/False/0.02$0/15/15", "disp$1/check/-1/0.04/1.98/0/2",
                    "next$0.04$0$x/0/0/1.98/0#x/1/0/1.98/0", "calcBet$0.04#0.04#", "center$0/3#1/7#2/9",
                    "turn$0/0/0.02/False/0/1.98/0/False/0.02$1/15/15");
                Until(() => box.IsEnabled);
                Assert.Equal(3, board().Count);
                Assert.Equal(0.04m, m.Pot);
                Assert.Equal("Check", call.Text);
                Assert.Equal("Bet\r\n0.02", bet.Text);
                Click(box, "btnBet");
                // With nothing in front of her, Bet sends its full amount, 0.02, unlike Raise
                // below, which sends only what is added.
                Assert.Equal("1#>Bet$0.02", Expect(1, "Bet$"));

                // Bob raises to 0.06: alice calls 0.04 or raises to 0.1, which adds 0.08 to her 0.02.
                Send(1, "disp$0/bet/0.02/0.06/1.96/0/1.98", "turn$1/0.02/0.02/False/0/1.98/0/False/0.02$1/15/15", "disp$1/raise/0.06/0.12/1.92/0/1.98",
                    "turn$0/0.04/0.08/False/0/1.96/0/False/0.02$1/15/15");
                Until(() => box.IsEnabled);
                Assert.Equal("Call\r\n0.04", call.Text);
                Assert.Equal("Raise\r\n0.1", bet.Text);
                Click(box, "btnBet");
                Assert.Equal("1#>Raise$0.08", Expect(1, "Raise$"));

                // Turn: while bob acts alice pre-selects All in, which goes out as her turn comes.
                Send(1, "disp$0/raise/0.1/0.2/1.88/0/1.98", "turn$1/0.04/0.08/False/0/1.92/0/True/0.02$1/15/15", "disp$1/call/0.1/0.24/1.88/0/1.98",
                    "next$0.24$0$x/0/0/1.88/0#x/1/0/1.88/0", "calcBet$0.24#0.24#", "center$3/1",
                    "turn$1/0/0.02/False/0/1.88/0/True/0.02$2/15/15");
                // The turn line names seat 1, so bob is to act. At that point the pre-select box,
                // not the action box, is enabled.
                Until(() => board().Count == 4 && m.PcBox.IsEnabled);
                Assert.Equal(0.24m, m.Pot);
                Click(m.PcBox, "cBtnAllin");
                Send(1, "disp$1/bet/0.5/0.74/1.38/0/1.88", "turn$0/0.5/0.5/False/0/1.88/0/False/0.02$2/15/15");
                // The pre-selected All in is sent only once the turn$0 line arrives. Its amount,
                // 1.88, is her whole stack at the turn.
                Assert.Equal("1#>Raise$1.88", Expect(1, "Raise$"));
                // The pre-selection acted for her, so the action box never opens for this turn.
                Assert.False(box.IsEnabled);

                // River and showdown: bob's cards open, alice's pair wins the pot of 4.
                Send(1, "disp$0/allin/1.88/2.62/0/0/1.88", "disp$1/allin/1.88/4/0/0/1.88", "next$4$0$x/0/0/0/0#x/1/0/0/0",
                    "calcBet$4#4#", "center$2/0", "openHand$0/5#1/6$1",
                    "rankNCard$0/OnePair@3/12&2/12@3/12&2/12&2/9&1/7&0/3#1/HighCard@@2/9&1/7&1/6&0/5&0/3",
                    "chipSplit$0@0@4", "winner$0$False$0$True$2");
                Until(() => me.IsWinner);
                Assert.False(bob.IsWinner);
                Assert.Equal(5, board().Count);
                Assert.Equal(4m, m.Pot);
                Assert.Equal(new[] { (0, 5), (1, 6) }, bob.GetHandList().Select(c => (c.Kind, c.Num)));
                Assert.Equal("OnePair", me.Rank);
                // At the showdown the stack is 0 until the pot's chips reach the seat, then
                // getFrontChip moves the 4 into it.
                Assert.Equal(0m, me.Buyin);
                // The pot's chips come to alice's seat, and from there into her stack.
                Until(() => me.IsSetFrontChip);
                Send(1, "getFrontChip$False");
                Until(() => me.Buyin == 4m);

                Send(1, "reset$");
                Until(() => board().Count == 0);
                Assert.Equal(0m, m.Pot);
                Assert.False(me.IsWinner);
                // After reset, the board, pot and winner flag are cleared, and her hand holds
                // placeholder cards whose Kind is -1.
                Assert.Equal(-1, me.GetHandList()[0].Kind);
            }
            finally
            {
                Leave(1);
            }
        }

        [Fact]
        public void T5_T7_FoldAServerFoldAndShowingTheCardsAfter()
        {
            Manager m = Open(2);
            try
            {
                Sit(2, m);
                ControlBox box = m.CBox;
                ShowMuckPnl show = Get<ShowMuckPnl>(m, "smPnl");
                // A turn line on its own is enough to hand alice the action, with no blinds or
                // cards dealt first.
                Send(2, "startLogCode$F0001$0$0/1", "turn$0/0.02/0.02/False/0/2/0/False/0.02$0/15/15");
                Until(() => box.IsEnabled);
                Click(box, "btnFold");
                Assert.Equal("2#>fold$", Expect(2, "fold$"));
                Assert.False(box.IsEnabled);

                // The room stopped running, so alice may show her cards.
                Send(2, "disp$0/fold/-1/0.03/2/0/2", "winner$1$False$0$False");
                Until(() => Seat(m, 1).IsWinner);
                Assert.True(Seat(m, 0).IsFold);
                // The winner line ends the hand, and her fold is what lets the Show panel appear.
                Assert.True(show.IsEnabled);
                Click(show, "btnShow");
                Assert.Equal("2#>showFold$", Expect(2, "showFold$"));
                Assert.False(show.IsEnabled);

                // Next hand: the server folds for alice at her turn.
                Send(2, "reset$", "startLogCode$F0002$0$0/1", "turn$0/0.02/0.02/False/0/2/0/False/0.02$0/15/15");
                Until(() => box.IsEnabled);
                // requestFold makes the client send fold by itself while the action box is open,
                // the same line the Fold button sends.
                Send(2, "requestFold$");
                Assert.Equal("2#>fold$", Expect(2, "fold$"));
            }
            finally
            {
                Leave(2);
            }
        }

        [Fact]
        public void T8_ChargeIsOfferedBelowTheBuyInAndTopsTheStackUp()
        {
            Manager m = Open(3);
            try
            {
                Sit(3, m);
                MainButton charge = Get<MainButton>(m, "btnBuyinCharge");
                // Below the buy-in (isBase) with something to charge, and only then.
                Send(3, "winner$1$False$1$True");
                Until(() => Seat(m, 1).IsWinner);
                Assert.False(charge.IsEnabled);
                Send(3, "winner$1$True$1$True");
                Until(() => charge.IsEnabled);

                Click(m, "btnBuyinCharge");
                Assert.Equal("3#>buyinCharge$", Expect(3, "buyinCharge$"));
                // Charge turns off as the request goes out, before the server answers.
                Assert.False(charge.IsEnabled);
                // The answer sets seat 0's stack and the start buy-in to 3, and credit to 997.
                Send(3, "buyinCharge$0$997$50$3$3");
                Until(() => Seat(m, 0).Buyin == 3m);
                Assert.Equal(3m, m.StartBuyin);
                Assert.Equal(997m, UserInfo.Credit);
            }
            finally
            {
                Leave(3);
            }
        }

        [Fact]
        public void T9_SitOutByButtonOrByTheServerLeavesTheSeat()
        {
            Manager m = Open(1);
            try
            {
                Sit(1, m);
                Click(m, "btnSitOut");
                Assert.Equal("1#>sitOut$", Expect(1, "sitOut$"));
                Assert.True(m.IsLoading);
                // A failed sit-out only ends the loading, and alice keeps her seat for the next
                // step.
                Send(1, "failSitOut$");
                Until(() => !m.IsLoading);

                // The server can ask for a sit-out, and the client answers with the same line the
                // button sends.
                Send(1, "requestSitOut$");
                Assert.Equal("1#>sitOut$", Expect(1, "sitOut$"));
                // exitUser empties seat 0, sets credit to 1000, and its last field, 0.5, is shown
                // as the session's profit.
                Send(1, "exitUser$0$alice$1000$50$True/False$False/False$False$0.5");
                Until(() => !m.IsParticipated);
                Assert.True(Seat(m, 0).IsEmpty);
                Assert.False(m.IsLoading);
                Assert.False(Get<MainButton>(m, "btnSitOut").IsEnabled);
                Assert.True(Get<StartPnl>(m, "startPnl").IsEnabled);
                Assert.Equal(1000m, UserInfo.Credit);
                Assert.EndsWith("+ 0.5", Get<LabelButton>(m, "lBtnProfit").Text);
            }
            finally
            {
                Leave(1);
            }
        }

        [Fact]
        public void T10_PauseCountsDownAndCancelEndsIt()
        {
            Manager m = Open(2);
            try
            {
                Sit(2, m);
                Click(m, "cBtnPause");
                Assert.Equal("2#>pause$", Expect(2, "pause$"));
                // okPause grants 60 seconds, and pauseUser marks seat 1 as paused.
                Send(2, "okPause$60", "pauseUser$1");
                Until(() => Seat(m, 1).IsPause);
                Assert.True(m.IsPause);
                Label time = Get<Label>(m, "lblPauseTime");
                Assert.True(time.IsEnabled);
                // The label counts down from 60. Either 59 or 58 is accepted, because a tick can
                // pass before the condition is polled.
                Until(() => time.Text.EndsWith("00 : 59") || time.Text.EndsWith("00 : 58"));

                Click(m, "cBtnPause");
                Assert.Equal("2#>cancelPause$", Expect(2, "cancelPause$"));
                // Both the confirmation and cancelPauseUser are needed before the seat and the
                // table leave the pause.
                Send(2, "okCancelPause$", "cancelPauseUser$1");
                Until(() => !Seat(m, 1).IsPause);
                Assert.False(m.IsPause);
                Assert.False(time.IsEnabled);
            }
            finally
            {
                Leave(2);
            }
        }

        [Fact]
        public void T11_OnlyASeatedUserChatsAndChatShowsAtTheSeat()
        {
            Manager m = Open(3);
            try
            {
                Window log = Get<Window>(m, "ltWin");
                TextBox input = Get<TextBox>(log, "txtChatInput");
                p.OnGame(() => input.Text = "not seated");
                // Not yet seated, the send produces no line. So the roomChat that Expect returns
                // next is the seated one.
                Click(log, "btnSend");
                Sit(3, m);
                p.OnGame(() => input.Text = "hi $there#");
                Click(log, "btnSend");
                // '$' and '#' are removed from the text, since both separate fields and records in
                // the server's lines. The input box is then emptied.
                Assert.Equal("3#>roomChat$hi there", Expect(3, "roomChat$"));
                Assert.Equal(string.Empty, input.Text);

                // Incoming chat shows both above seat 1 and in the log as "bob : hello".
                Send(3, "roomChat$bob_i$_hello");
                Until(() => Seat(m, 1).ChatMsg == "hello");
                Assert.Contains("bob : hello", Get<TextBox>(log, "txtChatLog").Text);
            }
            finally
            {
                Leave(3);
            }
        }

        [Fact]
        public void L10_LobbyButtonLeavesTheRoomAndTheLobbyShowsTheProfit()
        {
            // No finally here, because leaving through the lobby button is the thing under test.
            Manager m = Open(2);
            Click(m, "btnSelectRoom");
            Assert.Equal("2#>selectRoom$", Expect(2, "selectRoom$"));
            // The table is disabled while it waits for the server to let it go.
            Assert.False(m.IsEnabled);
            Send(2, "okSelectRoom$1000$50$0.5$0$False$False");
            Until(() => Table(2) == null);
            Assert.Equal(1000m, UserInfo.Credit);
            Window lobby = Get<Window>(p.Game, "rsWin");
            Assert.False(lobby.IsLoading);
            // okSelectRoom's third field, 0.5, is reported in the lobby chat as this room's
            // profit.
            Assert.Contains("[Room 2] Your profit : + 0.5", Get<TextBox>(lobby, "txtAllChatLog").Text);
        }

        [Fact]
        public void G3_TheHandsLogFileReadsBackInTheHistoryViewer()
        {
            Manager m = Open(1);
            try
            {
                Sit(1, m);
                // Starting a hand with log code G0003 makes the client write a hand log for this
                // session.
                Send(1, "startLogCode$G0003$0$0/1", "dealer$0$False", "sBlind$0", "disp$0/sb/0.01/0.01/1.99/0/2");
                Until(() => Seat(m, 0).StrBet == "sb");
            }
            finally
            {
                // Leaving happens before the viewer opens, and the "To Lobby _ " check below shows
                // that leaving is written into the same file.
                Leave(1);
            }

            // Start menu, History: the session folder, then the hand's file.
            p.OnGame(() => Get<TaskBar>(p.Game, "tb").DicEvent["OpenLogViewer"](null, EventArgs.Empty));
            Window root = Get<Window>(p.Game, "masterWin");
            // The viewer is found among the root window's child windows, not through a field.
            LogDirViewerWindow dirs = (LogDirViewerWindow)root.SortedWindowList.First(w => w is LogDirViewerWindow);
            try
            {
                // The current session's folder, as named by Game1.LogFolderName.
                string folder = Path.GetFileName(Game1.LogFolderName);
                Until(() => dirs.IsExistsDirName(folder));
                p.OnGame(() => ProgramFixture.Click(Get<List<DirectoryInfoPnl>>(Get<object>(dirs, "decPnl"), "dirNameList").Find(d => d.DirName == folder)));
                LogFileEntryViewerWindow files = Get<LogFileEntryViewerWindow>(dirs, "lfevWin");
                List<FileInfoPnl> rows = Get<List<FileInfoPnl>>(Get<object>(files, "fecPnl"), "fileNameList");
                // Files appear as they are read, so the test waits for the one ending in the room,
                // the user and the log code.
                Until(() => rows.Exists(f => f.FileName.EndsWith("-1-alice-G0003")));
                FileInfoPnl file = rows.Find(f => f.FileName.EndsWith("-1-alice-G0003"));
                // The row's shown value starts with the user and the room.
                Assert.StartsWith("alice [Room 1] ", file.Value);
                p.OnGame(() => ProgramFixture.Click(file));

                // Clicking a file row opens a LogContentViewer under the file list window.
                Window viewer = files.SortedWindowList.First(w => w is LogContentViewer);
                string text = Get<TextBox>(viewer, "txtContent").Text;
                Assert.Contains("G0003\r\n", text);
                Assert.Contains("Dealer is alice\r\n", text);
                Assert.Contains("Small Blind is alice\r\n", text);
                Assert.Contains("To Lobby _ ", text);
            }
            finally
            {
                // The viewer is closed in finally, so an open window does not carry over into the
                // next test.
                p.OnGame(() => dirs.IBtnClose_MouseClick(null, null));
            }
        }

        [Fact]
        public void G3_HistoryShowsShortNamesAsTheyAreAMissingFolderAsEmptyAndARereadOnce()
        {
            // A session folder made before the user's id is known has seven fields.
            string log = Path.GetDirectoryName(Game1.LogFolderName), odd = "HoldemLog2026-01-01-10-00-00-000", gone = "HoldemLogGone";
            // gone is created now and deleted later, so its row is listed while the folder is
            // already missing.
            Directory.CreateDirectory(Path.Combine(log, gone));
            // odd holds one empty .alf file named after the folder with "-1".
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(log, odd)).FullName, odd + "-1.alf"), "");
            p.OnGame(() => Get<TaskBar>(p.Game, "tb").DicEvent["OpenLogViewer"](null, EventArgs.Empty));
            LogDirViewerWindow dirs = (LogDirViewerWindow)Get<Window>(p.Game, "masterWin").SortedWindowList.First(w => w is LogDirViewerWindow);
            try
            {
                Until(() => dirs.IsExistsDirName(odd));
                List<DirectoryInfoPnl> dirRows = Get<List<DirectoryInfoPnl>>(Get<object>(dirs, "decPnl"), "dirNameList");
                // A name that does not split into the usual fields is shown as it stands.
                Assert.Equal(odd, dirRows.Find(d => d.DirName == odd).Value);
                Directory.Delete(Path.Combine(log, gone));
                // Clicking the missing folder must still end the loading and give an empty list,
                // rather than leaving the window stuck.
                p.OnGame(() => ProgramFixture.Click(dirRows.Find(d => d.DirName == gone)));
                Until(() => !Get<LogFileEntryViewerWindow>(dirs, "lfevWin").IsLoading);
                p.OnGame(() => ProgramFixture.Click(dirRows.Find(d => d.DirName == odd)));

                LogFileEntryViewerWindow files = Get<LogFileEntryViewerWindow>(dirs, "lfevWin");
                Panel panel = Get<Panel>(files, "fecPnl");
                List<FileInfoPnl> rows = Get<List<FileInfoPnl>>(panel, "fileNameList");
                Until(() => rows.Count == 1 && !files.IsLoading);
                // The file's row shows its name without the .alf extension.
                Assert.Equal(odd + "-1", rows[0].Value);
                // A second reading, as the save dialog's after a save, adds only the new file's row.
                File.WriteAllText(Path.Combine(log, odd, odd + "-2.alf"), "");
                // Reading the same folder again with false keeps the rows already shown, and only
                // the new "-2" file is added.
                p.OnGame(() => files.ReadFileEntry(files.UpperDirectory, false));
                Until(() => rows.Count == 2 && !files.IsLoading);
                // Two panels on the form as well as two list entries proves that no row was added
                // twice.
                Assert.Equal(2, panel.Controls.OfType<FileInfoPnl>().Count());
            }
            finally
            {
                p.OnGame(() => dirs.IBtnClose_MouseClick(null, null));
                // The folder is removed with its files, so later viewer tests do not list it.
                Directory.Delete(Path.Combine(log, odd), true);
            }
        }
    }
}
