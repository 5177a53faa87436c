/*
 * Tests UI controls inside the shared running program. Controls are reached through the fixture's
 * field access and changed only on the game thread through OnGame. AtTable opens room 4 by sending
 * the server messages for a seat count, room entry and bob's user info. It waits until the table
 * has user info and has finished loading, runs the test, then sends okSelectRoom and waits for the
 * table to go, even if the test failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Holdem.Controls;
using Holdem.Tests.Harness;
using Holdem.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;
using static Holdem.Tests.Harness.ProgramFixture;

namespace Holdem.Tests
{
    /// <summary>
    /// The UI toolkit's controls, through the program's windows where a job shows them, else on
    /// controls made on the game's thread. Their table is room 4's, which each test closes again.
    /// </summary>
    [Collection("Program")]
    public class ControlTests
    {
        readonly ProgramFixture p;

        public ControlTests(ProgramFixture p)
        {
            this.p = p;
        }

        /// <summary>
        /// These properties read the fields anew on each use, so they see the current state. Table
        /// is null whenever room 4 is closed.
        /// </summary>
        RoomSelectWindow Lobby => Get<RoomSelectWindow>(p.Game, "rsWin");
        Dictionary<string, Texture2D> Images => Get<Dictionary<string, Texture2D>>(p.Game, "dicImage");
        Dictionary<string, SpriteFont> Fonts => Get<Dictionary<string, SpriteFont>>(p.Game, "dicFont");
        Manager Table => Get<List<Manager>>(p.Game, "managerList").Find(m => m.RoomNum == 4);
        Vector2 CenterOf(Control c)
        {
            Vector2 at = default;
            // Rect is read on the game thread, and the result is copied out.
            p.OnGame(() => at = c.Rect.Center.ToVector2());
            return at;
        }

        /// <summary>Runs the test with room 4's table open, bob in seat 1, then leaves it.</summary>
        void AtTable(Action<Manager> test)
        {
            foreach (string msg in new[] { "cntSeat$9$4", "okEnterRoom$0.01/0.02$0$False$False$0$Four$", "usrInfo$bob/1//0/2/0/bob/noPhoto_-.jpg/False/2$$False$False" })
                p.Server.Send("4#>" + msg);
            // Waits for the user info to arrive and loading to end, so the test starts on a
            // complete table.
            p.Until(() => Table != null && Table.IsGotUserInfo && !Table.IsLoading);
            try { test(Table); }
            finally
            {
                p.Server.Send("4#>okSelectRoom$1000$50$0$0$True$False");
                p.Until(() => Table == null);
            }
        }

        [Fact]
        public void LeftOnTheFirstRowAfterRightAndUpKeepsTheMessageBoxRunning()
        {
            TextBox box = Get<TextBox>(Get<MessageSendWindow>(p.Game, "msWin"), "txtContent");
            p.OnGame(() =>
            {
                box.SetTypedText(new string('m', 40));
                box.SpecialKey = Android.Views.Keycode.DpadUp;
                // Moves right at most 60 times, stopping once the box reports the end of the row.
                // The test has no assertion: it checks that the key sequence completes.
                for (int i = 0; i < 60 && !Get<bool>(box, "isEndRow"); i++)
                    box.SpecialKey = Android.Views.Keycode.DpadRight;
                box.SpecialKey = Android.Views.Keycode.DpadUp;
                box.SpecialKey = Android.Views.Keycode.DpadLeft;
                // Clears the box so later tests find it empty.
                box.TextClear();
            });
        }

        [Fact]
        public void AnInactiveTabDisablesItsContentButNotItsHeader()
        {
            p.OnGame(() =>
            {
                TabElement tab = new TabElement(Images, Fonts, 0);
                LabelButton content = new LabelButton(Images, Fonts);
                tab.AddControl(content);
                tab.SetTabEnabled(false);
                Assert.False(content.IsEnabled);
                Assert.True(Get<LabelButton>(tab, "lBtnTab").IsEnabled);
            });
        }

        [Fact]
        public void LeftAndRightPlaceAWindowAtTheMiddleHeight()
        {
            p.OnGame(() =>
            {
                Window parent = new Window(Images, Fonts) { Size = new Vector2(400, 300) }, win = new Window(Images, Fonts) { Size = new Vector2(100, 60) };
                win.StartLocation = Window.WindowLocation.Left;
                // With no parent, Left centres on Game1.Height: a 60-high window gets Height / 2 -
                // 30.
                Assert.Equal(Game1.Height / 2 - 30, win.Location.Y);
                parent.Controls.Add(win);
                win.StartLocation = Window.WindowLocation.Right;
                // Inside a 400 by 300 parent, Right gives x 400 - 100 = 300 and y 300 / 2 - 30 =
                // 120.
                Assert.Equal(new Vector2(300, 120), win.Location);
            });
        }

        [Fact]
        public void AWindowAddedByAddControlIsAChildWindowAndLaterAddsStillTakeTheParent()
        {
            p.OnGame(() =>
            {
                Window parent = new Window(Images, Fonts), child = new Window(Images, Fonts);
                Label later = new Label(Images, Fonts);
                parent.AddControl(child);
                parent.Controls.Add(later);
                Assert.Contains(child, parent.SortedWindowList);
                Assert.Same(parent, later.Parent);
            });
        }

        [Fact]
        public void AnotherActiveControlBesideAnActiveAncestorCounts()
        {
            p.OnGame(() =>
            {
                Window win = new Window(Images, Fonts);
                Panel outer = new Panel(Images, Fonts), inner = new Panel(Images, Fonts), other = new Panel(Images, Fonts);
                outer.Controls.Add(inner);
                win.Controls.Add(outer);
                win.Controls.Add(other);
                outer.IsActive = other.IsActive = true;
                // inner is not active itself, yet its active ancestor plus the active sibling
                // other make the call true.
                Assert.True(inner.HasActiveControl(inner));
            });
        }

        [Fact]
        public void ARowPressedAndLeftDoesNotPickItselfWhenThePointerIsOverItLater()
        {
            RoomMakerWindow maker = Get<RoomMakerWindow>(Lobby, "rmWin");
            ComboBox players = Get<ComboBox>(maker, "cbCntPlayer");
            p.OnGame(() => Click(Get<MainButton>(Get<List<RoomPnl>>(Lobby, "roomPnlList")[3], "btnEnter")));
            try
            {
                p.OnGame(() => Click(players));
                // The row with Order 1 is dragged from to near the top of the maker window and
                // released away from it.
                ComboBoxElementPnl six = Get<Panel>(players, "elementContainerPnl").Controls.OfType<ComboBoxElementPnl>().First(r => r.Order == 1);
                p.Drag(CenterOf(six), CenterOf(maker) - new Vector2(0, maker.Rect.Height / 2 - 10));
                p.Until(() => InputTouch.GetTouchReleased());
                // Reopened, the list sees the pointer over the row with no button down, as on the
                // first frame of a touch there.
                p.OnGame(() =>
                {
                    Click(players);
                    six.Update(new Rectangle(six.Rect.Center, new Point(1, 1)), new GameTime());
                });
                // The selection stays "9", so the earlier press on the row did not pick it.
                Assert.Equal("9", players.SelectedKeyValue.Key);
            }
            finally
            {
                p.OnGame(() =>
                {
                    // Restores "9", closes the list and cancels the maker for later tests.
                    players.SelectedKeyValue = new KeyValuePair<string, string>("9", "9");
                    players.SetActive(false);
                    Click(Get<MainButton>(maker, "btnCancel"));
                });
            }
        }

        [Fact]
        public void ATapOnASeatLeftAtOnceDoesNotMakeTheNextTapADoubleTap()
        {
            AtTable(m =>
            {
                Player bob = Get<List<Player>>(m, "playerList")[1];
                Control menu = Get<Control>(m, "pcm");
                // The tap on bob's seat waits to tell a double tap apart; the pointer then shows
                // up off the seat with no button down, as on the first frame of a touch elsewhere.
                p.Tap(CenterOf(m));
                p.Tap(CenterOf(bob));
                p.Until(() => InputTouch.GetTouchReleased());
                p.OnGame(() => bob.Update(new Rectangle(0, 0, 1, 1), new GameTime()));
                // Half a second passes before the next tap. The assertion then expects the menu to
                // stay disabled for a whole second, which means the second tap was not taken as a
                // double tap.
                System.Threading.Thread.Sleep(500);
                p.Tap(CenterOf(bob));
                Assert.Throws<TimeoutException>(() => p.Until(() => menu.IsEnabled, 1000));
            });
        }

        [Fact]
        public void MinimizingTheTableMinimizesItsLogWindowToo()
        {
            AtTable(m =>
            {
                LogTabWindow log = Get<LogTabWindow>(m, "ltWin");
                p.OnGame(() => Click(Get<ImageButton>(m, "iBtnMin")));
                // Minimizing the table minimizes its log window, and clearing IsMinimized on the
                // table restores the log too.
                Assert.True(log.IsMinimized);
                p.OnGame(() => m.IsMinimized = false);
                Assert.False(log.IsMinimized);
            });
        }
    }
}
