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
        private Hashtable htEffect;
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

            string SelectedUser = string.Empty;

            lock (deniedUserEntryContainerPnl.Controls)
            {
                // Joins the ids of the ticked rows with "/" placed before each one, so the request
                // body starts with a separator. For example, ticked ids "kim" and "lee" give
                // "/kim/lee", and nothing ticked gives an empty string.
                SelectedUser = deniedUserEntryContainerPnl.Controls.Where(c => c is DeniedUserInfoPnl && (c as DeniedUserInfoPnl).IsSelected).
                             Select(c => (c as DeniedUserInfoPnl).Id).Aggregate("", (a, b) => a + "/" + b);
            }

            // With nothing ticked, no request is sent and the loading state is cleared here.
            // Otherwise IsLoading stays on until the server reply is handled elsewhere.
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
                // The window keeps a single toggle rather than reading the rows, so a second click
                // unticks everything even if some rows were ticked by hand in between.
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

        public void AddDeniedList(string pId)
        {
            try
            {
                if (!string.IsNullOrEmpty(pId))
                {
                    DeniedUserInfoPnl lDuiPnl = null;

                    lock (deniedUserEntryContainerPnl.Controls)
                    {
                        // The same id is never listed twice. A repeated id from the server is
                        // ignored, and no event is raised for it.
                        if (deniedUserEntryContainerPnl.Controls.Count(d => d is DeniedUserInfoPnl && (d as DeniedUserInfoPnl).Id == pId) == 0)
                        {
                            // The new row's order is the number of rows already present, so orders
                            // stay 0..n-1 as long as removals renumber through Ordering.
                            int rCnt = deniedUserEntryContainerPnl.Controls.Count(r => r is DeniedUserInfoPnl);

                            lDuiPnl = SetDuiPnl(rCnt, pId);
                            deniedUserEntryContainerPnl.AddControl(lDuiPnl);
                            deniedUserEntryContainerPnl.ScrollMoveThumb(this, null);
                        }
                    }

                    // The event is raised outside the lock and only when a row was actually
                    // created.
                    if (lDuiPnl != null)
                    {
                        OnAddControl(new StateEventArgs(lDuiPnl));
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure while adding is written to the debug output and swallowed, so a bad
                // entry never stops the rest of the list from loading.
                System.Diagnostics.Debug.WriteLine(e.Message + " / " + e.StackTrace);
            }
        }

        private DeniedUserInfoPnl SetDuiPnl(int cnt, string pId)
        {
            DeniedUserInfoPnl lDui = new DeniedUserInfoPnl(dicImage, dicFont, cnt, pId);
            // Gives the rows a draw priority of .3. The rows are created here, not in the
            // constructor, so each one is built in the same way.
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
                    // Removes at most one row; only the first match for the id is taken.
                    lDui = deniedUserEntryContainerPnl.Controls.Find(c => c is DeniedUserInfoPnl && (c as DeniedUserInfoPnl).Id == pId)
                        as DeniedUserInfoPnl;

                    if (lDui != null)
                    {
                        deniedUserEntryContainerPnl.RemoveControl(lDui);
                        // Renumbers the remaining rows after a removal so their orders, and with
                        // them the alternating row colours, have no gaps.
                        Ordering(deniedUserEntryContainerPnl.Controls);
                    }
                }

                // Raised even when no row matched. In that case the event state holds null.
                OnAddControl(new StateEventArgs(lDui));
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine(e.Message + " / " + e.StackTrace);
            }
        }

        private void Ordering(List<Control> pControls)
        {   // 리스트(panel)의 멤버가 재배치 될 경우, 리스트 멤버 인덱스를 리로드 한다.
            // 즉, 리스트가 줄어들었을 때 남은 리스트 멤버의 인덱스를 정돈한다.
            lock (pControls)
            {
                try
                {
                    int i = 0;
                    // Only DeniedUserInfoPnl rows are counted, so other controls in the panel,
                    // such as the scroll bar, do not shift the numbering. For example, after
                    // removing order 1 from rows 0,1,2, the rows are numbered 0,1.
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

                // Refreshes the scroll thumb, since the list's height changed.
                deniedUserEntryContainerPnl.ScrollMoveThumb(this, null);
            }
        }

        public void NoticeResult(string msg, int dueTime, string effect = "confirm")
        {
            MessageWindow msgWin = new MessageWindow(dicImage, dicFont, htEffect, true);
            CreateWindow(msgWin);
            msgWin.NoticeMsg(msg, dueTime, effect);
            // Centres the notice horizontally over this window, aligned with its top edge.
            msgWin.Location2 = Pos + new Vector2(Size.X / 2 - msgWin.Size.X / 2, 0);
        }

        public void OpenWin()
        {
            IsEnabled = true;
            IsLoading = true;
            // Only asks the server for the list. Rows arrive later through AddDeniedList, and
            // IsLoading stays on until then.
            RWConnection.Write("deniedMsgUserList$", false);
        }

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

            // The panel is sized here, not in the constructor, and is set after base.LoadContent.
            deniedUserEntryContainerPnl.Size = new Vector2(250f, 300f);
            deniedUserEntryContainerPnl.HasScrollBar = true;

            this.Size = new Vector2(260, 400);
            this.Font = dicFont["arial11"];

            // Switching IsActive off and then on makes the property's change handling run even if
            // it was already true.
            IsActive = false; IsActive = true;
        }
        #endregion
    }

    internal class DeniedPhotoUserEntryWindow : Window
    {
        #region 이벤트 핸들러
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
        private bool isAllCheck;
        #endregion

        #region Constructor(생성자)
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

            deniedUserEntryContainerPnl.Size = new Vector2(250f, 300f);
            deniedUserEntryContainerPnl.HasScrollBar = true;

            this.Size = new Vector2(260, 400);
            this.Font = dicFont["arial11"];

            // Switching IsActive off and on forces its change handling to run.
            IsActive = false; IsActive = true;
        }
        #endregion
    }

    /// <summary>
    /// One row of a block list: a checkbox and the blocked id. Clicking anywhere on the row toggles
    /// the checkbox.
    /// </summary>
    internal class DeniedUserInfoPnl : ElementPanel
    {
        #region Field
        private void SetBackColor()
        {
            // Even orders are light gray and odd orders are ghost white, so the colour follows the
            // order and must be refreshed whenever the order changes.
            DefaultBackColor = (Order % 2 == 0) ? Color.LightGray : Color.GhostWhite;
        }
        #endregion

        #region Constructor(생성자)
        public DeniedUserInfoPnl(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont,
            int order, string pDeniedUser)
            : base(dicImage, dicFont)
        {
            this.dicFont = dicFont;

            Order = order;
            Id = pDeniedUser;

            chkSelected = new CheckBox(dicImage, dicFont);
            chkSelected.Location = new Vector2(5, 3);
            chkSelected.Scale2 = new Vector2(.5f, .5f);

            lblDeniedUser = new Label(dicImage, dicFont);
            lblDeniedUser.Location = new Vector2(35, 4);
            lblDeniedUser.Text = pDeniedUser;

            MouseClick += DeniedUserInfoPnl_MouseClick;
            // Clears the checkbox's own click delegate, so that a click inside the row is handled
            // only by the row's toggle and does not flip the box twice.
            chkSelected.MouseClickDele = null;

            this.Controls.Add(chkSelected);
            this.Controls.Add(lblDeniedUser);
        }
        #endregion

        #region Property
        /// <summary>
        /// Hides the base Order, so that every assignment through this type also recolours the row.
        /// </summary>
        public int Order
        {
            get { return base.Order; }
            set
            {
                base.Order = value;

                SetBackColor();
            }
        }

        /// <summary>
        /// The selection is stored only in the checkbox, with no separate field.
        /// </summary>
        public bool IsSelected
        {
            get { return chkSelected.IsChecked; }
            set { chkSelected.IsChecked = value; }
        }

        public string Id { get; set; }
        #endregion

        #region Method
        private void DeniedUserInfoPnl_MouseClick(object sender, MouseEventArgs e)
        {
            chkSelected.IsChecked = !chkSelected.IsChecked;
        }
        #endregion

        #region 등록정보: 그리기 & 로드
        private readonly CheckBox chkSelected;
        private readonly Label lblDeniedUser;
        private Dictionary<string, SpriteFont> dicFont;
        #endregion

        public override void LoadContent()
        {
            base.LoadContent();

            this.Size = new Vector2(229, 20);
        }
    }

    /// <summary>
    /// A message box whose size grows with the text and whose buttons are spread evenly across its
    /// width.
    /// </summary>
    internal class DialogWindow : Window
    {
        #region Constructor(생성자)
        public DialogWindow(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont,
            Hashtable htEffect, MainButton[] btnArr)
            : base(dicImage, dicFont, htEffect)
        {
            HasComboBox = false;

            lblMsg = new Label(dicImage, dicFont);
            lblMsg.Location = new Vector2(5, 5);

            this.btnArr = btnArr;

            Controls.Add(lblMsg);
            Controls.AddRange(this.btnArr);
        }
        #endregion

        #region Property
        public string Msg
        {
            get { return msg; }
            set
            {
                msg = value;
                // Until the constructor has created the label and button array, only the text is
                // stored.
                if (lblMsg != null && btnArr != null)
                {
                    lblMsg.Text = msg;
                    lblMsg.Size = new Vector2((int)lblMsg.Font.MeasureString(lblMsg.Text).X,
                        (int)lblMsg.Font.MeasureString(lblMsg.Text).Y);

                    // The base size is 300x100, and it grows by whatever the label exceeds 290
                    // wide or 50 high. For example, a 350x80 label gives a 360x130 window.
                    Size = new Vector2(300 + (lblMsg.OriginSize.X > 290 ? lblMsg.OriginSize.X - 290 : 0),
                        100 + (lblMsg.OriginSize.Y > 50 ? lblMsg.OriginSize.Y - 50 : 0));

                    for (int i = 0; i < btnArr.Length; i++)
                    {
                        // Each button sits centred in an equal-width column. With a 300-wide
                        // window and 2 buttons, the columns start at 0 and 150.
                        float width = OriginSize.X / btnArr.Length;
                        // Buttons sit at y 60 while the window is at most 100 high. Once the
                        // window grows taller, the buttons move to y 50 plus the extra height.
                        btnArr[i].Location = new Vector2((width - btnArr[i].OriginSize.X) / 2 + i * width + btnArr[i].Center.X, 50 + (OriginSize.Y > 100 ? OriginSize.Y - 100 : 10));
                    }
                }
            }
        }
        #endregion

        #region Method
        public void NoticeMsg(string msg, string effect = "dialog")
        {
            IsEnabled = true;
            // The message is set before the effect plays, so the window is sized before it is
            // shown.
            Msg = msg;
            PlayEffect(effect);
        }
        #endregion

        #region 등록정보: 그리기 & 로드
        private string msg;

        private readonly Label lblMsg;
        private readonly MainButton[] btnArr;
        #endregion

        public override void LoadContent()
        {
            base.LoadContent();

            // The font is assigned only here, and the label is measured with it right away.
            lblMsg.Font = dicFont["arial11"];
            lblMsg.Size = new Vector2((int)lblMsg.Font.MeasureString(lblMsg.Text).X,
                        (int)lblMsg.Font.MeasureString(lblMsg.Text).Y);

            // Every button is shrunk to 80 percent before Msg lays them out, so the layout uses
            // the scaled sizes.
            btnArr.ToList().ForEach(b => { b.Scale2 = new Vector2(.8f, .8f); });

            Msg = "Test msg aaaaaaaaaaaaa\r\naaeeeeeee\r\neeeeee\r\neeeeeeeeeee";
        }
    }

    /// <summary>
    /// A list row showing a folder's name and, optionally, its date.
    /// </summary>
    internal class DirectoryInfoPnl : ElementPanel
    {
        #region Field
        private string value;
        private string createdDate;

        private readonly Label lblTitle;
        private readonly Label lblDirDate;
        #endregion

        #region Constructor(생성자)
        public DirectoryInfoPnl(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont,
            int order, bool isViewDate = true)
            : base(dicImage, dicFont)
        {

            Order = order;

            lblTitle = new Label(dicImage, dicFont);
            lblTitle.Location = new Vector2(30, 5);
            lblTitle.Text = Translation.Trans("empty");
            this.Controls.Add(lblTitle);

            // Without the date, lblDirDate stays null, so CreatedDate must only be set on rows
            // built with isViewDate true.
            if (isViewDate)
            {
                lblDirDate = new Label(dicImage, dicFont);
                lblDirDate.Location = new Vector2(230, 5);
                lblDirDate.Text = "-1/-1/-1";
                this.Controls.Add(lblDirDate);
            }

            BackColor = Color.SlateGray;
            DefaultBackColor =  Color.SlateGray;
            OnCursorBackColor = Color.LightGreen;
        }
        #endregion

        #region Property
        public string DirName { get; set; }
        public string Value
        {
            get { return value; }
            set
            {
                // Keeps the raw value and the label text in step.
                this.value = value;
                lblTitle.Text = value;
            }
        }

        public string CreatedDate
        {
            get { return createdDate; }
            set
            {
                createdDate = value;
                lblDirDate.Text = value;
            }
        }
        #endregion

        public override void LoadContent()
        {
            base.LoadContent();

            this.Size = new Vector2(468, 30);
        }
    }
}
