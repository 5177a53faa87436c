/*
 * Shows the list of users whose photos are blocked and lets the player tick rows and ask the
 * server to allow them again. OpenWin marks the window as loading and sends the list request; rows
 * then arrive one at a time through AddDeniedList. RemoveDeniedList drops a row, and Ordering
 * renumbers the rows that remain. Every read or change of the row list locks the container panel's
 * Controls, so additions, removals and selection reads do not interleave. Both adding and removing
 * raise AddControl.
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
    internal class DeniedPhotoUserEntryWindow : Window
    {
        #region 이벤트 핸들러
        /// <summary>
        /// Raised for additions and removals alike; the state is the affected row, or null when a
        /// removal found no match.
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
        /// Changed only by Check all, so it can disagree with rows ticked by hand; the next press
        /// then sets every row to the opposite of this flag, not of the rows.
        /// </summary>
        private bool isAllCheck;
        #endregion

        #region Constructor(생성자)
        /// <summary>
        /// Only positions and colours are set here; the panel's size and scroll bar are set in
        /// LoadContent, which has to run before the list is usable.
        /// </summary>
        public DeniedPhotoUserEntryWindow(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont,
            Hashtable htEffect)
            : base(dicImage, dicFont, htEffect)
        {
            this.dicImage = dicImage;
            this.dicFont = dicFont;

            HasComboBox = true;
            HasCloseWin = true;
            Text = Translation.Trans("Photo block list");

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
            // After a request has been sent, IsLoading stays set; this class clears it only when
            // nothing was ticked.
            IsLoading = true;

            string SelectedUser = string.Empty;

            lock (deniedUserEntryContainerPnl.Controls)
            {
                // Joins the ticked ids with a leading "/" before each one. For example, "kim" and
                // "lee" give "/kim/lee".
                SelectedUser = deniedUserEntryContainerPnl.Controls.Where(c => c is DeniedUserInfoPnl && (c as DeniedUserInfoPnl).IsSelected).
                             Select(c => (c as DeniedUserInfoPnl).Id).Aggregate("", (a, b) => a + "/" + b);
            }

            // With nothing ticked, no request is sent and the loading state is cleared at once.
            if (!string.IsNullOrEmpty(SelectedUser))
            {
                // The message includes the leading "/", so the server receives
                // "allowDeniedPhotoList$/kim/lee".
                RWConnection.Write("allowDeniedPhotoList$" + SelectedUser, false);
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
                // A single toggle flips every row together, whatever each row's current state is.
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
        /// Null or empty ids are ignored, and any exception is only written to debug output.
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
                        // Duplicate ids are ignored, and no event is raised for them.
                        if (deniedUserEntryContainerPnl.Controls.Count(d => d is DeniedUserInfoPnl && (d as DeniedUserInfoPnl).Id == pId) == 0)
                        {
                            // The new row takes the next order after the existing rows.
                            int rCnt = deniedUserEntryContainerPnl.Controls.Count(r => r is DeniedUserInfoPnl);

                            // With three rows already present, rCnt is 3 and the new row gets
                            // order 3; the scroll thumb is updated after the row is added.
                            lDuiPnl = SetDuiPnl(rCnt, pId);
                            deniedUserEntryContainerPnl.AddControl(lDuiPnl);
                            deniedUserEntryContainerPnl.ScrollMoveThumb(this, null);
                        }
                    }

                    if (lDuiPnl != null)
                    {
                        OnAddControl(new StateEventArgs(lDuiPnl));
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine(e.Message + " / " + e.StackTrace);
            }
        }

        /// <summary>
        /// The row's content is loaded here, at priority 0.3, before it is added to the panel.
        /// </summary>
        private DeniedUserInfoPnl SetDuiPnl(int cnt, string pId)
        {
            DeniedUserInfoPnl lDui = new DeniedUserInfoPnl(dicImage, dicFont, cnt, pId);
            lDui.Priorty = .3f;
            lDui.LoadContent();

            return lDui;
        }

        public void RemoveDeniedList(string pId)
        {
            try
            {
                DeniedUserInfoPnl lDui = null;

                lock (deniedUserEntryContainerPnl.Controls)
                {
                    // Only the first row with a matching id is removed.
                    lDui = deniedUserEntryContainerPnl.Controls.Find(c => c is DeniedUserInfoPnl && (c as DeniedUserInfoPnl).Id == pId)
                        as DeniedUserInfoPnl;

                    if (lDui != null)
                    {
                        deniedUserEntryContainerPnl.RemoveControl(lDui);
                        // Ordering locks the same list again; C# locks are re-entrant on the same
                        // thread, so this nested lock does not block.
                        Ordering(deniedUserEntryContainerPnl.Controls);
                    }
                }

                // Raised even when no row matched, with null as the state.
                OnAddControl(new StateEventArgs(lDui));
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine(e.Message + " / " + e.StackTrace);
            }
        }

        /// <summary>
        /// Orders 0, 1 and 2 become 0 and 2 after the middle row is removed, and are renumbered
        /// here to 0 and 1.
        /// </summary>
        private void Ordering(List<Control> pControls)
        {   // 리스트(panel)의 멤버가 재배치 될 경우, 리스트 멤버 인덱스를 리로드 한다.
            // 즉, 리스트가 줄어들었을 때 남은 리스트 멤버의 인덱스를 정돈한다.
            lock (pControls)
            {
                try
                {
                    int i = 0;
                    // Renumbers from 0, counting only DeniedUserInfoPnl rows, so the alternating
                    // colours stay in step.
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
        /// The message is a child of this window, centred horizontally along its top edge.
        /// </summary>
        public void NoticeResult(string msg, int dueTime, string effect = "confirm")
        {
            MessageWindow msgWin = new MessageWindow(dicImage, dicFont, htEffect, true);
            CreateWindow(msgWin);
            msgWin.NoticeMsg(msg, dueTime, effect);
            msgWin.Location2 = Pos + new Vector2(Size.X / 2 - msgWin.Size.X / 2, 0);
        }

        public void OpenWin()
        {
            IsEnabled = true;
            IsLoading = true;
            // Requests the photo block list. Rows are filled in later by AddDeniedList.
            RWConnection.Write("deniedPhotoUserList$", false);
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

            // The panel starts at y 35 and is 300 high, so it ends at 335, above the buttons at y
            // 350 inside the 400-high window.
            deniedUserEntryContainerPnl.Size = new Vector2(250f, 300f);
            deniedUserEntryContainerPnl.HasScrollBar = true;

            this.Size = new Vector2(260, 400);
            // The "arial11" font must already be in dicFont; Game1.LoadContent adds it.
            this.Font = dicFont["arial11"];

            // Switching IsActive off and on forces its change handling to run.
            IsActive = false; IsActive = true;
        }
        #endregion
    }
}
