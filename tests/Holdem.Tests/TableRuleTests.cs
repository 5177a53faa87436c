/*
 * Runs table rules and the hand evaluator through the shared program. TableRuleTests plays the
 * server for one room: Open sends the seat count, the room entry and the seated users, waits for
 * that room's Manager to exist and finish loading, then joins alice when she is seated. Every test
 * ends in Close, which resets the hand and leaves the room, so a later test can open the same room
 * number again. Private members are reached by name through ProgramFixture and Call, and table
 * actions run on the game thread through p.OnGame. HandRankRuleTests calls the evaluator on a
 * Manager created without its constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Holdem.Controls;
using Holdem.Tests.Harness;
using Holdem.UI;
using Microsoft.Xna.Framework;
using Xunit;

namespace Holdem.Tests
{
    /// <summary>
    /// The rules the table rests on, each checked through the table the program opens for a room
    /// of its own (4 money, 5 seats, 6 auto play): the amounts a turn offers, the buy-in bounds,
    /// the pot split, the seat layout and the auto decision.
    /// </summary>
    [Collection("Program")]
    public class TableRuleTests
    {
        readonly ProgramFixture p;

        public TableRuleTests(ProgramFixture p)
        {
            this.p = p;
        }

        /// <summary>
        /// Builds one "/"-joined user record; for example, User("bob", 1) gives
        /// "bob/1//0/2/0/bob/noPhoto_-.jpg/False/2", with the stack in the fifth and last fields.
        /// </summary>
        static string User(string id, int seat, decimal stack = 2)
        {
            return id + "/" + seat + "//0/" + stack + "/0/" + id + "/noPhoto_-.jpg/False/" + stack;
        }

        /// <summary>Opens room's table with the users seated; alice, when among them, has joined.</summary>
        Manager Open(int room, int seats, string stakes, params string[] users)
        {
            // Every room message starts with the room number and "#>", which names the room the
            // message is for.
            p.Server.Send(room + "#>cntSeat$" + seats + "$" + room);
            p.Server.Send(room + "#>okEnterRoom$" + stakes + "$0$False$False$0$Good Game$");
            p.Server.Send(room + "#>usrInfo$" + string.Join("#", users) + "$$False$False");
            Manager m = null;
            // m is assigned inside the wait condition, so it holds the table once the wait ends.
            p.Until(() => (m = Table(room)) != null && m.IsGotUserInfo && !m.IsLoading);
            if (users.Any(u => u.StartsWith("alice/")))
            {
                // A seat of alice's counts as joined only after okParticipate.
                p.Server.Send(room + "#>okParticipate$998$50$2");
                p.Until(() => m.IsParticipated);
            }
            return m;
        }

        /// <summary>Ends the hand (so no turn thread keeps waiting) and takes the user out of the room.</summary>
        void Close(int room)
        {
            // reset$ ends the hand, and okSelectRoom takes the user out, which removes the table
            // from managerList.
            p.Server.Send(room + "#>reset$");
            p.Server.Send(room + "#>okSelectRoom$1000$50$0$0$True$False");
            p.Until(() => Table(room) == null);
        }

        Manager Table(int room)
        {
            // Null while the room has no table, which both Open and Close wait on.
            return ProgramFixture.Get<List<Manager>>(p.Game, "managerList").Find(m => m.RoomNum == room);
        }

        static Player Seat(Manager m, int seat)
        {
            return ProgramFixture.Get<List<Player>>(m, "playerList")[seat];
        }

        /// <summary>
        /// Takes the first method, public or not, that has this name and number of parameters;
        /// overloads with the same count are not told apart.
        /// </summary>
        static object Call(object obj, string name, params object[] args)
        {
            return obj.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .First(mi => mi.Name == name && mi.GetParameters().Length == args.Length).Invoke(obj, args);
        }

        /// <summary>The next message the table sends, without its room prefix; an amount compares as a number.</summary>
        void ExpectSent(int room, string expected)
        {
            // Only the action and, when one is expected, the amount after the first "$" are
            // compared; the amount is compared as a decimal, so "0.020" matches "0.02".
            string sent = p.Server.Expect(room + "#>").Substring((room + "#>").Length);
            string[] e = expected.Split('$'), s = sent.Split('$');
            Assert.Equal(e[0], s[0]);
            if (e.Length > 1 && e[1] != "")
                Assert.Equal(decimal.Parse(e[1]), decimal.Parse(s[1]));
        }

        [Theory]
        // Small blind before the flop: 0.01 to call; the raise step 0.02 comes on top of the 0.01 in.
        [InlineData(0.01, 0.01, 0.02, 2, "Call", "Call\r\n0.01", "Raise\r\n0.03", "Raise$0.02")]
        // Nothing bet on this street: check, or bet the step.
        [InlineData(0, 0, 0.02, 2, "Check", "Check", "Bet\r\n0.02", "Bet$0.02")]
        // The big blind's option: nothing to call but a bet is in, so it is a raise.
        [InlineData(0.02, 0, 0.02, 2, "Check", "Check", "Raise\r\n0.04", "Raise$0.02")]
        // The minimum raise reaches the stack: the bet button reads All-in.
        [InlineData(0, 0.5, 1, 0.6, "Call", "Call\r\n0.5", "All-in", null)]
        public void TurnOffersTheCallAndTheMinimumRaise(double myBet, double toCall, double step, double stack,
            string callCheck, string callText, string betText, string betSent)
        {
            // Theory data arrives as double; converting to decimal keeps the amounts exact in the
            // messages and the checks.
            decimal bet = (decimal)myBet, st = (decimal)stack;
            Manager m = Open(4, 9, "0.01/0.02", User("alice", 0, st), User("bob", 1));
            try
            {
                p.Server.Send("4#>startLogCode$G4$0$0/1");
                // With a blind already in, disp first puts it in front of alice and lowers her
                // stack by it.
                if (bet > 0)
                    p.Server.Send("4#>disp$0/bb/" + bet + "/" + bet + "/" + (st - bet) + "/0/" + st);
                // The turn message carries the amount to call and the raise step, with the stack
                // left after the bet in the sixth field.
                p.Server.Send("4#>turn$0/" + (decimal)toCall + "/" + (decimal)step + "/False/0/" + (st - bet) + "/0/False/0.02$0/15/15");
                p.Until(() => m.CBox.IsEnabled);

                Assert.Equal(callCheck, m.CallCheck);
                Assert.Equal((decimal)toCall, m.CallAmt);
                Assert.Equal(callText, ProgramFixture.Get<Control>(m.CBox, "btnCall").Text);
                Assert.Equal(betText, ProgramFixture.Get<Control>(m.CBox, "btnBet").Text);
                // In every row that sends, the amount is just the step (0.02), whatever total the
                // button shows; the All-in row sends nothing.
                if (betSent != null)
                {
                    p.Server.Clear();
                    p.OnGame(() => ProgramFixture.Click(ProgramFixture.Get<Control>(m.CBox, "btnBet")));
                    ExpectSent(4, betSent);
                }
            }
            finally
            {
                // Runs even when an assertion fails, so the room never stays open for the next
                // test.
                Close(4);
            }
        }

        [Theory]
        // The buy-in runs from 80 small blinds to 200 big blinds.
        [InlineData("0.01/0.02", 0.8, 4)]
        [InlineData("0.05/0.25", 4, 50)]
        public void BuyinRunsFrom80SmallTo200BigBlinds(string stakes, double min, double max)
        {
            // Only bob is seated, so seat 3 is free to request.
            Manager m = Open(5, 9, stakes, User("bob", 1));
            try
            {
                var win = ProgramFixture.Get<BuyinWindow>(m, "buyinWin");
                var slider = ProgramFixture.Get<Slider>(win, "slider");
                // One pass takes the minimum and one the maximum; for 0.01/0.02 that is 80 x 0.01
                // = 0.8 and 200 x 0.02 = 4.
                foreach (decimal expected in new[] { (decimal)min, (decimal)max })
                {
                    p.Server.Send("5#>requestParticipate$3");
                    p.Until(() => win.IsEnabled && win.SeatNum == 3);
                    Assert.Equal((decimal)min, slider.Min);
                    Assert.Equal((decimal)max, slider.Max);
                    p.Server.Clear();
                    p.OnGame(() =>
                    {
                        // A drag past the end stops at the maximum.
                        if (expected == (decimal)max)
                        {
                            slider.SetThumbLoc(expected * 2);
                            slider.OnThumbMoved(null);
                        }
                        ProgramFixture.Click(ProgramFixture.Get<Control>(win, "btnOk"));
                    });
                    // With no drag, the minimum is what is sent, so the window opens at its low
                    // bound.
                    ExpectSent(5, "participate$" + expected);
                    // A failed participate closes the window and clears loading, which leaves seat
                    // 3 free for the next pass.
                    p.Server.Send("5#>failParticipate$");
                    p.Until(() => !win.IsEnabled && !m.IsLoading);
                }
            }
            finally
            {
                Close(5);
            }
        }

        [Fact]
        public void SplitPotsGoToEachWinnerAndTheShowdownIsLogged()
        {
            Manager m = Open(4, 9, "0.01/0.02", User("alice", 0), User("bob", 1));
            var saved = new List<string>();
            // Log lines are collected under a lock, because the handler runs on whichever thread
            // raises the event while the test reads the list.
            ProgramFixture.Get<LogTabWindow>(m, "ltWin").SetSaveLog += (s, e) => { lock (saved) saved.Add(e.State.ToString()); };
            try
            {
                // Main pot 1 shared, side pot 0.4 to alice alone.
                p.Server.Send("4#>calcBet$1.4#1/0.4#");
                // In the rank text "[3]" becomes ♤ and "[2]" becomes ❤ on the state labels checked
                // below.
                p.Server.Send("4#>rankNCard$0/Straight [3]10@@3/8&2/7&0/6&1/5&3/4#1/Straight [2]10@@2/8&0/7&1/6&2/5&0/4");
                // Each chipSplit names the seat, the pot and the amount: alice gets 0.5 and 0.4
                // and bob 0.5, so the front chips read 0.9 and 0.5.
                p.Server.Send("4#>chipSplit$0@0@0.5");
                p.Server.Send("4#>chipSplit$1@0@0.5");
                p.Server.Send("4#>chipSplit$0@1@0.4");
                p.Until(() => Seat(m, 0).FrontChipAmt == 0.9m && Seat(m, 1).FrontChipAmt == 0.5m);
                Assert.Equal(0.9m, Seat(m, 0).ProfitAmt);
                Assert.Equal(0.5m, Seat(m, 1).ProfitAmt);

                p.Server.Send("4#>winner$0/1$False$0$True$0");
                var state = ProgramFixture.Get<Label[]>(m.Remote, "lblStateArr");
                p.Until(() => state[1].Text == "Straight ❤10");
                Assert.Equal("Straight ♤10", state[0].Text);
                lock (saved)
                {
                    // The winner block is found by its first line and must go on with the best
                    // five cards, the rank and alice's main-pot share; the other shares may stand
                    // anywhere in the log.
                    int i = saved.IndexOf("Winner is alice");
                    Assert.True(i >= 0, string.Join("|", saved));
                    Assert.Equal(new[] { "Winner is alice", "♤10 ❤9 ♧8 ◆7 ♤6", "Straight ♤10", "alice (+ C 0.5)" }, saved.Skip(i).Take(4));
                    Assert.Contains("bob (+ C 0.5)", saved);
                    Assert.Contains("alice (+ C 0.4)", saved);
                }
            }
            finally
            {
                Close(4);
            }
        }

        [Theory]
        [InlineData(9, 4)]
        [InlineData(9, 8)]
        [InlineData(6, 5)]
        [InlineData(4, 1)]
        public void TheUsersSeatIsDrawnAtTheBottomAndTheOthersFollowRoundTheTable(int seats, int mySeat)
        {
            // bob takes the seat after alice's, wrapping round, so hers stays free; for example, 9
            // seats with alice at 8 puts bob at 0.
            int other = (mySeat + 1) % seats;
            Manager m = Open(5, seats, "0.01/0.02", User("bob", other));
            try
            {
                // Without a seat of the user's, seat n is drawn at place n.
                var place = Enumerable.Range(0, seats).Select(s => Seat(m, s).Location).ToArray();
                // Before alice sits, no seat is shifted.
                Assert.All(Enumerable.Range(0, seats), s => Assert.Equal(s, Seat(m, s).ModifiedSeat));

                p.Server.Send("5#>sitUser$" + mySeat + "$alice$2$2$alice$noPhoto_-.jpg");
                p.Until(() => Seat(m, mySeat).ModifiedSeat == 0);
                for (int s = 0; s < seats; s++)
                {
                    // alice's seat moves to place 0 and the others rotate with it: with 9 seats
                    // and alice at 4, seat 2 goes to (2 - 4 + 9) % 9 = 7, and adding seats keeps
                    // the value from going negative.
                    Assert.Equal((s - mySeat + seats) % seats, Seat(m, s).ModifiedSeat);
                    Assert.Equal(place[(s - mySeat + seats) % seats], Seat(m, s).Location);
                }
            }
            finally
            {
                Close(5);
            }
        }

        [Theory]
        // Below factor 1 (0.2) bet, below factor 2 (0.5) call, else fold, or check when free.
        [InlineData(0.1, 0, "Average", "No split", "Call", "Raise$0.04")]
        [InlineData(0.2, 0, "Average", "No split", "Call", "Call$")]
        [InlineData(0.5, 0, "Average", "No split", "Call", "fold$")]
        [InlineData(0.5, 0, "Average", "No split", "Check", "Check$")]
        // On the flop the draws (full house 10 % x 1, straight 30 % x 2) lower the chance by their
        // minimum, average or maximum.
        [InlineData(0.6, 3, "Min", "No split", "Call", "fold$")]
        [InlineData(0.6, 3, "Average", "No split", "Call", "Call$")]
        [InlineData(0.6, 3, "Max", "No split", "Call", "Raise$0.04")]
        // The turn takes the second factors (x 4, x 0.5); the river counts no draws.
        [InlineData(0.6, 4, "Max", "No split", "Call", "Call$")]
        [InlineData(0.6, 5, "Max", "No split", "Call", "fold$")]
        // Split: the bet grows from the minimum 0.04 to the stack 2 as the chance falls to 0.
        [InlineData(0.1, 0, "Average", "Split", "Call", "Raise$1.02")]
        [InlineData(0.3, 3, "Max", "Split", "Call", "Raise$2")]
        public void AutoBetsCallsOrFoldsByTheChanceThatAnotherHandIsAhead(double higherProb, int board,
            string method, string split, string callCheck, string sent)
        {
            Manager m = Open(6, 9, "0.01/0.02", User("alice", 0), User("bob", 1));
            try
            {
                p.Server.Clear();
                p.OnGame(() =>
                {
                    // The table is set up directly on the game thread rather than through server
                    // messages.
                    m.IsAuto = true;
                    m.ResetTable(true, false);
                    // Board card i gets Kind i % 4 and Num 2 * i, so no flush forms and the count
                    // alone sets the street: 0 before the flop, 3 the flop, 4 the turn, 5 the
                    // river.
                    for (int i = 0; i < board; i++)
                        m.SetCenter(i % 4, 2 * i, false);
                    AutoControlWindow ac = m.AcWin;
                    // Only slots 20 and 21 carry a chance (10 and 30); slots 22 to 24 are zeroed
                    // so that no other outcome counts.
                    ac.SetCenterProbability(20, 10);
                    ac.SetCenterProbability(21, 30);
                    for (int r = 22; r < 25; r++)
                        ac.SetCenterProbability(r, 0);
                    ac.HigherProb = (decimal)higherProb;
                    ProgramFixture.Get<ComboBox>(ac, "cbSelectCalcMethod").SelectedKeyValue = new KeyValuePair<string, string>(method, method);
                    ProgramFixture.Get<ComboBox>(ac, "cbSelectSplit").SelectedKeyValue = new KeyValuePair<string, string>(split, split);
                    // On the flop with Max, the draws weigh 0.1 x 1 and 0.3 x 2 = 0.6, so 0.6 -
                    // 0.6 = 0 is below 0.2 and it raises; with Min, 0.6 - 0.1 = 0.5 is not below
                    // 0.5, so it folds.
                    m.SetAutoFactors(0.2m, 0.5m, new[] { new[] { 1m, 4m }, new[] { 2m, 0.5m }, new[] { 0m, 0m }, new[] { 0m, 0m }, new[] { 0m, 0m } });
                    m.CallCheck = callCheck;
                    m.Raise = "Raise";
                    // With a stack of 2 and a minimum of 0.04, Split scales the bet: at chance
                    // 0.1, halfway from 0.2 down to 0, it is 0.04 + (2 - 0.04) x 0.5 = 1.02, and
                    // 0.3 - 0.6 on the flop with Max bets the whole 2.
                    m.CBox.IniBet(2);
                    m.CBox.SetMinValue(0.04m);
                    m.CBox.RaiseAmt = 0.04m;
                    // AutoByProbability is reached by name, and its decision is read as the next
                    // room message.
                    Call(m, "AutoByProbability");
                });
                ExpectSent(6, sent);
            }
            finally
            {
                Close(6);
            }
        }

        [Theory]
        [InlineData("7s 2d", "fold$")]
        [InlineData("As Ah", "Raise$")]
        public void AutoPlaysTheTurnFromThePredictionOfTheHand(string hand, string sent)
        {
            Manager m = Open(6, 9, "0.01/0.02", User("alice", 0), User("bob", 1));
            try
            {
                // The auto button turns auto play on and switches the auto window on.
                p.OnGame(() => ProgramFixture.Click(ProgramFixture.Get<Control>(m, "cBtnAuto")));
                Assert.True(m.IsAuto && m.AcWin.IsOn);

                // The hand's cards go as Kind/Num pairs, joined by "#" in recv and by "&" in
                // myRank.
                string cards = string.Join("#", HandRankRuleTests.Cards(hand).Select(c => c.Kind + "/" + c.Num));
                p.Server.Clear();
                p.Server.Send("6#>startLogCode$G6$0$0/1");
                p.Server.Send("6#>recv$" + cards + "$0$False");
                p.Server.Send("6#>myRank$0$alice$0$" + cards.Replace('#', '&') + "$$");
                p.Server.Send("6#>turn$0/0.02/0.02/False/0/2/0/False/0.02$0/15/15");
                // Seven-two offsuit folds and two aces raise; only the start of the action is
                // checked, not the amount.
                Assert.StartsWith("6#>" + sent, p.Server.Expect("6#>"));
            }
            finally
            {
                Close(6);
            }
        }

        /// <summary>
        /// Factors are typed as percents; the data saves 10/40 and 40/40 but not 60/40, 101 or -5,
        /// and it accepts a rank factor of 7 but not 10001 or x.
        /// </summary>
        [Theory]
        [InlineData("10", "40", "7", true)]
        [InlineData("40", "40", "7", true)]
        [InlineData("60", "40", "7", false)]
        [InlineData("10", "101", "7", false)]
        [InlineData("-5", "40", "7", false)]
        [InlineData("10", "40", "10001", false)]
        [InlineData("10", "40", "x", false)]
        public void AutoSettingsSaveOnlyValidFactorsAndCancelShowsTheSavedOnes(string f1, string f2, string rankFactor, bool isSaved)
        {
            Manager m = Open(6, 9, "0.01/0.02", User("alice", 0), User("bob", 1));
            try
            {
                AutoControlWindow ac = m.AcWin;
                Control t1 = ProgramFixture.Get<Control>(ac, "txtAutoFactor1_1"), t2 = ProgramFixture.Get<Control>(ac, "txtAutoFactor2_1");
                Control tr = ac.Controls.First(c => c.Name == "txtFactor21_1");
                p.OnGame(() =>
                {
                    ProgramFixture.Click(ProgramFixture.Get<Control>(m, "btnAutoSetting"));
                    t1.Text = f1;
                    t2.Text = f2;
                    tr.Text = rankFactor;
                    ProgramFixture.Click(ProgramFixture.Get<Control>(ac, "btnSave"));
                });
                Assert.True(ac.IsEnabled);
                // Saved factors are stored divided by 100, so 10 becomes 0.1; otherwise the
                // defaults 0.2, 0.5 and 5 stay.
                Assert.Equal(isSaved ? decimal.Parse(f1) / 100 : 0.2m, m.AutoFactor1);
                Assert.Equal(isSaved ? decimal.Parse(f2) / 100 : 0.5m, m.AutoFactor2);
                Assert.Equal(isSaved ? 7m : 5m, ProgramFixture.Get<decimal[][]>(m, "myRankFactorArr")[1][0]);
                if (!isSaved && rankFactor != "x")
                    Assert.Equal(Color.Orange, (rankFactor == "7" ? t1 : tr).BackColor);

                p.OnGame(() =>
                {
                    t1.Text = t2.Text = tr.Text = "99";
                    // Cancel discards the typed 99s and shows the stored values again, as
                    // percents.
                    ProgramFixture.Click(ProgramFixture.Get<Control>(ac, "btnCancel"));
                });
                Assert.Equal(isSaved ? f1 : "20", t1.Text);
                Assert.Equal(isSaved ? f2 : "50", t2.Text);
                Assert.Equal(isSaved ? "7" : "5", tr.Text);
            }
            finally
            {
                Close(6);
            }
        }

        [Fact]
        public void AFlushDrawCountsNoOutcomesWhenTheUsersHandIsAFlushAlready()
        {
            Manager m = Open(6, 9, "0.01/0.02", User("bob", 1));
            try
            {
                // The flush is bettered only by the straight flushes (4h with any card, 8h 9h), which
                // slot 23 shows; slot 22 keeps no other outcome.
                List<Card> center = HandRankRuleTests.Cards("5h 6h 7h"), mine = HandRankRuleTests.Cards("2h 3h"), deck = new List<Card>();
                p.OnGame(() =>
                {
                    // deck starts empty and goes to SetDeckList with the board and hand before the
                    // probability call uses it.
                    Call(m, "SetDeckList", deck, center, mine);
                    Call(m, "PrevFlushProbability", deck, center, mine, 7);
                });
                Assert.Equal(0m, ProgramFixture.Get<Dictionary<int, decimal>>(m.AcWin, "dicRankingProb")[22]);
            }
            finally
            {
                Close(6);
            }
        }

        [Fact]
        public void R3_OverTheTableTheAutoWindowsSaveAndThenTheBarsStartTakeTheirTaps()
        {
            Manager m = Open(6, 9, "0.01/0.02", User("alice", 0), User("bob", 1));
            try
            {
                AutoControlWindow ac = m.AcWin;
                Control save = ProgramFixture.Get<Control>(ac, "btnSave"), start = ProgramFixture.Get<Control>(Bar.Tb(p), "iBtnStart");
                p.OnGame(() =>
                {
                    ProgramFixture.Click(ProgramFixture.Get<Control>(m, "btnAutoSetting"));
                    ProgramFixture.Get<Control>(ac, "txtAutoFactor1_1").Text = "30";
                });
                // Save lies at the foot of the screen, where the bar is over the table.
                Vector2 at = default;
                // The button's centre is read on the game thread and then sent as a real tap, so
                // the program's own hit testing decides which control takes it.
                p.OnGame(() => at = save.Rect.Center.ToVector2());
                p.Tap(at);
                // A tap on Save stores 30 as 0.3.
                p.Until(() => m.AutoFactor1 == 0.3m);

                // With its "Saved" notice gone, the window closes and the bar is over the table.
                p.Until(() => !ac.SortedWindowList.Any(w => w is MessageWindow));
                p.OnGame(() => ProgramFixture.Click(ProgramFixture.Get<Control>(m, "btnAutoSetting")));
                // With the window closed, the tap lands on the bar's Start button and opens the
                // menu.
                p.Tap(start.Rect.Center.ToVector2());
                p.Until(() => Bar.Menu(p).IsEnabled);
                Bar.OpenStart(p);
            }
            finally
            {
                Close(6);
            }
        }

        [Fact]
        public void R4_AHandDraggedOntoAnotherSlotTakesItsPlaceOnSave()
        {
            Manager m = Open(6, 9, "0.01/0.02", User("alice", 0), User("bob", 1));
            try
            {
                AutoControlWindow ac = m.AcWin;
                HandRankWindow hr = ProgramFixture.Get<HandRankWindow>(ac, "hrWin");
                p.OnGame(() =>
                {
                    ProgramFixture.Click(ProgramFixture.Get<Control>(m, "btnAutoSetting"));
                    ProgramFixture.Click(ProgramFixture.Get<Control>(ac, "btnModifyHandRanking"));
                });
                List<DragPanel> panels = ProgramFixture.Get<List<DragPanel>>(hr, "dragPnlList");
                DragPanel first = panels.Find(d => d.Order == 0), third = panels.Find(d => d.Order == 2);
                Vector2 from = default, to = default;
                // Centres are read on the game thread; dragging the first panel onto the third
                // moves it to order 2.
                p.OnGame(() => (from, to) = (first.Rect.Center.ToVector2(), third.Rect.Center.ToVector2()));
                p.Drag(from, to);
                p.Until(() => first.Order == 2);
                p.OnGame(() => ProgramFixture.Click(ProgramFixture.Get<Control>(hr, "btnSave")));
                // On save, the dragged hand sits at index 2 and the third panel's hand moves up to
                // index 1.
                Assert.Equal(new[] { first.Hand, third.Hand }, new[] { hr.HandList[2], hr.HandList[1] });
            }
            finally
            {
                Close(6);
            }
        }
    }

    /// <summary>
    /// The hand evaluator and the tie break the auto prediction uses. They need no window, so
    /// they run on a table object that is never drawn.
    /// </summary>
    public class HandRankRuleTests
    {
        /// <summary>
        /// GetUninitializedObject creates the Manager without running its constructor, so its
        /// fields hold defaults and nothing is drawn or loaded.
        /// </summary>
        static readonly object table = RuntimeHelpers.GetUninitializedObject(typeof(Manager));

        /// <summary>"As Td 2c": rank 2..A, suit c d h s (Kind 0..3).</summary>
        internal static List<Card> Cards(string text)
        {
            // For example, "Ks" gives Kind 3 and Num 11; a ten is written T.
            return text.Split(' ').Select(t => new Card("cdhs".IndexOf(t[1]), "23456789TJQKA".IndexOf(t[0]))).ToList();
        }

        /// <summary>
        /// Only non-public instance methods are searched, and they run on the shared uninitialized
        /// table.
        /// </summary>
        static object Call(string name, params object[] args)
        {
            return typeof(Manager).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
                .First(mi => mi.Name == name && mi.GetParameters().Length == args.Length).Invoke(table, args);
        }

        /// <summary>
        /// Rank numbers as SetRank returns them: 0 high card, 1 pair, 2 two pairs, 3 three of a
        /// kind, 4 straight, 7 flush, 8 full house, 9 four of a kind, 10 straight flush, 11 royal
        /// flush; A-2-3-4-5 counts as a straight and as a straight flush.
        /// </summary>
        [Theory]
        [InlineData("As Kd 9h 7c 5s 3d 2h", 0)]
        [InlineData("Ks Qd 9h 7c 5s", 0)]
        [InlineData("As Ad 9h 7c 5s 3d 2h", 1)]
        [InlineData("As Ad 9h 9c 5s 3d 3h", 2)]
        [InlineData("As Ad Ah 7c 5s 3d 2h", 3)]
        [InlineData("As 2d 3h 4c 5s 9d Kh", 4)]
        [InlineData("5s 6d 7h 8c 9s 5d 6h", 4)]
        [InlineData("Ts Jd Qh Kc As Ad Ah", 4)]
        [InlineData("2s 4s 6s 8s Ts Td Th", 7)]
        [InlineData("5s 6s 7h 8s 9s 2s Kd", 7)]
        [InlineData("As Ad Ah Kc Ks 3d 2h", 8)]
        [InlineData("As Ad Ah Kc Ks Kd 2h", 8)]
        [InlineData("As Ad Ah Ac Ks Kd Kh", 9)]
        [InlineData("5h 6h 7h 8h 9h Ad As", 10)]
        [InlineData("5h 6h 7h 8h 9h Kh Ad", 10)]
        [InlineData("Ah 2h 3h 4h 5h 9d Kc", 10)]
        [InlineData("Th Jh Qh Kh Ah 2d 2s", 11)]
        public void EvaluatorRanksHighCardToRoyalFlush(string cards, int rank)
        {
            Assert.Equal(rank, (int)Call("SetRank", Cards(cards)));
        }

        [Theory]
        // Straight 9 high: 16 J-high and 12 T-high straights beat it, 9 tie.
        [InlineData("9s 8h 7c 2d 2s", "6c 5d", 28, 37)]
        // Flush A Q 9 6 4: of the 28 other flushes the 7 with the king beat it.
        [InlineData("Ah 9h 6h 3c 2d", "Qh 4h", 7, 28)]
        // Eights with K J T: of 513 other one-pair hands the 120 with an ace and 104 with a queen
        // (no ace) beat it; J T ties.
        [InlineData("8s 8h Kc 5d 2s", "Jc Td", 224, 513)]
        public void PredictionCountsTheHandsOfTheSameRankThatBeatTheUsers(string board, string hand, int beat, int of)
        {
            List<Card> center = Cards(board), mine = Cards(hand), deck = new List<Card>();
            Call("SetDeckList", deck, center, mine);
            // The rank of board plus hand decides which rank's hands are counted against the
            // user's.
            int rank = (int)Call("SetRank", center.Concat(mine).ToList());
            // The ratio is compared as a decimal, so 224 / 513 must match to full decimal
            // precision.
            Assert.Equal((decimal)beat / of, (decimal)Call("GetMyRankOfRankRatio", rank, deck, center, mine));
        }

        [Fact]
        public void BoardCardsOfOneNumberAreGroupedWhereverTheyLie()
        {
            // The two kings and the two nines are grouped although they do not lie side by side;
            // any group not of two maps to -1 and fails the check.
            var groups = (List<List<Card>>)Call("GetCenterCardPairList", Cards("Ks 9h Kd 9c 2s"));
            Assert.Equal(new[] { 11, 7 }, groups.Select(g => g.Count == 2 ? g[0].Num : -1));
        }

        [Fact]
        public void TheNumberComparerHashesCardsOfOneNumberAlike()
        {
            var byNum = new CardNumComaprer();
            // Distinct goes by the comparer's hash and equality, so 9s and 9h collapse to one card
            // only when both rest on the number alone.
            Assert.Single(Cards("9s 9h").Distinct(byNum));
        }
    }
}
