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
    /// controls made on the game's thread. Room 11 is this file's own.
    /// </summary>
    [Collection("Program")]
    public class ControlTests
    {
        readonly ProgramFixture p;

        public ControlTests(ProgramFixture p)
        {
            this.p = p;
        }

        RoomSelectWindow Lobby => Get<RoomSelectWindow>(p.Game, "rsWin");
        Dictionary<string, Texture2D> Images => Get<Dictionary<string, Texture2D>>(p.Game, "dicImage");
        Dictionary<string, SpriteFont> Fonts => Get<Dictionary<string, SpriteFont>>(p.Game, "dicFont");
        Manager Table => Get<List<Manager>>(p.Game, "managerList").Find(m => m.RoomNum == 11);
        Vector2 CenterOf(Control c)
        {
            Vector2 at = default;
            p.OnGame(() => at = c.Rect.Center.ToVector2());
            return at;
        }

        /// <summary>Runs the test with room 11's table open, bob in seat 1, then leaves it.</summary>
        void AtTable(Action<Manager> test)
        {
            foreach (string msg in new[] { "cntSeat$9$11", "okEnterRoom$0.01/0.02$0$False$False$0$Eleven$", "usrInfo$bob/1//0/2/0/bob/noPhoto_-.jpg/False/2$$False$False" })
                p.Server.Send("11#>" + msg);
            p.Until(() => Table != null && Table.IsGotUserInfo && !Table.IsLoading);
            try { test(Table); }
            finally
            {
                p.Server.Send("11#>okSelectRoom$1000$50$0$0$True$False");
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
                for (int i = 0; i < 60 && !Get<bool>(box, "isEndRow"); i++)
                    box.SpecialKey = Android.Views.Keycode.DpadRight;
                box.SpecialKey = Android.Views.Keycode.DpadUp;
                box.SpecialKey = Android.Views.Keycode.DpadLeft;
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
                Assert.Equal(Game1.Height / 2 - 30, win.Location.Y);
                parent.Controls.Add(win);
                win.StartLocation = Window.WindowLocation.Right;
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
                Assert.True(inner.HasActiveControl(inner));
            });
        }
    }
}
