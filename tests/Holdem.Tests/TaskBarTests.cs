/*
 * Drives the running game through the shared program fixture to check the task bar's Start menu,
 * its unread-message mark, task icons and dragging a window by its title strip. The Bar helpers
 * find the task bar and Start menu by field name. StartEntry opens the menu and then clicks one
 * entry on the game thread, so every test reaches windows the same way. All tests in the "Program"
 * collection share one program state, so each test toggles the windows it opens back to how it
 * found them.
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
    /// <summary>The Start menu as the tests reach it: the bar's Start button, then one entry.</summary>
    static class Bar
    {
        public static TaskBar Tb(ProgramFixture p) => Get<TaskBar>(p.Game, "tb");
        public static StartContextMenu Menu(ProgramFixture p) => Get<StartContextMenu>(Tb(p), "scMenu");
        /// <summary>
        /// Only ContextMenuElement children are kept, so the menu's other controls never shift the
        /// entry indexes used throughout.
        /// </summary>
        public static List<ContextMenuElement> Entries(Control menu) => menu.Controls.OfType<ContextMenuElement>().ToList();

        public static void OpenStart(ProgramFixture p) => p.OnGame(() => Click(Get<object>(Tb(p), "iBtnStart")));

        /// <summary>Opens the Start menu and clicks entry i (0 Wallet ... 9 Quit).</summary>
        public static void StartEntry(ProgramFixture p, int i)
        {
            // Opening runs as its own game-thread step before the entry is looked up, because
            // reopening replaces the entries (the walk test checks this), and an element taken
            // earlier would be stale.
            OpenStart(p);
            p.OnGame(() => Click(Entries(Menu(p))[i]));
        }
    }

    [Collection("Program")]
    public class TaskBarTests
    {
        readonly ProgramFixture p;

        public TaskBarTests(ProgramFixture p)
        {
            this.p = p;
        }

        [Fact]
        public void StartMenuEntriesToggleTheirWindowsAndCloseTheMenu()
        {
            // Each pair is a Start entry index and the game field of the window it toggles; the
            // first click must flip the window's enabled state and the second restore it.
            var windows = new (int entry, string field)[] { (2, "msWin"), (6, "opWin"), (7, "cshWin"), (8, "esWin") };
            foreach (var (entry, field) in windows)
            {
                Window win = Get<Window>(p.Game, field);
                bool was = win.IsEnabled;
                Bar.StartEntry(p, entry);
                Assert.True(win.IsEnabled != was, field);
                // Picking an entry must also disable the menu itself.
                Assert.False(Bar.Menu(p).IsEnabled);
                Bar.StartEntry(p, entry);
                Assert.True(win.IsEnabled == was, field);
            }
        }

        [Fact]
        public void ControlsChangedWhileTheirListIsWalkedLeaveTheWalkWhole()
        {
            // The unread count is set to zero first, so entry 1 has no "+" suffix and the menu
            // keeps the plain 280 width checked at the end.
            p.Server.Send("newMsgCnt$0");
            p.Until(() => StartContextMenu.CntNewMsg == 0);
            Window master = Get<Window>(p.Game, "masterWin");
            StartContextMenu menu = Bar.Menu(p);
            object start = Get<object>(Bar.Tb(p), "iBtnStart");
            // A walk as Update makes, with a click inside it that changes the very list walked.
            int Walk(Control owner, Action click)
            {
                int walked = 0;
                p.OnGame(() =>
                {
                    foreach (Control c in owner.Controls)
                    {
                        // The click runs only on the first element, while the foreach still holds
                        // an enumerator over the very list the click changes; the returned count
                        // shows how many elements the walk covered without throwing.
                        if (walked++ == 0)
                            click();
                    }
                });
                return walked;
            }
            // History opens the log viewer; again, it disposes that one first for a new one.
            void History()
            {
                Click(start);
                Click(Bar.Entries(menu)[5]);
            }

            int windows = master.Controls.Count;
            // The first History adds a log viewer mid-walk, yet the walk covers only the windows
            // present when it began, so it counts exactly windows.
            Assert.Equal(windows, Walk(master, History));
            LogDirViewerWindow log = Assert.Single(master.Controls.OfType<LogDirViewerWindow>());
            // The second walk starts with windows + 1 children; disposing the old viewer and
            // adding a new one leaves that count unchanged.
            Assert.Equal(windows + 1, Walk(master, History));
            // The old viewer is compared with the one now present, and log then holds the new one
            // so it can be disposed below.
            Assert.NotSame(log, log = Assert.Single(master.Controls.OfType<LogDirViewerWindow>()));
            Assert.Equal(windows + 1, master.Controls.Count);
            p.OnGame(() => log.DisposeWindow());
            Assert.Equal(windows, master.Controls.Count);

            // The menu opened again holds only its new entries, shown and sized to them.
            List<ContextMenuElement> first = Bar.Entries(menu);
            // own counts the menu's non-entry controls, so own + 10 is its whole list once ten
            // entries are rebuilt.
            int own = menu.Controls.Count - first.Count;
            Assert.Equal(own + 10, Walk(menu, () => Click(start)));
            List<ContextMenuElement> second = Bar.Entries(menu);
            Assert.Equal(10, first.Count);
            Assert.Equal(own + 10, menu.Controls.Count);
            // No old element survives, so reopening replaces the entries rather than appending to
            // them.
            Assert.Empty(second.Intersect(first));
            Assert.All(second, e => Assert.True(e.IsVisible));
            Assert.True(menu.IsEnabled);
            Assert.Equal(new Vector2(280, 400), menu.OriginSize);
            // The menu is closed so later tests start with it inactive.
            p.OnGame(() => menu.SetActive(false));
        }

        [Fact]
        public void UnreadCountMarksStartUntilZeroOrTheListIsOpened()
        {
            TaskBar tb = Bar.Tb(p);
            Label mark = Get<Label>(tb, "lblNewMsg");
            p.Server.Send("newMsgCnt$3");
            p.Until(() => mark.IsEnabled);
            Assert.Equal("+3", mark.Text);
            Bar.OpenStart(p);
            ContextMenuElement list = Bar.Entries(Bar.Menu(p))[1];
            Assert.EndsWith(" +3", list.Text);
            Assert.Equal(Color.Yellow, list.DefaultBackColor);
            // The "+3" suffix widens the menu from 280 to 310.
            Assert.Equal(new Vector2(310, 400), Bar.Menu(p).OriginSize);

            p.Server.Send("newMsgCnt$0");
            p.Until(() => !mark.IsEnabled);
            Bar.OpenStart(p);
            list = Bar.Entries(Bar.Menu(p))[1];
            Assert.DoesNotContain("+", list.Text);
            Assert.Equal(Color.White, list.DefaultBackColor);

            // Opening the message list clears the mark too.
            p.Server.Send("newMsgCnt$2");
            p.Until(() => mark.IsEnabled);
            Window mev = Get<Window>(p.Game, "mevWin");
            // Clicking the list entry clears the mark and zeroes the counter at once, before any
            // server reply.
            p.OnGame(() => Click(list));
            Assert.False(mark.IsEnabled);
            Assert.Equal(0, StartContextMenu.CntNewMsg);
            // The reply ends the list window's loading; picking entry 1 again then closes it.
            p.Server.Send("okMsgBoxListAlready#$");
            p.Until(() => !mev.IsLoading);
            Bar.StartEntry(p, 1);
            Assert.False(mev.IsEnabled);
        }

        [Fact]
        public void TaskIconBringsItsWindowToTheFrontAndRestoresIt()
        {
            Window master = Get<Window>(p.Game, "masterWin");
            Window lobby = Get<Window>(p.Game, "rsWin");
            Window option = Get<Window>(p.Game, "opWin");
            TaskIconButton icon = lobby.LinkedTaskIcon;
            Assert.Contains(icon, Bar.Tb(p).Controls);

            Bar.StartEntry(p, 6);
            // Opening options places it after the lobby in SortedWindowList, which the test treats
            // as nearer the front.
            Assert.True(master.SortedWindowList.IndexOf(option) > master.SortedWindowList.IndexOf(lobby));
            p.OnGame(() => lobby.IsMinimized = true);
            p.Until(() => !lobby.IsVisible);

            // The click must un-minimize and activate the lobby and move it past options;
            // visibility and the icon's active state follow on a later update, hence the Until.
            p.OnGame(() => Click(icon));
            Assert.False(lobby.IsMinimized);
            Assert.True(lobby.IsActive);
            Assert.True(master.SortedWindowList.IndexOf(lobby) > master.SortedWindowList.IndexOf(option));
            p.Until(() => lobby.IsVisible && icon.IsActive);

            Bar.StartEntry(p, 6);
            Assert.False(option.IsEnabled);
        }

        [Fact]
        public void X7_AWindowDraggedByItsTitleStripStaysWhereItIsReleased()
        {
            Window es = Get<Window>(p.Game, "esWin");
            Bar.StartEntry(p, 8);
            // grip is the horizontal centre, 10 pixels below the top edge; for example, Size.X 300
            // gives Pos + (150, 10).
            Vector2 start = es.Pos, grip = es.Pos + new Vector2(es.Size.X / 2, 10);
            try
            {
                p.Drag(grip, grip + new Vector2(60, 100));
                // The check waits until the press is released and the window has moved, then
                // expects exactly the 60, 100 offset of the drag.
                p.Until(() => !Window.IsPressed && es.Pos != start);
                Assert.Equal(start + new Vector2(60, 100), es.Pos);
            }
            finally
            {
                // The window is restored and closed even if an assertion fails.
                p.OnGame(() => es.Location2 = start);
                Bar.StartEntry(p, 8);
            }
        }
    }
}
