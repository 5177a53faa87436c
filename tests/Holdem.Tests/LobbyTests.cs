/*
 * Drives the lobby end to end through the shared program. Each test sends server messages through
 * ScriptedServer, waits with Until for the game to show them, and taps controls inside OnGame
 * before checking with Expect what the client sent back. The program and its static UserInfo
 * outlive each test, so every test removes the rooms it listed and restores any profile, capital
 * or manager state it changed, often in a finally block. Controls are reached by member name
 * through ProgramFixture's Get.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Holdem.Controls;
using Holdem.Tests.Harness;
using Holdem.UI;
using Microsoft.Xna.Framework;
using Xunit;
using static Holdem.Tests.Harness.ProgramFixture;

namespace Holdem.Tests
{
    /// <summary>
    /// The lobby (jobs L2-L10, W7): server messages through Game1's handlers into the lobby, and
    /// the lobby's own controls to the messages the client sends. Rooms 7-9 are this file's own.
    /// </summary>
    [Collection("Program")]
    public class LobbyTests
    {
        /// <summary>
        /// One listed room in the lobby format: number, blinds, players/limit, queue, auto flag,
        /// fee, owner and title, joined by '#', with each room ended by '@'.
        /// </summary>
        const string Room1 = "1#0.01/0.02#1/9#0#False#0##Good Game@";
        readonly ProgramFixture p;

        public LobbyTests(ProgramFixture p)
        {
            this.p = p;
        }

        RoomSelectWindow Lobby => Get<RoomSelectWindow>(p.Game, "rsWin");
        /// <summary>
        /// Room n sits in slot n - 1 of the lobby's row list, so a room number picks its row
        /// directly.
        /// </summary>
        RoomPnl Row(int n) => Get<List<RoomPnl>>(Lobby, "roomPnlList")[n - 1];
        static string Lbl(object owner, string name) => Get<Label>(owner, name).Text;
        static MainButton Btn(object owner, string name) => Get<MainButton>(owner, name);
        string Enter(int n) => Btn(Row(n), "btnEnter").Text;

        /// <summary>
        /// True when a MessageWindow with exactly that text is among owner's child controls; the
        /// overload below looks in the program's root window.
        /// </summary>
        bool Notice(Control owner, string msg) => owner.Controls.OfType<MessageWindow>().Any(w => w.Msg == msg);
        bool Notice(string msg) => Notice(Get<Control>(p.Game, "masterWin"), msg);

        /// <summary>
        /// Passes only if no message with the prefix arrives within 500 ms; any message without it
        /// is consumed along the way.
        /// </summary>
        void SendsNothing(string prefix) => Assert.Throws<TimeoutException>(() => p.Server.Expect(prefix, 500));

        /// <summary>Opens the table of room n as the server's replies to enterRoom$ do.</summary>
        void OpenTable(int n)
        {
            // Lists the room first so its row exists, then sends the seat count and okEnterRoom$
            // addressed to that room with the n#> prefix.
            p.Server.Send("roomList$" + n + "#0.01/0.02#1/9#0#False#0##T" + n + "@");
            p.Server.Send(n + "#>cntSeat$9$" + n);
            p.Server.Send(n + "#>okEnterRoom$0.01/0.02$0$False$False$0$T" + n + "$");
            // Waits for the row's button to read Playing and for the lobby to stop loading, the
            // state a tapped Play leaves after the server's reply.
            p.Until(() => Enter(n) == "Playing" && !Lobby.IsLoading);
        }

        [Fact]
        public void RoomListFillsRowsAndRemovedRoomsGoBackToCreate()
        {
            // Room 8 is listed with 6 of 6 players, which makes its button Full; room 2 is never
            // listed, so its row offers Create.
            p.Server.Send("allRoomList$" + Room1 + "7#0.05/0.1#3/6#2#True#0.05#bob#Bob's table@8#1/2#6/6#0#False#0##Full room@");
            p.Until(() => Row(8).IsExistRoom);
            RoomPnl r7 = Row(7);
            // Room 7's fee 0.05 is shown as 5 %, its True flag as Auto, and its owner in brackets
            // before the title.
            Assert.Equal(new[] { "0.05 / 0.1 (4)", "3 / 6", "2", "Auto", "5 %", "[bob] Bob's table", "Play" },
                new[] { Lbl(r7, "lblSteak"), Lbl(r7, "lblCntPlayer"), Lbl(r7, "lblCntQueue"), Lbl(r7, "lblAuto"), Lbl(r7, "lblFee"), Lbl(r7, "lblTitle"), Enter(7) });
            Assert.Equal("Full", Enter(8));
            Assert.Equal("Create", Enter(2));

            // roomList$ adds without clearing; roomRemove$ and a limit of -1 empty a slot.
            p.Server.Send("roomList$9#0.01/0.02#0/4#0#False#0##Nine@");
            p.Server.Send("roomRemove$7");
            p.Server.Send("roomList$8#1/2#0/-1#0#False#0##Full room@");
            p.Until(() => Row(9).IsExistRoom && !Row(7).IsExistRoom && !Row(8).IsExistRoom);
            Assert.Equal(new[] { "Create", "Create", "Play" }, new[] { Enter(7), Enter(8), Enter(9) });
            // An emptied row shows empty in place of the stakes and - in place of the fee.
            Assert.Equal(new[] { "empty", "-" }, new[] { Lbl(Row(7), "lblSteak"), Lbl(Row(7), "lblFee") });

            // allRoomList$ drops every room it does not list.
            p.Server.Send("allRoomList$" + Room1);
            p.Until(() => !Row(9).IsExistRoom);
            Assert.True(Row(1).IsExistRoom);
        }

        [Fact]
        public void TappingCreditSwitchesStakesAndProfileToUsdAndBack()
        {
            // UserInfo is static and shared by every test, so the capital and symbol are saved
            // here and restored in finally.
            string capital = UserInfo.Capital, symbol = UserInfo.CapitalSymbol;
            UserInfo.Capital = "GTQ";       // as correct$ sets it for a GTQ account
            UserInfo.CapitalSymbol = "Q ";
            string Credit() => Get<LabelButton>(Lobby, "lBtnCredit").Text;
            try
            {
                p.Server.Send("profile$alice/1000/50/f_1_/noPhoto_-.jpg");
                // Makes sure row 9 is empty so the check below can show that the switch leaves an
                // empty row alone.
                p.Server.Send("roomRemove$9");
                p.Server.Send("roomList$7#0.05/0.1#3/6#2#False#0##Seven@");
                p.Until(() => Lbl(Row(7), "lblSteak") == "0.05 / 0.1 (4)");

                p.OnGame(() => Click(Get<LabelButton>(Lobby, "lBtnCredit")));
                // With this capital every shown amount becomes a tenth and gains the Q symbol:
                // 0.05 turns into Q0.005, 4 into 0.4, and the credit 1000 into Q 100.
                p.Until(() => Lbl(Row(7), "lblSteak") == "Q0.005 / 0.01 (0.4)" && Credit() == "My Credit : Q 100");
                Assert.Equal("empty", Lbl(Row(9), "lblSteak"));

                p.OnGame(() => Click(Get<LabelButton>(Lobby, "lBtnBonus")));
                // Tapping the bonus label switches back to the plain amounts.
                p.Until(() => Lbl(Row(7), "lblSteak") == "0.05 / 0.1 (4)" && Credit() == "My Credit : 1000");
            }
            finally
            {
                UserInfo.Capital = capital;
                UserInfo.CapitalSymbol = symbol;
                // Removing the room in finally keeps row 7 free for other tests even when an
                // assertion fails.
                p.Server.Send("roomRemove$7");
            }
        }

        [Fact]
        public void TappingARowAsksWhoSitsThereAndRoomPlayersFillTheRoomTab()
        {
            p.Server.Send("roomList$7#0.01/0.02#2/9#0#False#0##Seven@");
            p.Until(() => Row(7).IsExistRoom);
            // Drops earlier traffic so Expect cannot match a callRoomPlayerInfo$ left by another
            // test.
            p.Server.Clear();
            p.OnGame(() => Click(Row(7)));
            Assert.Equal("callRoomPlayerInfo$7", p.Server.Expect("callRoomPlayerInfo$"));

            Panel pnl = Get<Panel>(Lobby, "pnlRoomPlayers");
            List<RoomPlayerInfoPnl> Rows() => pnl.Controls.OfType<RoomPlayerInfoPnl>().ToList();
            TabElement tab = Get<TabElement>(Lobby, "teRoomPlayers");
            // Players are '#'-separated id/seat/chips entries; the part after '$' is the room
            // title, which is shown on the tab.
            p.Server.Send("roomPlayers$bob/1/2.5#carol/2/-1$Bob's table");
            p.Until(() => Rows().Count == 2 && tab.Text == "Bob's table");
            Assert.Equal(new[] { "bob", "carol" }, Rows().Select(r => r.Id));
            Assert.Equal(2.5m, Rows()[0].ChipAmt);

            // Live updates: a player leaves (the rest move up a seat), another's chips change.
            p.Server.Send("roomRemovePlayer$bob");
            p.Server.Send("roomUpdatePlayer$carol/3");
            // Both updates must land before the checks: bob's removal leaves one row, and carol's
            // chips become 3.
            p.Until(() => Rows().Count == 1 && Rows()[0].ChipAmt == 3);
            Assert.Equal(1, Rows()[0].SeatNum);

            // An empty room without a title.
            p.Server.Send("roomPlayers$$");
            // An empty player list with an empty title clears the rows and resets the tab to Room.
            p.Until(() => Rows().Count == 0 && tab.Text == "Room");
            p.Server.Send("roomRemove$7");
        }

        [Fact]
        public void AllPlayersListFollowsLobbyJoinsLeavesAndRoomChanges()
        {
            Panel pnl = Get<Panel>(Lobby, "pnlAllPlayers");
            AllPlayerInfoPnl Player(string id) => pnl.Controls.OfType<AllPlayerInfoPnl>().FirstOrDefault(a => a.Id == id);
            List<string> Rooms(string id) => Get<List<string>>(Player(id), "roomList");
            // alice has no rooms and bob is in rooms 1 and 7; room numbers follow the slash and
            // are separated by '@'.
            p.Server.Send("allPlayers$alice/#bob/1@7");
            p.Until(() => Player("bob") != null && Rooms("bob").Count == 2);
            Assert.Equal(2, pnl.Controls.OfType<AllPlayerInfoPnl>().Count());

            p.Server.Send("lobbyAddPlayer$carol/8");
            p.Server.Send("lobbyAddPlayer$bob/9");          // a known id: its rooms are replaced
            // True adds room 7 to carol's list beside room 8; the False below removes a room.
            p.Server.Send("lobbyUpdatePlayer$carol/7$True");
            p.Until(() => Player("carol") != null && Rooms("carol").Count == 2 && Rooms("bob").Count == 1);
            Assert.Equal(new[] { "9" }, Rooms("bob"));
            Assert.Equal(3, pnl.Controls.OfType<AllPlayerInfoPnl>().Count());

            p.Server.Send("lobbyUpdatePlayer$carol/8$False");
            p.Server.Send("lobbyRemovePlayer$bob");
            p.Until(() => Player("bob") == null && Rooms("carol").Count == 1);
            Assert.Equal(new[] { "7" }, Rooms("carol"));
            Assert.Equal(1, Player("carol").Order);     // renumbered after bob left

            // allPlayers$ replaces the whole list: carol, added only by lobbyAddPlayer$,
            // disappears, and bob comes back.
            p.Server.Send("allPlayers$alice/#bob/1");
            p.Until(() => Player("carol") == null && Player("bob") != null);
        }

        [Fact]
        public void LobbyChatShowsLinesAndSendsTypedTextWithoutSeparators()
        {
            TextBox log = Get<TextBox>(Lobby, "txtAllChatLog"), input = Get<TextBox>(Lobby, "txtAllChatInput");
            p.Server.Send("lobbyAllChat$[bob] hi lobby");
            p.Until(() => log.Text.Contains("[bob] hi lobby\r\n"));

            p.Server.Clear();
            // The typed text holds '$', '#' and the '#>' marker, all of which are stripped,
            // leaving abcd; the input box is emptied after sending.
            p.OnGame(() => { input.TypedText = "a$b#>c#d"; Click(Btn(Lobby, "btnSend")); });
            Assert.Equal("lobbyAllChat$abcd", p.Server.Expect("lobbyAllChat$"));
            Assert.Equal("", input.Text);

            // Nothing but separators: nothing to send.
            p.OnGame(() => { input.TypedText = "$#"; Click(Btn(Lobby, "btnSend")); });
            SendsNothing("lobbyAllChat$");
            // Clears the input so later chat tests start from an empty box.
            p.OnGame(() => input.TextClear());
        }

        [Fact]
        public void PlayEntersTheRoomAndARoomAlreadyEnteredIgnoresTheTap()
        {
            p.Server.Send("roomList$7#0.01/0.02#1/9#0#False#0##Seven@");
            p.Until(() => Enter(7) == "Play");
            p.Server.Clear();
            p.OnGame(() => Click(Btn(Row(7), "btnEnter")));
            Assert.Equal("enterRoom$7", p.Server.Expect("enterRoom$"));
            // The lobby stays loading until the server answers the enterRoom$.
            Assert.True(Lobby.IsLoading);

            p.Server.Send("7#>cntSeat$9$7");
            p.Server.Send("7#>okEnterRoom$0.01/0.02$0$False$False$0$Seven$");
            p.Until(() => Enter(7) == "Playing" && !Lobby.IsLoading);
            // okEnterRoom$ creates a table Manager for the room in the game's managerList.
            Assert.Contains(Get<List<Manager>>(p.Game, "managerList"), m => m.RoomNum == 7);

            p.OnGame(() => Click(Btn(Row(7), "btnEnter")));
            // A row that is already Playing ignores its button, so no second enterRoom$ goes out.
            SendsNothing("enterRoom$");

            // The server sends the table back to the lobby.
            p.Server.Send("7#>okSelectRoom$1000$50$0$0$True$False");
            p.Until(() => Enter(7) == "Play");
            p.Server.Send("roomRemove$7");
        }

        [Fact]
        public void ClosingTheTableMarksTheRowExitingAndOkSelectRoomBringsTheLobbyBack()
        {
            OpenTable(8);
            TabElement chat = Get<TabElement>(Lobby, "teChat");
            // Switches to the room-players tab so the test can see the chat tab come back after
            // the table is left.
            p.OnGame(() => Click(Get<LabelButton>(Get<TabElement>(Lobby, "teRoomPlayers"), "lBtnTab")));
            Assert.False(chat.IsTabActive);

            p.Server.Clear();
            Manager table = Get<List<Manager>>(p.Game, "managerList").Find(m => m.RoomNum == 8);
            p.OnGame(() => Click(Get<ImageButton>(table, "iBtnClose")));
            // Closing a table sends selectRoom$ with the room's n#> prefix and marks the row
            // Exiting until the server answers.
            Assert.Equal("8#>selectRoom$", p.Server.Expect("8#>selectRoom$"));
            Assert.Equal("Exiting", Enter(8));
            p.OnGame(() => Click(Btn(Row(8), "btnEnter")));
            // A row marked Exiting ignores its button just as a Playing one does.
            SendsNothing("enterRoom$");

            // The third field, 0.5, is reported in the lobby chat as the profit from that room.
            p.Server.Send("8#>okSelectRoom$1000$50$0.5$0$False$False");
            p.Until(() => Enter(8) == "Play");
            Assert.True(chat.IsTabActive);
            Assert.Contains("[Room 8] Your profit : + 0.5", Get<TextBox>(Lobby, "txtAllChatLog").Text);
            // The answer also removes the table's Manager from managerList.
            Assert.DoesNotContain(Get<List<Manager>>(p.Game, "managerList"), m => m.RoomNum == 8);
            p.Server.Send("roomRemove$8");
        }

        [Fact]
        public void CreateOnAnEmptyRowOpensTheRoomMakerAndAnUnreadableFeeIsRefused()
        {
            p.Server.Send("roomRemove$9");
            // managerCancel$ turns rental off, so the first make below goes out with the default
            // fee and an empty title.
            p.Server.Send("managerCancel$");
            p.Until(() => !Row(9).IsExistRoom && !Lobby.IsAbleRental);
            RoomMakerWindow maker = Get<RoomMakerWindow>(Lobby, "rmWin");
            p.Server.Clear();
            p.OnGame(() => Click(Btn(Row(9), "btnEnter")));
            // Create on a row without a room opens the room maker, set to that row's room number.
            Assert.True(maker.IsEnabled);
            Assert.Equal(9, maker.RoomNum);
            p.OnGame(() => Click(Btn(maker, "btnMake")));
            // Without rental the fee field is 0 and the title is empty; the maker closes once the
            // message is sent.
            Assert.Equal("makeRoom$0.01/0.02$9$9$False$False$0_i$_", p.Server.Expect("makeRoom$"));
            Assert.False(maker.IsEnabled);

            // A room manager may rent: the fee must parse, and the title loses the separators.
            try
            {
                // managerOk$ makes the user a manager who may rent, which lets the maker accept a
                // fee.
                p.Server.Send("managerOk$2$True$50$2030+1+1+0+0$0.02");
                p.Until(() => Lobby.IsAbleRental);
                TextBox fee = Get<TextBox>(maker, "txtFeeRatio"), title = Get<TextBox>(maker, "txtTitle");
                // An empty fee cannot be parsed, so nothing is sent, the maker stays open, the fee
                // box turns orange and a Fail notice appears.
                p.OnGame(() => { Click(Btn(Row(9), "btnEnter")); fee.TextClear(); Click(Btn(maker, "btnMake")); });
                SendsNothing("makeRoom$");
                Assert.True(maker.IsEnabled);
                Assert.Equal(Color.Orange, fee.BackColor);
                Assert.True(Notice(maker, "Fail"));

                p.OnGame(() => { fee.TypedText = "5"; title.TextClear(); title.TypedText = "My $room#>1"; Click(Btn(maker, "btnMake")); });
                // The fee is entered in percent and sent as a ratio, so 5 becomes 0.05; '$' and
                // '#>' are dropped from the title, and the fifth field turns True for a rented
                // room.
                Assert.Equal("makeRoom$0.01/0.02$9$9$False$True$0.05_i$_My room1", p.Server.Expect("makeRoom$"));

                // The server refuses the fee.
                p.Server.Send("failRoomFeeRatio$0.1");
                // The server's limit of 0.1 is shown as 10 %.
                p.Until(() => Notice("Please set the fee under 10 %."));
            }
            finally
            {
                // Leaves the user without manager rights for the tests that follow.
                p.Server.Send("managerCancel$");
            }
        }

        [Fact]
        public void ProfileUpdatesTheLabelsAndPhotoRefreshReloadsThePhoto()
        {
            var loaded = new List<object>();
            // The handler runs on the game's thread while the test thread reads the list, so both
            // sides lock it.
            LoadUserPhotoHandler onLoad = s => { lock (loaded) loaded.Add(s); };
            Lobby.LoadPhoto += onLoad;
            try
            {
                // profile$ fields are '/'-separated, with the id, credit and bonus first, as the
                // labels below show.
                p.Server.Send("profile$alice/1234.5/60/f_1_/noPhoto_-.jpg");
                p.Until(() => Get<LabelButton>(Lobby, "lBtnCredit").Text == "My Credit : 1234.5");
                Assert.Equal("My Bonus : 60", Get<LabelButton>(Lobby, "lBtnBonus").Text);
                Assert.Equal("alice", Lbl(Lobby, "lblId"));

                ImageButton photo = Get<ImageButton>(Lobby, "iBtnPhoto");
                p.Server.Clear();
                p.OnGame(() =>
                {
                    Click(photo);
                    // Tapping the photo opens the ppcm context menu, whose Refresh item asks the
                    // server for the photo again.
                    Click(Get<Control>(Lobby, "ppcm").Controls.OfType<ContextMenuElement>().Single(e => e.Text == "Refresh"));
                });
                Assert.Equal("getMyPhoto$", p.Server.Expect("getMyPhoto$"));

                lock (loaded) loaded.Clear();
                p.Server.Send("okGetMyPhoto$denied_-.jpg");
                // The reply stores the new photo name and raises LoadPhoto with the photo button
                // as sender.
                p.Until(() => { lock (loaded) return loaded.Contains(photo); });
                Assert.Equal("denied_-.jpg", UserInfo.PhotoName);
            }
            finally
            {
                Lobby.LoadPhoto -= onLoad;
                // Puts the profile back to credit 1000 so later tests start from known amounts.
                p.Server.Send("profile$alice/1000/50/f_1_/noPhoto_-.jpg");
                p.Until(() => UserInfo.Credit == 1000);
            }
        }

        [Fact]
        public void DailyBonusAsksTheServerAddsTheBonusOrShowsTheRule()
        {
            p.Server.Send("profile$alice/1000/50/f_1_/noPhoto_-.jpg");
            // The bonus starts at 50 so that adding 5 gives the 55 checked below.
            p.Until(() => UserInfo.Bonus == 50);
            p.Server.Clear();
            p.OnGame(() => Click(Btn(Lobby, "btnDailyBonus")));
            Assert.Equal("getDailyBonus$", p.Server.Expect("getDailyBonus$"));

            p.Server.Send("okGetDailyBonus$5");
            p.Until(() => Get<LabelButton>(Lobby, "lBtnBonus").Text == "My Bonus : 55");
            p.Until(() => Notice("Daily Bonus +5"));
            // The reply also ends the lobby's loading state.
            Assert.False(Lobby.IsLoading);

            p.Server.Send("failGetDailyBonus$5$10");
            // The fail reply carries the bonus amount and the limit, 5 and 10, which the rule text
            // quotes.
            p.Until(() => Notice("If you have less than 10 bonus, you can receive bonus (+ 5) once each day."));
            p.Server.Send("profile$alice/1000/50/f_1_/noPhoto_-.jpg");
            p.Until(() => UserInfo.Bonus == 50);
        }
    }
}
