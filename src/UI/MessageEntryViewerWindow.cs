/*
 * Lists the user's messages in a scrolling panel and handles the server requests and pop-ups that
 * go with them. OpenWin asks the connection for the list. AddMsgBox appends entries, InsertMsgBox
 * places one near the top and RemoveMsgBox drops one by key; each locks the panel's control list
 * and raises AddControl afterwards. Each entry is a MessageInfoPnl that opens the shared content
 * viewer on click and the shared context menu on right-click. Entry Order values follow their
 * position among entries and are renumbered after inserts and removals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Holdem.Collections;
using Holdem.Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Holdem.UI
{
    class MessageEntryViewerWindow : Window
    {
        /// <summary>
        /// Raised after each add, insert or remove with the affected entry in State, which is null
        /// when RemoveMsgBox finds no match.
        /// </summary>
        public event EventHandler<StateEventArgs> AddControl;
        protected virtual void OnAddControl(StateEventArgs e)
        {
            var handler = this.AddControl;
            if (null != handler) handler(this, e);
        }

        public event EventHandler<StateEventArgs> OpenMsgSendWin;

        protected virtual void OnOpenMsgSendWin(StateEventArgs e)
        {
            var handler = this.OpenMsgSendWin;
            if (null != handler) handler(this, e);
        }

        /// <summary>
        /// A single context menu and a single content viewer are shared by all entries; they are
        /// enabled and refilled rather than created for each message.
        /// </summary>
        private readonly MessageContextMenu msgCM;
        private readonly MainButton btnReadMore;
        private readonly MessageContentViewerWindow mcvWin;
        private readonly Panel messageEntryContainerPnl;

        public MessageEntryViewerWindow(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont, Hashtable htEffect)
            : base(dicImage, dicFont)
        {
            HasComboBox = true;
            HasCloseWin = true;
            this.messageEntryContainerPnl = new Panel(dicImage, dicFont);
            this.messageEntryContainerPnl.Location = new Vector2(5, 35);
            this.messageEntryContainerPnl.Name = "MessageEntryContainerPnl";

            this.messageEntryContainerPnl.BackColor = Color.White;
            this.messageEntryContainerPnl.DefaultBackColor = Color.White;
            this.messageEntryContainerPnl.OnCursorBackColor = Color.White;

            this.btnReadMore = new MainButton(dicImage, dicFont);
            this.btnReadMore.Location = new Vector2(5f, 350f);
            this.btnReadMore.Text = Translation.Trans("Read more");
            this.btnReadMore.MouseClick += new MouseEventHandler(this.BtnReadMore_MouseClick);

            this.mcvWin = new MessageContentViewerWindow(dicImage, dicFont);
            this.mcvWin.IsFront = true;
            this.mcvWin.Priorty = 0.57f;
            this.mcvWin.IsEnabled = false;

            this.msgCM = new MessageContextMenu(dicImage, dicFont);
            this.msgCM.Priorty = 0.7f;
            this.msgCM.IsEnabled = false;

            Controls.Add(this.messageEntryContainerPnl);
            Controls.Add(this.btnReadMore);
            Controls.Add(this.mcvWin);
            Controls.Add(this.msgCM);
        }

        /// <summary>
        /// Public so the content viewer can call it on Reply; it re-raises the sender id as this
        /// window's OpenMsgSendWin event.
        /// </summary>
        public void McvWin_OpenMsgSendWin(object sender, StateEventArgs e)
        {
            OnOpenMsgSendWin(new StateEventArgs(e.State.ToString()));
        }

        private void BtnReadMore_MouseClick(object sender, MouseEventArgs e)
        {
            // Sets IsLoading before asking the connection for more messages.
            IsLoading = true;
            RWConnection.Write("moreLoadMsgBox$");
        }

        public void AddMsgBox(string pMsgKey, string pFrom, string pTo, string pContent, DateTime pDate, bool pIsRead, bool pIsSend)
        {
            try
            {
                MessageInfoPnl mi = null;
                lock (messageEntryContainerPnl.Controls)
                {
                    int cnt = 0;
                    // The new entry's Order is the number of entries already present, so appended
                    // entries get 0, 1, 2 in arrival order; other controls in the panel are not
                    // counted.
                    cnt = messageEntryContainerPnl.Controls.Count(r => r is MessageInfoPnl);
                    mi = SetMiPnl(cnt, pMsgKey, pContent, pDate, pFrom, pTo, pIsRead, pIsSend);
                    messageEntryContainerPnl.AddControl(mi);
                    messageEntryContainerPnl.ScrollMoveThumb(this, null);
                }
                // The event is raised after the lock is released, so listeners don't run while the
                // control list is held. Any exception in the block returns quietly without raising
                // it.
                OnAddControl(new StateEventArgs(mi));
            }
            catch(Exception)
            {
                return;
            }
        }

        private MessageInfoPnl SetMiPnl(int cnt, string pMsgKey, string pContent, DateTime pDate, string pFrom, string pTo, bool pIsRead, bool pIsSend)
        {
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo cultureClone = (System.Globalization.CultureInfo)culture.Clone();
            cultureClone.DateTimeFormat.AMDesignator = "AM";
            cultureClone.DateTimeFormat.PMDesignator = "PM";
            cultureClone.DateTimeFormat.DateSeparator = "/";

            // The preview is '(To id) ' for sent or '(From id) ' for received messages, plus at
            // most 17 characters of content and '...' when cut, so a 20-character body shows its
            // first 17. Today's messages show only the time ('t'); older ones show date and time
            // ('g'). Both use a copy of the current culture set to AM/PM and '/', so the shared
            // culture is left unchanged.
            var mi = new MessageInfoPnl(dicImage, dicFont, cnt, pMsgKey, (pIsSend ? "(To " + pTo + ") " : "(From " + pFrom + ") ") + pContent.Substring(0, pContent.Length > 17 ? 17 : pContent.Length) + (pContent.Length > 17 ? "..." : string.Empty), DateTime.Now.Date == pDate.Date ? pDate.ToString("t", cultureClone.DateTimeFormat) : pDate.ToString("g", cultureClone.DateTimeFormat));

            // Sent entries sit 20 pixels further right than received ones.
            mi.Location = pIsSend ? new Vector2(20f, 0f) : Vector2.Zero;
            mi.FromId = pFrom;
            mi.ToId = pTo;
            mi.IsRead = pIsRead;
            mi.IsSend = pIsSend;
            mi.Content = pContent;
            mi.Priorty = .3f;
            mi.MouseClick += new MouseEventHandler(this.MiPnl_MouseClick);
            // Right-click hands the entry to the shared context menu, and the entry's Loading and
            // RemoveElement events set IsLoading here.
            mi.MouseRightClick += msgCM.SetContextMenu;
            mi.RemoveElement += this.MiPnl_RemoveElement;
            mi.Loading += new EventHandler<StateEventArgs>(MiPnl_Loading);

            return mi;
        }

        void MiPnl_Loading(object sender, StateEventArgs e)
        {
            IsLoading = true;
        }

        private void MiPnl_MouseClick(object sender, MouseEventArgs e)
        {
            var miPnl = sender as MessageInfoPnl;
            mcvWin.IsEnabled = true;
            mcvWin.SetContent(miPnl.MsgKey, miPnl.FromId, miPnl.ToId, miPnl.Date, miPnl.Content, miPnl.IsSend);

            // Only an unread received message sends the read request, and IsRead is set at once,
            // so a second click sends nothing.
            if (!miPnl.IsRead && !miPnl.IsSend)
            {
                RWConnection.Write("isReadMsgBoxContent$" + miPnl.MsgKey);
                miPnl.IsRead = true;
            }
        }

        public void InsertMsgBox(string pMsgKey, string pFrom, string pTo, string pContent, DateTime pDate, bool pIsRead, bool pIsSend)
        {
            try
            {
                MessageInfoPnl mi = null;
                lock (messageEntryContainerPnl.Controls)
                {
                    mi = SetMiPnl(0, pMsgKey, pContent, pDate, pFrom, pTo, pIsRead, pIsSend);
                    // The new entry goes in at position 1 of the panel's controls with a temporary
                    // Order of 0; Ordering then renumbers every entry by its position in the list.
                    messageEntryContainerPnl.InsertControl(1, mi);
                    Ordering(messageEntryContainerPnl.Controls);
                }
                OnAddControl(new StateEventArgs(mi));
            }
            catch(Exception)
            {
                return;
            }
        }

        private void MiPnl_RemoveElement(object sender, StateEventArgs e)
        {
            IsLoading = true;
        }

        public void RemoveMsgBox(string pMsgKey)
        {
            try
            {
                MessageInfoPnl msgInfoPnl = null;
                lock (messageEntryContainerPnl.Controls)
                {
                    var controls = messageEntryContainerPnl.Controls;
                    // Finds the first entry with a matching key; if none matches, nothing is
                    // removed, but AddControl is still raised with null.
                    msgInfoPnl = controls.Find(c => c is MessageInfoPnl && (c as MessageInfoPnl).MsgKey == pMsgKey) as MessageInfoPnl;
                    if (msgInfoPnl != null)
                    {
                        messageEntryContainerPnl.RemoveControl(msgInfoPnl);
                        Ordering(messageEntryContainerPnl.Controls);
                    }
                }
                OnAddControl(new StateEventArgs(msgInfoPnl));
            }
            catch(Exception)
            {
                return;
            }
        }

        /// <summary>
        /// Walks the controls in list order and gives each MessageInfoPnl the next number from 0,
        /// skipping other controls, so controls [X, A, B] give A 0 and B 1. Errors during the walk
        /// are ignored, and the scroll thumb is refreshed either way.
        /// </summary>
        private void Ordering(List<Control> pControls)
        {
            lock (pControls)
            {
                try
                {
                    int cnt = 0;
                    foreach (var c in pControls)
                    {
                        if (c is MessageInfoPnl)
                        {
                            (c as MessageInfoPnl).Order = cnt;
                            cnt++;
                        }
                    }
                }
                catch(Exception)
                {
                }
                messageEntryContainerPnl.ScrollMoveThumb(this, null);
            }
        }

        /// <summary>
        /// Counts every control in the panel, not only message entries.
        /// </summary>
        public int GetContainerControlCnt()
        {
            int cnt = 0;
            lock (messageEntryContainerPnl.Controls)
            {
                cnt = messageEntryContainerPnl.Controls.Count;
            }
            return cnt;
        }

        public void SetDisEnabledMoreRead()
        {
            btnReadMore.IsEnabled = false;
        }

        /// <summary>
        /// Creates a new message window for each notice, shows msg for dueTime, and centers it
        /// horizontally along the top edge of this window.
        /// </summary>
        public void NoticeResult(string msg, int dueTime, string effect = "confirm")
        {
            // 메시지윈도우 생성.
            MessageWindow mw = new MessageWindow(dicImage, dicFont, htEffect, true);
            CreateWindow(mw);
            mw.NoticeMsg(msg, dueTime, effect);
            mw.Location2 = Pos + new Vector2(Size.X / 2 - mw.Size.X / 2, 0);
        }

        public void OpenWin()
        {
            IsEnabled = true;
            IsLoading = true;
            // Sets IsLoading and sends the list request with the arguments 1 and 10.
            RWConnection.Write("msgBoxList$" + 1 + "$" + 10);
        }

        public void CloseWin()
        {
            IsEnabled = false;
            // Besides disabling the window, this raises the close-window notification with null
            // arguments.
            OnCloseWindow(null);
        }

        public override void LoadContent()
        {
            base.LoadContent();
            messageEntryContainerPnl.Size = new Vector2(500f, 300f);
            messageEntryContainerPnl.HasScrollBar = true;
            Size = new Vector2(510f, 400f);
            // The shared content viewer is set to open at the top position; list and window sizes
            // are fixed at 500x300 and 510x400.
            mcvWin.StartLocation = Window.WindowLocation.Top;
        }
    }
}
