/*
 * Shows the users whose messages are blocked and lets the user unblock some of them. OpenWin asks
 * the connection for the list with "deniedMsgUserList$", and AddDeniedList puts each id into the
 * panel as one DeniedUserInfoPnl row, skipping ids already listed. RemoveDeniedList takes a row
 * out and renumbers the rest. Allow sends the checked ids back in one "allowDeniedMsgList$"
 * message, and Check all flips every row. Each method that reads or changes the rows locks the
 * panel's Controls list, and each add or remove is then reported through the AddControl event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Holdem.Controls;
using Holdem.Collections;

namespace Holdem.UI
{
    internal class DeniedMsgUserEntryWindow : Window
    {
        #region 이벤트 핸들러
        /// <summary>
        /// Raised after AddDeniedList or RemoveDeniedList has run, carrying the row it handled in a
        /// StateEventArgs.
        /// </summary>
        public event EventHandler<StateEventArgs> AddControl;
        protected virtual void OnAddControl(StateEventArgs e)
        {
            EventHandler<StateEventArgs> handler = AddControl;
            if (handler != null) handler(this, e);
        }
        #endregion

        #region Field
        private MainButton btnCheckAll;
        private MainButton btnAllow;
        private global::Holdem.Controls.Panel deniedUserEntryContainerPnl;
        private Dictionary<string, Texture2D> dicImage;
        private Dictionary<string, SpriteFont> dicFont;
        /// <summary>
        /// Kept only for the MessageWindow that NoticeResult opens; the base window itself is given
        /// null instead.
        /// </summary>
        private Hashtable htEffect;
        /// <summary>
        /// Each Check all click flips this flag and then sets every row to it. So clicks take turns
        /// between ticking and clearing all rows, whatever rows were ticked by hand in between.
        /// </summary>
        private bool isAllCheck;
        #endregion

        #region Constructor(생성자)
        public DeniedMsgUserEntryWindow(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont,
            Hashtable htEffect)
            : base(dicImage, dicFont, null)
        {
            this.dicImage = dicImage;
            this.dicFont = dicFont;
            this.htEffect = htEffect;

            HasComboBox = true;
            HasCloseWin = true;
            Text = Translation.Trans("Message block ID list");

            deniedUserEntryContainerPnl = new global::Holdem.Controls.Panel(dicImage, dicFont);
            deniedUserEntryContainerPnl.Location = new Vector2(5, 35);
            deniedUserEntryContainerPnl.Name = "deniedUserEntryContainerPnl";
            deniedUserEntryContainerPnl.BackColor = Color.White;
            deniedUserEntryContainerPnl.DefaultBackColor = Color.White;
            deniedUserEntryContainerPnl.OnCursorBackColor = Color.White;

            btnAllow = new MainButton(dicImage, dicFont);
            btnAllow.Location = new Vector2(5, 350);
            btnAllow.Text = "Allow";
            btnAllow.MouseClick += BtnAllow_MouseClick;

            btnCheckAll = new MainButton(dicImage, dicFont);
            btnCheckAll.Location = new Vector2(100, 350);
            btnCheckAll.Text = "Check all";
            btnCheckAll.MouseClick += BtnCheckAll_MouseClick;

            Controls.Add(deniedUserEntryContainerPnl);
            Controls.Add(btnAllow);
            Controls.Add(btnCheckAll);
        }
        #endregion

        #region Method
        void BtnAllow_MouseClick(object sender, MouseEventArgs e)
        {
            IsLoading = true;

            // Builds "/" before each checked id. For example, ids "a1" and "b2" give "/a1/b2", so
            // the message sent is "allowDeniedMsgList$/a1/b2".
            string SelectedUser = string.Empty;

            lock (deniedUserEntryContainerPnl.Controls)
            {
                SelectedUser = deniedUserEntryContainerPnl.Controls.Where(c => c is DeniedUserInfoPnl && (c as DeniedUserInfoPnl).IsSelected).
                             Select(c => (c as DeniedUserInfoPnl).Id).Aggregate("", (a, b) => a + "/" + b);
            }

            // With nothing checked, no request goes out, so the loading state set above is cleared
            // again at once.
            if (!string.IsNullOrEmpty(SelectedUser))
            {
                RWConnection.Write("allowDeniedMsgList$" + SelectedUser, false);
            }
            else
            {
                IsLoading = false;
            }
        }

        void BtnCheckAll_MouseClick(object sender, MouseEventArgs e)
        {
            lock (deniedUserEntryContainerPnl.Controls)
            {
                isAllCheck = !isAllCheck;
                foreach (Control c in deniedUserEntryContainerPnl.Controls)
                {
                    if (c is DeniedUserInfoPnl)
                    {
                        (c as DeniedUserInfoPnl).IsSelected = isAllCheck;
                    }
                }
            }
        }

        /// <summary>
        /// Adds a row for pId unless pId is null or empty or a row with that id already exists, so
        /// a repeated id never makes a second entry.
        /// </summary>
        public void AddDeniedList(string pId)
        {
            try
            {
                if (!string.IsNullOrEmpty(pId))
                {
                    DeniedUserInfoPnl lDuiPnl = null;

                    lock (deniedUserEntryContainerPnl.Controls)
                    {
                        if (deniedUserEntryContainerPnl.Controls.Count(d => d is DeniedUserInfoPnl && (d as DeniedUserInfoPnl).Id == pId) == 0)
                        {
                            // The new row's order is the number of rows already there. For
                            // example, the fourth row gets 3, which gives it the next colour in
                            // the stripes.
                            int rCnt = deniedUserEntryContainerPnl.Controls.Count(r => r is DeniedUserInfoPnl);

                            lDuiPnl = SetDuiPnl(rCnt, pId);
                            deniedUserEntryContainerPnl.AddControl(lDuiPnl);
                            deniedUserEntryContainerPnl.ScrollMoveThumb(this, null);
                        }
                    }

                    // The event is raised outside the lock and only when a row was really added.
                    if (lDuiPnl != null)
                    {
                        OnAddControl(new StateEventArgs(lDuiPnl));
                    }
                }
            }
            catch (Exception e)
            {
                // A failure is only written to the debug output; the rows stay as they were when
                // it happened.
                System.Diagnostics.Debug.WriteLine(e.Message + " / " + e.StackTrace);
            }
        }

        /// <summary>
        /// Builds a row with the given order and id and runs its LoadContent before returning it,
        /// which gives it its 229 by 20 size.
        /// </summary>
        private DeniedUserInfoPnl SetDuiPnl(int cnt, string pId)
        {
            DeniedUserInfoPnl lDui = new DeniedUserInfoPnl(dicImage, dicFont, cnt, pId);
            lDui.Priorty = .3f;
            lDui.LoadContent();

            return lDui;
        }

        /// <summary>
        /// Removes the row with pId if one exists and renumbers the rows left. The event is raised
        /// after the lock whether or not a row was found.
        /// </summary>
        public void RemoveDeniedList(string pId)
        {
            try
            {
                DeniedUserInfoPnl lDui = null;

                lock (deniedUserEntryContainerPnl.Controls)
                {
                    lDui = deniedUserEntryContainerPnl.Controls.Find(c => c is DeniedUserInfoPnl && (c as DeniedUserInfoPnl).Id == pId)
                        as DeniedUserInfoPnl;

                    if (lDui != null)
                    {
                        deniedUserEntryContainerPnl.RemoveControl(lDui);
                        // Ordering locks the same list again, which a C# lock allows on the thread
                        // that already holds it.
                        Ordering(deniedUserEntryContainerPnl.Controls);
                    }
                }

                OnAddControl(new StateEventArgs(lDui));
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine(e.Message + " / " + e.StackTrace);
            }
        }

        /// <summary>
        /// Numbers the remaining rows 0, 1, 2 in list order, and the Order setter recolours each
        /// one. So after the middle row of rows 0, 1, 2 is removed, the last row becomes 1, and the
        /// light gray and white stripes alternate again.
        /// </summary>
        private void Ordering(List<Control> pControls)
        {   // 리스트(panel)의 멤버가 재배치 될 경우, 리스트 멤버 인덱스를 리로드 한다.
            // 즉, 리스트가 줄어들었을 때 남은 리스트 멤버의 인덱스를 정돈한다.
            lock (pControls)
            {
                try
                {
                    int i = 0;
                    foreach (Control c in pControls)
                    {
                        if (c is DeniedUserInfoPnl)
                        {
                            (c as DeniedUserInfoPnl).Order = i;
                            i++;
                        }
                    }
                }
                catch (Exception)
                {
                }

                deniedUserEntryContainerPnl.ScrollMoveThumb(this, null);
            }
        }

        /// <summary>
        /// Opens a MessageWindow for dueTime with the given sound and centres it across this
        /// window's top edge. For example, a 260 wide window and a 200 wide message give an offset
        /// of 30.
        /// </summary>
        public void NoticeResult(string msg, int dueTime, string effect = "confirm")
        {
            MessageWindow msgWin = new MessageWindow(dicImage, dicFont, htEffect, true);
            CreateWindow(msgWin);
            msgWin.NoticeMsg(msg, dueTime, effect);
            msgWin.Location2 = Pos + new Vector2(Size.X / 2 - msgWin.Size.X / 2, 0);
        }

        /// <summary>
        /// Shows the window in its loading state and requests the list from the connection; rows
        /// are then added through AddDeniedList.
        /// </summary>
        public void OpenWin()
        {
            IsEnabled = true;
            IsLoading = true;
            RWConnection.Write("deniedMsgUserList$", false);
        }

        /// <summary>
        /// Hides the window and raises the close event with null arguments.
        /// </summary>
        public void CloseWin()
        {
            IsEnabled = false;
            OnCloseWindow(null);
        }
        #endregion

        #region 등록정보: 그리기 & 로드
        public override void LoadContent()
        {
            base.LoadContent();

            // The 250 by 300 panel at (5, 35) ends at y 335, above the buttons at y 350, inside
            // the 260 by 400 window.
            deniedUserEntryContainerPnl.Size = new Vector2(250f, 300f);
            deniedUserEntryContainerPnl.HasScrollBar = true;

            this.Size = new Vector2(260, 400);
            this.Font = dicFont["arial11"];

            IsActive = false; IsActive = true;
        }
        #endregion
    }
}
