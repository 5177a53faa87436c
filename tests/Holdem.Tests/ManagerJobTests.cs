/*
 * Drives room 6 and the jobs the server starts around it. Open replays the server's answers to an
 * enterRoom$ so that a table Manager appears. AtTable runs a job on that table and always leaves
 * through the close button and okSelectRoom$. Send and Expect add or require the 6#> room prefix.
 * Player menus are opened by calling the panel's right-click handler on the game thread, and tests
 * that touch UserInfo or manager status send profile$ or managerCancel$ at the end to restore the
 * shared program.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Holdem.Controls;
using Holdem.Tests.Harness;
using Holdem.UI;
using Xunit;
using static Holdem.Tests.Harness.ProgramFixture;

namespace Holdem.Tests
{
    /// <summary>
    /// A rented room's manager and what else the server starts (L11, T8, T15, T16, W5, W6, X8,
    /// X1, R6) through the server's messages and the program's own controls. Room 6, rented by
    /// alice; bob sits in seat 1.
    /// </summary>
    [Collection("Program")]
    public class ManagerJobTests
    {
        /// <summary>
        /// A usrInfo$ player entry for bob; Open sends it so the table has a player in seat 1 for
        /// the menu tests.
        /// </summary>
        const string Bob = "bob/1//0/2/0/bob/noPhoto_-.jpg/False/2";
        readonly ProgramFixture p;

        public ManagerJobTests(ProgramFixture p)
        {
            this.p = p;
            // Each test starts with an empty queue so Expect cannot match a message left by an
            // earlier test.
            p.Server.Clear();
        }

        /// <summary>
        /// Null while room 6 has no table open, which AtTable and R6 wait for.
        /// </summary>
        Manager Table => Get<List<Manager>>(p.Game, "managerList").Find(m => m.RoomNum == 6);
        void Send(params string[] msgs) { foreach (string msg in msgs) p.Server.Send("6#>" + msg); }
        string Expect(string prefix) => p.Server.Expect("6#>" + prefix);
        void Tap(object owner, string control) => p.OnGame(() => Click(Get<object>(owner, control)));
        static bool Notice(Control owner, string msg) => owner.Controls.OfType<MessageWindow>().Any(w => w.Msg == msg);

        /// <summary>Opens room 6, alice's rented room or not, as the server's replies to enterRoom$ do.</summary>
        Manager Open(bool rented, string ratio = "0")
        {
            // The okEnterRoom$ carries the fee ratio, the rented flag and alice as owner; usrInfo$
            // then seats bob.
            Send("cntSeat$9$6", "okEnterRoom$0.01/0.02$" + ratio + "$False$" + rented + "$0$Room six$alice", "usrInfo$" + Bob + "$$False$False");
            // IsGotUserInfo shows that the usrInfo$ has been handled, so the seats are filled
            // before the job runs.
            p.Until(() => Table != null && Table.IsGotUserInfo);
            return Table;
        }

        /// <summary>Runs the job at room 6 and leaves the room with its X.</summary>
        void AtTable(bool rented, Action<Manager> job, string ratio = "0")
        {
            Manager m = Open(rented, ratio);
            try
            {
                job(m);
            }
            finally
            {
                // Runs even when the job fails, so room 6 is always closed before the next test;
                // Expect consumes the selectRoom$ that the close sends.
                Tap(m, "iBtnClose");
                Expect("selectRoom$");
                Send("okSelectRoom$1000$50$0$0$False$False");
                p.Until(() => Table == null);
            }
        }

        /// <summary>The player menu a double tap (or right click) opens on a seat.</summary>
        List<ContextMenuElement> Menu(Manager m, int seat)
        {
            Player player = Get<List<Player>>(m, "playerList")[seat];
            // The handler is non-public on GamePanel, so it is invoked by reflection on the Player
            // at that seat, on the game thread.
            p.OnGame(() => typeof(GamePanel).GetMethod("OnMouseRightClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(player, new object[] { new MouseEventArgs() }));
            // The menu that opened is read from the table's pcm control.
            return Get<Control>(m, "pcm").Controls.OfType<ContextMenuElement>().ToList();
        }

        [Fact]
        public void L11_ManagerStatusAndTheRoomsProfitFollowTheServer()
        {
            try
            {
                // The False and 0.3 become SatisfiedManager and SatisfiedPercent, and the
                // '+'-joined time becomes ManagerEndDate.
                p.Server.Send("managerOk$0$False$0.3$2030+1+2+3+4$0.02");
                p.Until(() => UserInfo.IsManager && UserInfo.SatisfiedPercent == 0.3m);
                Assert.False(UserInfo.SatisfiedManager);
                // The server's time is read as UTC and shifted by the local offset; the check
                // allows one second either way.
                Assert.Equal(new DateTime(2030, 1, 2, 3, 4, 0) + (DateTime.Now - DateTime.UtcNow), UserInfo.ManagerEndDate, TimeSpan.FromSeconds(1));
                AtTable(true, m =>
                {
                    // A rented room enables the manager-profit label.
                    Assert.True(Get<Control>(m, "lBtnManagerProfit").IsEnabled);
                    // manageResult$ sets the credit to 1000.5, the shown profit to 0.25 and the
                    // satisfied flag to True.
                    Send("manageResult$1000.5$0.25$True$1$2030+2+1+0+0");
                    p.Until(() => UserInfo.SatisfiedManager);
                    Assert.Equal(1000.5m, UserInfo.Credit);
                    Assert.Equal("Manager profit : 0.25", Get<LabelButton>(m, "lBtnManagerProfit").Text);
                });
            }
            finally
            {
                // Resets manager status and credit in the shared UserInfo.
                p.Server.Send("managerCancel$");
                p.Server.Send("profile$alice/1000/50/f_1_/noPhoto_-.jpg");
                p.Until(() => !UserInfo.IsManager && UserInfo.Credit == 1000);
            }
        }

        [Fact]
        public void T15_OnlyARentedRoomsMenuOffersBonusAndBanAndBanAsksTheServer()
        {
            // A room that is not rented offers three menu entries for a seat.
            AtTable(false, m => Assert.Equal(3, Menu(m, 1).Count));
            AtTable(true, m =>
            {
                List<ContextMenuElement> menu = Menu(m, 1);
                // A rented room adds two entries after those three: Bonus at index 3 and Ban at
                // index 4.
                Assert.Equal(new[] { "Bonus to bob", "Ban bob" }, menu.Skip(3).Select(e => e.Text));
                p.OnGame(() => Click(menu[4]));
                Assert.Equal("6#>banUser$bob", Expect("banUser$"));
                // With False in okBanUser$, the notice says the ban takes effect after the current
                // game.
                Send("okBanUser$bob$False");
                p.Until(() => Notice(m, "bob will be banned after this game."));

                Window send = Get<Window>(p.Game, "sbWin");
                menu = Menu(m, 1);
                // The Bonus entry opens the sbWin send-bonus window with the seat's id already
                // filled in.
                p.OnGame(() => Click(menu[3]));
                Assert.True(send.IsEnabled);
                Assert.Equal("bob", Get<TextBox>(send, "txtToId").Text);
                // Closes the window before the table is left.
                Tap(send, "btnCancel");
            });
        }

        [Fact]
        public void T16_ModifySendsTheTitleWithoutSeparatorsAndTheRoomListShowsIt()
        {
            AtTable(true, m =>
            {
                // The '/' and '$' in the title are removed before setRoomTitle$ is sent.
                p.OnGame(() => Get<TextBox>(m, "txtTitle").Text = "A/b$c");
                Tap(m, "btnTitle");
                Assert.Equal("6#>setRoomTitle$Abc", Expect("setRoomTitle$"));
                Send("okSetRoomTitle$");
                p.Until(() => Notice(m, "Title has been modified."));
                // A lobby room list that names alice as owner also updates the open table's title
                // label.
                p.Server.Send("roomList$6#0.01/0.02#1/9#0#False#0.05#alice#Abc@");
                p.Until(() => Get<Label>(m, "lblTitle").Text == "[alice] Abc");
            });
        }

        [Fact]
        public void W5_SendBonusSendsTheAmountAndTheReplySetsTheCredit()
        {
            Window send = Get<Window>(p.Game, "sbWin");
            AtTable(true, m =>
            {
                Tap(m, "btnSendBonus");
                Assert.True(send.IsEnabled);
                p.OnGame(() =>
                {
                    Get<TextBox>(send, "txtToId").Text = "bob";
                    Get<TextBox>(send, "txtBonus").Text = "2.5";
                    Get<TextBox>(send, "txtContent").Text = "thanks #_for#> playing";
                    // sendBonus uses '#_' between fields rather than '$', with the sender alice
                    // first.
                    Click(Get<object>(send, "btnSend"));
                });
                // '#_' and '#>' are removed from the message so they cannot split its fields.
                Assert.Equal("sendBonus#_alice#_bob#_2.5#_thanks for playing", p.Server.Expect("sendBonus#_"));
                // The window stays loading until okSendBonus$ arrives, and the amount in that
                // reply becomes the credit.
                Assert.True(send.IsLoading);
                p.Server.Send("okSendBonus$997.5");
                p.Until(() => !send.IsLoading && Notice(send, "Success"));
                Assert.Equal(997.5m, UserInfo.Credit);
                Tap(send, "btnCancel");
            });
            // Restores the credit of 1000 that the reply changed.
            p.Server.Send("profile$alice/1000/50/f_1_/noPhoto_-.jpg");
            p.Until(() => UserInfo.Credit == 1000);
        }

        [Fact]
        public void W5_SendBonusStripsNestedMarkersFromRecipientAndMessageAndSendsAPoint()
        {
            Window send = Get<Window>(p.Game, "sbWin");
            AtTable(true, m =>
            {
                Tap(m, "btnSendBonus");
                // Runs under a German culture, where the comma is the decimal mark, so 2,5 is read
                // as 2.5 and sent with a point.
                p.OnGame("de-DE", () =>
                {
                    Get<TextBox>(send, "txtToId").Text = "bo#_b";
                    Get<TextBox>(send, "txtBonus").Text = "2,5";
                    Get<TextBox>(send, "txtContent").Text = "thanks ##__for##>> playing";
                    Click(Get<object>(send, "btnSend"));
                });
                // Stripping repeats until no marker is left: removing the inner #_ from ##__
                // leaves #_, which goes too, so bo#_b becomes bob and the content matches the
                // plain case.
                Assert.Equal("sendBonus#_alice#_bob#_2.5#_thanks for playing", p.Server.Expect("sendBonus#_"));
                p.Server.Send("okSendBonus$1000");
                p.Until(() => !send.IsLoading);
                Tap(send, "btnCancel");
            });
        }

        [Fact]
        public void W6_AReceivedBonusOpensItsWindowAndSetsTheBonus()
        {
            Control root = Get<Control>(p.Game, "masterWin");
            // offerBonus#_ carries the new bonus total 53, the amount 3, the sender and the
            // message; UserInfo.Bonus is set to the total, not increased by the amount.
            p.Server.Send("offerBonus#_53#_3#_bob#_for you");
            p.Until(() => root.Controls.OfType<GetBonusContentWindow>().Any());
            GetBonusContentWindow win = root.Controls.OfType<GetBonusContentWindow>().Single();
            Assert.Equal(53m, UserInfo.Bonus);
            Assert.Equal(new[] { "From : bob", "Bonus : +3" }, new[] { Get<Label>(win, "lblFromTo").Text, Get<Label>(win, "lblBonusAmt").Text });
            Assert.Contains("for you", Get<TextBox>(win, "txtContent").Text);
            Tap(win, "btnClose");
            p.Until(() => !root.Controls.OfType<GetBonusContentWindow>().Any());
            // Restores the bonus of 50 that the offer replaced.
            p.Server.Send("profile$alice/1000/50/f_1_/noPhoto_-.jpg");
            p.Until(() => UserInfo.Bonus == 50);
        }

        [Fact]
        public void T8_TheRoomsRatioGoesBackOnOkAndAnAutomaticChargeTopsTheStackUp()
        {
            AtTable(false, m =>
            {
                Window option = Get<Window>(m, "roWin");
                // The options window opens from the table, and its OK sends the room's ratio of 50
                // back as setAutoCharge$.
                Tap(m, "btnRoomOption");
                Assert.True(option.IsEnabled);
                Tap(option, "btnOk");
                Assert.Equal("6#>setAutoCharge$50", Expect("setAutoCharge$"));

                // alice sits in seat 0, and okParticipate$ marks her as participating.
                Send("sitUser$0$alice$2$0$alice$noPhoto_-.jpg", "okParticipate$998$50$2");
                p.Until(() => m.IsParticipated);
                // autoBuyinCharge$ entries are '@'-separated per seat: seat 0's entry sets alice's
                // credit to 997.5 and her buy-in to 2, and seat 1's sets bob's buy-in to 2.5.
                Send("disp$0/fold/-1/0.03/1.5/0/2", "autoBuyinCharge$0/997.5/50/2/2@1/0/0/2/2.5");
                p.Until(() => Get<List<Player>>(m, "playerList")[1].Buyin == 2.5m);
                Assert.Equal(2m, Get<List<Player>>(m, "playerList")[0].Buyin);
                Assert.Equal(997.5m, UserInfo.Credit);
            }, ratio: "50");
        }

        [Fact]
        public void T8_AMuteCancelledInTheRoomsOptionsIsNotCommittedByALaterOk()
        {
            AtTable(false, m =>
            {
                RoomOptionWindow option = Get<RoomOptionWindow>(m, "roWin");
                Tap(m, "btnRoomOption");
                // Mute is ticked and then cancelled; reopening and confirming must leave it off.
                Tap(option, "chkMute");
                Tap(option, "btnCancel");
                Tap(m, "btnRoomOption");
                Tap(option, "btnOk");
                // Consumes the setAutoCharge$ so the queue holds nothing from this test.
                Expect("setAutoCharge$");
                Assert.False(option.IsMute);
            });
        }

        [Fact]
        public void X8_ANoticeFromTheServerShowsItsText()
        {
            Control root = Get<Control>(p.Game, "masterWin");
            // Only the text is checked, as it appears in the root window; the trailing 3000 is not
            // checked.
            p.Server.Send("notice$Server restarts at noon$3000");
            p.Until(() => Notice(root, "Server restarts at noon"));
        }

        [Fact]
        public void X1_TheServersRequestExitQuitsTheGame()
        {
            // The tests share one running program: the request is handled while the game's loop
            // waits in OnGame, with the timer and the tables out of the teardown's reach, and the
            // exit is undone before the loop goes on.
            var game = new Dictionary<string, object> { ["timer1"] = null, ["managerList"] = new List<Manager>() };
            // Stores null and an empty list in the game and keeps the old values in the dictionary
            // for the restore below.
            foreach (string name in game.Keys.ToList())
                game[name] = Swap(name, game[name]);
            p.OnGame(() =>
            {
                // Sent while the game's loop is held inside OnGame, so the request is handled away
                // from the update loop.
                p.Server.Send("requestExit$");
                Assert.Equal("exit$", p.Server.Expect("exit$"));
                // Taking and releasing listenLock waits for any holder of it to finish, so the
                // flags below are read after that.
                lock (Get<object>(p.Game, "listenLock")) { }
                // The exit must have set _shouldExit; it and the other flags are cleared so the
                // shared game keeps running.
                Assert.True(Swap("_shouldExit", false) is true);
                Swap("isExiting", false);
                Swap("_suppressDraw", false);
                // Puts the saved timer and table list back.
                foreach (var kv in game)
                    Swap(kv.Key, kv.Value);
            });
        }

        /// <summary>Sets a field of the game (or of MonoGame's Game) and returns its old value.</summary>
        object Swap(string name, object value)
        {
            // Get and Set reach the field by name on the game object.
            object old = Get<object>(p.Game, name);
            Set(p.Game, name, value);
            return old;
        }

        [Fact]
        public void R6_TheServerSendsTheUserIntoARoomAndBackToTheLobby()
        {
            p.Server.Send("roomList$6#0.01/0.02#1/9#0#False#0##Room six@");
            // The server's requestEnterRoom$ makes the client send enterRoom$ for that room
            // without a tap.
            p.Server.Send("requestEnterRoom$6");
            Assert.Equal("enterRoom$6", p.Server.Expect("enterRoom$"));
            Open(false);
            // requestOutRoom$ makes the open table send its selectRoom$, just as the close button
            // does.
            p.Server.Send("requestOutRoom$");
            Assert.Equal("6#>selectRoom$", Expect("selectRoom$"));
            Send("okSelectRoom$1000$50$0$0$False$False");
            p.Until(() => Table == null);
            // Removes the room listed at the start of the test.
            p.Server.Send("roomRemove$6");
        }
    }
}
