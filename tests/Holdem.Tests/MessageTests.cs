/*
 * Drives the message box of the shared running program against a scripted server, checking both
 * the rows the list builds and the exact messages the program sends back. Each test opens the list
 * with a canned reply, then clicks, right-clicks or types into the windows on the game thread.
 * Records in a reply are joined by "#%" and their fields by "#@". OpenList must run before Row can
 * find anything, and each test that opens the list closes it again, so the next test starts with
 * that same window closed.
 */
using System.Linq;
using System.Reflection;
using Holdem.Controls;
using Holdem.Tests.Harness;
using Holdem.UI;
using Microsoft.Xna.Framework;
using Xunit;
using static Holdem.Tests.Harness.ProgramFixture;

namespace Holdem.Tests
{
    /// <summary>
    /// Shares the Program collection with the other test classes, so xUnit runs them one after
    /// another against the same fixture and program instead of in parallel.
    /// </summary>
    [Collection("Program")]
    public class MessageTests
    {
        /// <summary>
        /// A well-formed date field, leading separator included; records built with it parse, while
        /// the record with "bad date" in that place is dropped.
        /// </summary>
        const string Date = "#@2024-01-01 12:00:00";
        readonly ProgramFixture p;
        readonly MessageEntryViewerWindow mev;

        public MessageTests(ProgramFixture p)
        {
            this.p = p;
            // Fetched once by field name; every test acts on this one window instance.
            mev = Get<MessageEntryViewerWindow>(p.Game, "mevWin");
        }

        /// <summary>
        /// Looks a row up by message key among the list panel's MessageInfoPnl children; null when
        /// no row has that key, which is how skipped and deleted records are checked.
        /// </summary>
        MessageInfoPnl Row(string key) =>
            Get<Panel>(mev, "messageEntryContainerPnl").Controls.OfType<MessageInfoPnl>().FirstOrDefault(r => r.MsgKey == key);

        /// <summary>Opens the list from the Start menu and answers it with these records.</summary>
        void OpenList(string records)
        {
            // The same Start entry would close an open list rather than reopen it, so a list left
            // open is closed first.
            if (mev.IsEnabled)
                CloseList();
            // Drops earlier traffic so the next Expect sees the request this open sends.
            p.Server.Clear();
            Bar.StartEntry(p, 1);
            Assert.Equal("msgBoxList$1$10", p.Server.Expect("msgBoxList$"));
            Assert.True(mev.IsEnabled && mev.IsLoading);
            p.Server.Send("okMsgBoxList#$" + records);
            // Waits until the reply has been handled so the rows exist before the caller looks
            // them up.
            p.Until(() => !mev.IsLoading);
        }

        void CloseList()
        {
            // On an open list the Start entry acts as a toggle and closes it.
            Bar.StartEntry(p, 1);
            Assert.False(mev.IsEnabled);
        }

        [Fact]
        public void MessageListFillsRowsFromTheReplyAndSkipsBadRecords()
        {
            // Four records: m1a from bob, unread; m1b from alice, the user, to bob; m1x with a bad
            // date and a non-boolean flag; m1c from carol, already read.
            OpenList("m1a#@bob#@alice#@hello there, a long one" + Date + "#@False#%m1b#@alice#@bob#@sent" + Date + "#@True#%m1x#@bob#@alice#@bad date#@soon#@False#%m1c#@carol#@alice#@old" + Date + "#@True#%");

            MessageInfoPnl unread = Row("m1a"), sent = Row("m1b"), read = Row("m1c");
            // "hello there, a long one" keeps its first 17 characters and gains "...", while the
            // short "sent" below stays whole.
            Assert.Equal("(From bob) hello there, a lo...", unread.Title);
            Assert.False(unread.IsRead || unread.IsSend);
            Assert.Equal("(To bob) sent", sent.Title);
            Assert.True(sent.IsSend);
            // Sent rows are indented to x = 20 and drawn light green; read rows are light gray,
            // and unread ones are neither.
            Assert.Equal(20, sent.Location.X);
            Assert.Equal(Color.LightGreen, sent.DefaultBackColor);
            Assert.Equal(Color.LightGray, read.DefaultBackColor);
            Assert.NotEqual(Color.LightGray, unread.DefaultBackColor);
            // One bad record drops only itself; the records after it still make rows.
            Assert.Null(Row("m1x"));
            CloseList();
            // Closing the list is reported to the server.
            Assert.Equal("closeMsgBoxList$", p.Server.Expect("closeMsgBoxList$"));
        }

        [Fact]
        public void ReadingAnUnreadMessageMarksItReadOnceAndReplyAddressesTheSender()
        {
            OpenList("m3a#@bob#@alice#@read me" + Date + "#@False#%m3b#@alice#@bob#@mine" + Date + "#@False#%");
            var viewer = Get<MessageContentViewerWindow>(mev, "mcvWin");
            p.Server.Clear();

            // Opening an unread received message marks it read and tells the server so.
            p.OnGame(() => Click(Row("m3a")));
            // With an empty prefix, the check is on whichever message comes next.
            Assert.Equal("isReadMsgBoxContent$m3a", p.Server.Expect(""));
            Assert.True(viewer.IsEnabled && Row("m3a").IsRead);
            Assert.Equal("From : bob", Get<Label>(viewer, "lblFromTo").Text);
            Assert.True(Get<Control>(viewer, "btnReply").IsEnabled);

            // A second read, and a sent message, tell the server nothing.
            p.OnGame(() => Click(Row("m3a")));
            // Neither this nor the second read sends anything; that is checked at the end, where
            // the close request must be the next message.
            p.OnGame(() => Click(Row("m3b")));
            Assert.Equal("To : bob", Get<Label>(viewer, "lblFromTo").Text);
            // A sent message shows "To" and cannot be replied to.
            Assert.False(Get<Control>(viewer, "btnReply").IsEnabled);

            p.OnGame(() => Click(Row("m3a")));
            Window send = Get<Window>(p.Game, "msWin");
            // Reply opens the send window with the original sender filled in as the recipient.
            p.OnGame(() => Click(Get<object>(viewer, "btnReply")));
            Assert.True(send.IsEnabled);
            Assert.Equal("bob", Get<TextBox>(send, "txtToId").Text);
            p.OnGame(() => Click(Get<object>(send, "btnCancel")));
            p.OnGame(() => Click(Get<object>(viewer, "btnClose")));
            CloseList();
            Assert.Equal("closeMsgBoxList$", p.Server.Expect(""));
        }

        [Fact]
        public void MessageMenuHoldsOnlyTheRowsOwnEntriesAndDeleteRemovesTheRow()
        {
            OpenList("m4a#@bob#@alice#@spam" + Date + "#@True#%m4b#@alice#@bob#@mine" + Date + "#@True#%");
            var menu = Get<MessageContextMenu>(mev, "msgCM");

            // A received row's menu has three visible entries at a fixed origin size; a sent row's
            // menu has none, and right-clicking the received row again refills it.
            RightClick(Row("m4a"));
            Assert.True(menu.IsEnabled);
            Assert.Equal(3, Bar.Entries(menu).Count);
            Assert.All(Bar.Entries(menu), e => Assert.True(e.IsVisible));
            Assert.Equal(new Vector2(250, 60), menu.OriginSize);
            RightClick(Row("m4b"));
            Assert.Empty(Bar.Entries(menu));
            RightClick(Row("m4a"));
            Assert.Equal(3, Bar.Entries(menu).Count);

            p.Server.Clear();
            // The third entry deletes: it sends the request, shows loading and closes the menu,
            // but the row leaves only after the server confirms.
            p.OnGame(() => Click(Bar.Entries(menu)[2]));
            Assert.Equal("deleteMsg$m4a", p.Server.Expect(""));
            Assert.True(mev.IsLoading);
            Assert.False(menu.IsEnabled);
            p.Server.Send("okDeleteMsg$m4a");
            p.Until(() => !mev.IsLoading);
            Assert.Null(Row("m4a"));
            Assert.NotNull(Row("m4b"));
            CloseList();
        }

        /// <summary>
        /// Calls the panel's non-public right-click handler by reflection with an empty
        /// MouseEventArgs.
        /// </summary>
        void RightClick(Control row) => p.OnGame(() =>
            typeof(Panel).GetMethod("OnMouseRightClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(row, new object[] { new MouseEventArgs() }));

        [Fact]
        public void SendingStripsSeparatorsAndTheReplyClosesTheWindowOrReportsTheRejection()
        {
            var send = Get<MessageSendWindow>(p.Game, "msWin");
            Bar.StartEntry(p, 2);
            Assert.True(send.IsEnabled);
            p.OnGame(() =>
            {
                Get<TextBox>(send, "txtToId").Text = "bob";
                // The separators "#@", "#_" and "#>" are stripped from the text, so "hi
                // #@the#_re#>" becomes "hi there"; the sender and recipient go before it in the
                // "#_"-joined request.
                Get<TextBox>(send, "txtContent").Text = "hi #@the#_re#>";
                Click(Get<object>(send, "btnSend"));
            });
            Assert.Equal("sendMsg#_alice#_bob#_hi there", p.Server.Expect("sendMsg#_"));
            Assert.True(send.IsLoading);

            // A rejection ends loading but keeps the window open with its fields, so pressing Send
            // again resends the same request.
            p.Server.Send("failRejectedMsg$bob");
            p.Until(() => !send.IsLoading);
            Assert.True(send.IsEnabled);

            p.OnGame(() => Click(Get<object>(send, "btnSend")));
            Assert.Equal("sendMsg#_alice#_bob#_hi there", p.Server.Expect("sendMsg#_"));
            // Success closes the window and adds the sent message to the list as a sent row.
            p.Server.Send("okSendMsg#_m5a#@alice#@bob#@hi there" + Date);
            p.Until(() => !send.IsEnabled);
            Assert.False(send.IsLoading);
            Assert.True(Row("m5a").IsSend);
            Assert.Equal("(To bob) hi there", Row("m5a").Title);
        }

        [Fact]
        public void PushedMessageGoesToTheTopUnreadAndMarksStart()
        {
            Label mark = Get<Label>(Bar.Tb(p), "lblNewMsg");
            // A pushed message carries the new count (4) and one record; its row goes to the top
            // of the list, and the Start mark shows "+4".
            p.Server.Send("newMsg#_4#_m6a#@bob#@alice#@ping" + Date);
            p.Until(() => Row("m6a") != null && mark.IsEnabled);
            Assert.Same(Row("m6a"), Get<Panel>(mev, "messageEntryContainerPnl").Controls.OfType<MessageInfoPnl>().First());
            Assert.False(Row("m6a").IsRead || Row("m6a").IsSend);
            Assert.Equal("+4", mark.Text);
            Assert.Equal(4, StartContextMenu.CntNewMsg);
            // A count of 0 hides the mark again and leaves the static count at 0 for the tests
            // that follow.
            p.Server.Send("newMsgCnt$0");
            p.Until(() => !mark.IsEnabled);
        }
    }
}
