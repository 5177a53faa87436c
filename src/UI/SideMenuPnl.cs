/*
 * Builds a vertical side menu of buttons that do no work themselves: each click handler only
 * raises a matching public event with null arguments, so whatever owns the panel must subscribe to
 * act. The maximize/minimize icon is the one stateful control: clicking it flips IsFullScreen,
 * whose setter swaps the icon's sprite region, and then raises SetFullScreen carrying the new
 * value. NoticeNewMsg restyles the message-list button from an unread count supplied by the
 * caller. Update watches MainActivity.IsAutoOpenWallet and opens the wallet once per panel
 * instance.
 */
namespace Holdem.UI
{
    using System;
    using System.Collections.Generic;

    using Holdem.Controls;
    
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// Main Menu Panel
    /// : Full Screen
    /// : Msg Send
    /// : Refresh
    /// : Payment
    /// - Photo Upload
    /// : Log Viewer?
    /// : Option
    /// : cashier
    /// : history
    /// </summary>
    class SideMenuPnl : GamePanel
    {
        /// <summary>
        /// Backing field for IsFullScreen; assign through the property so the icon's source
        /// rectangle stays in step.
        /// </summary>
        bool isFullScreen;
        /// <summary>
        /// Its source rectangle is a 50x40 window into the "maxMinIcon" texture, and IsFullScreen
        /// moves it between x=0 and x=50.
        /// </summary>
        ImageButton imgBtnMaxMin;

        MainButton btnCashier; // cashier
        MainButton btnPhotoUp;
        MainButton btnOption;
        MainButton btnRefresh; // refresh
        MainButton btnWallet; // world pay
        MainButton btnLogViewer;
        MainButton btnMsgEntry; // message send
        MainButton btnMsgSend;

        /// <summary>
        /// Both dictionaries are kept and shared with every button built in the constructor.
        /// </summary>
        Dictionary<string, Texture2D> dicImage;
        Dictionary<string, SpriteFont> dicFont;

        /// <summary>
        /// Raised by the Wallet button and also by the one-time automatic open in Update.
        /// </summary>
        public event EventHandler OpenWallet;
        /// <summary>
        /// Each raiser below follows the same pattern: with no subscribers the null check makes the
        /// click do nothing, and derived classes may override to intercept.
        /// </summary>
        protected virtual void OnOpenWallet(EventArgs e)
        {
            if (OpenWallet != null)
                OpenWallet(this, e);
        }

        public event EventHandler OpenMsgSendWin;
        protected virtual void OnOpenMsgSendWin(EventArgs e)
        {
            if (OpenMsgSendWin != null)
                OpenMsgSendWin(this, e);
        }

        public event EventHandler OpenMsgEntryViewerWin;
        protected virtual void OnOpenMsgEntryViewerWin(EventArgs e)
        {
            if (OpenMsgEntryViewerWin != null)
                OpenMsgEntryViewerWin(this, e);
        }

        public event EventHandler OpenLogViewer;
        protected virtual void OnOpenLogViewer(EventArgs e)
        {
            if (OpenLogViewer != null)
                OpenLogViewer(this, e);
        }

        public event EventHandler RefreshCredit;
        protected virtual void OnRefreshCredit(EventArgs e)
        {
            if (RefreshCredit != null)
                RefreshCredit(this, e);
        }

        public event EventHandler OpenOptionWin;
        protected virtual void OnOpenOptionWin(EventArgs e)
        {
            if (OpenOptionWin != null)
                OpenOptionWin(this, e);
        }

        public event EventHandler OpenCashierWin;
        protected virtual void OnOpenCashierWin(EventArgs e)
        {
            if (OpenCashierWin != null)
                OpenCashierWin(this, e);
        }

        /// <summary>
        /// The only event that carries data: Flag holds the full-screen state after the toggle, not
        /// before.
        /// </summary>
        public event EventHandler<BooleanEventArgs> SetFullScreen;
        protected virtual void OnSetFullScreen(BooleanEventArgs e)
        {
            if (SetFullScreen != null)
                SetFullScreen(this, e);
        }

        public event EventHandler OpenPhotoUploadWin;
        protected virtual void OnOpenPhotoUploadWin(EventArgs e)
        {
            if (OpenPhotoUploadWin != null)
                OpenPhotoUploadWin(this, e);
        }

        /// <summary>
        /// Example: setting true selects SrcRect (50, 0, 50, 40) and setting false selects (0, 0,
        /// 50, 40); the null check lets the value be stored even when no icon exists.
        /// </summary>
        public bool IsFullScreen
        {
            get { return this.isFullScreen; }
            set 
            {
                this.isFullScreen = value;
                if (this.imgBtnMaxMin != null)
                    this.imgBtnMaxMin.SrcRect = new Rectangle(isFullScreen?50:0, 0, 50, 40);
            }
        }

        /// <summary>
        /// Buttons sit in one column at x=10, 50 pixels apart from y=100 to y=500, with no button
        /// at y=200. All get DarkKhaki backgrounds and labels passed through Translation.Trans, and
        /// each is added to Controls so the base panel handles it.
        /// </summary>
        public SideMenuPnl(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
        {
            this.dicImage = dicImage;
            this.dicFont = dicFont;
            this.imgBtnMaxMin = new ImageButton(dicImage, "maxMinIcon", new Rectangle(0, 0, 50, 40));
            this.imgBtnMaxMin.Location = new Vector2(30, 50);
            this.imgBtnMaxMin.MouseClick += new MouseEventHandler(ImgBtnMaxMin_MouseClick);

            this.btnMsgEntry = new MainButton(dicImage, dicFont);
            // This position and the matching text and color are restored by NoticeNewMsg(0).
            this.btnMsgEntry.Location = new Vector2(10, 100);
            this.btnMsgEntry.Text = Translation.Trans("Message\r\nList");
            this.btnMsgEntry.BackColor = Color.DarkKhaki;
            this.btnMsgEntry.MouseClick += new MouseEventHandler(BtnMsgEntry_MouseClick);

            this.btnMsgSend = new MainButton(dicImage, dicFont);
            this.btnMsgSend.Location = new Vector2(10, 150);
            this.btnMsgSend.Text = Translation.Trans("Write\r\nMessage");
            this.btnMsgSend.BackColor = Color.DarkKhaki;
            this.btnMsgSend.MouseClick += new MouseEventHandler(BtnMsgSend_MouseClick);
            
            this.btnRefresh = new MainButton(dicImage, dicFont);
            this.btnRefresh.Location = new Vector2(10, 250);
            this.btnRefresh.Text = Translation.Trans("Refresh");
            this.btnRefresh.BackColor = Color.DarkKhaki;
            this.btnRefresh.MouseClick += new MouseEventHandler(BtnRefresh_MouseClick);

            this.btnPhotoUp = new MainButton(dicImage, dicFont);
            this.btnPhotoUp.Location = new Vector2(10, 300);
            this.btnPhotoUp.Text = Translation.Trans("Photo");
            this.btnPhotoUp.BackColor = Color.DarkKhaki;
            this.btnPhotoUp.MouseClick += new MouseEventHandler(BtnPhotoUp_MouseClick);

            this.btnLogViewer = new MainButton(dicImage, dicFont);
            this.btnLogViewer.Location = new Vector2(10, 350);
            this.btnLogViewer.Text = Translation.Trans("History");
            this.btnLogViewer.BackColor = Color.DarkKhaki;
            this.btnLogViewer.MouseClick += new MouseEventHandler(this.BtnLogViewer_MouseClick);

            this.btnOption = new MainButton(dicImage, dicFont);
            this.btnOption.Location = new Vector2(10, 400);
            this.btnOption.Text = Translation.Trans("Option");
            this.btnOption.BackColor = Color.DarkKhaki;
            this.btnOption.MouseClick += new MouseEventHandler(this.BtnOption_MouseClick);

            this.btnCashier = new MainButton(dicImage, dicFont);
            this.btnCashier.Location = new Vector2(10, 450);
            this.btnCashier.Text = Translation.Trans("Cashier");
            this.btnCashier.BackColor = Color.DarkKhaki;
            this.btnCashier.MouseClick += new MouseEventHandler(this.BtnCashier_MouseClick);

            this.btnWallet = new MainButton(dicImage, dicFont);
            this.btnWallet.Location = new Vector2(10, 500);
            this.btnWallet.Text = Translation.Trans("Wallet");
            this.btnWallet.BackColor = Color.DarkKhaki;
            this.btnWallet.MouseClick += new MouseEventHandler(this.BtnWallet_MouseClick);

            // The order of Controls.Add calls differs from the vertical order, which is set only
            // by each Location.
            this.Controls.Add(imgBtnMaxMin);

            #region cashier/order history
            this.Controls.Add(btnCashier);
            #endregion//cashier/order history

            #region phote upload
            this.Controls.Add(btnPhotoUp);
            #endregion//phote upload

            #region option
            this.Controls.Add(btnOption);
            #endregion//option

            #region refresh credit
            this.Controls.Add(this.btnRefresh);
            #endregion//refresh credit

            #region world pay
            this.Controls.Add(btnWallet);
            #endregion//world pay

            #region log viewer
            this.Controls.Add(this.btnLogViewer);
            #endregion//log viewer

            #region Message Page
            this.Controls.Add(this.btnMsgEntry);
            this.Controls.Add(this.btnMsgSend);
            #endregion//Message Page

        }

        /// <summary>
        /// Handlers pass null as EventArgs, so subscribers must not read members of e.
        /// </summary>
        void BtnMsgSend_MouseClick(object sender, MouseEventArgs e)
        {
            this.OnOpenMsgSendWin(null);
        }

        void BtnMsgEntry_MouseClick(object sender, MouseEventArgs e)
        {
            this.OnOpenMsgEntryViewerWin(null);

            // click를 두번 해야 메세지 window에서 뜨는 것을 방지 하기 위한 임시코드
            this.NoticeNewMsg(0);
        }

        void BtnLogViewer_MouseClick(object sender, MouseEventArgs e)
        {
            this.OnOpenLogViewer(null);
        }

        void BtnRefresh_MouseClick(object sender, MouseEventArgs e)
        {
            this.OnRefreshCredit(null);
        }

        void BtnWallet_MouseClick(object sender, MouseEventArgs e)
        {
            this.OnOpenWallet(null);
        }

        void BtnOption_MouseClick(object sender, MouseEventArgs e)
        {
            this.OnOpenOptionWin(null);
        }

        void BtnPhotoUp_MouseClick(object sender, MouseEventArgs e)
        {
            this.OnOpenPhotoUploadWin(null);
        }

        void BtnCashier_MouseClick(object sender, MouseEventArgs e)
        {
            this.OnOpenCashierWin(null);
        }

        /// <summary>
        /// The property is set before the event is built so both the icon and Flag reflect the new
        /// state.
        /// </summary>
        void ImgBtnMaxMin_MouseClick(object sender, MouseEventArgs e)
        {
            this.IsFullScreen = !this.IsFullScreen;

            BooleanEventArgs e1 = new BooleanEventArgs();
            e1.Flag = IsFullScreen;
            this.OnSetFullScreen(e1);
        }

        /// <summary>
        /// Any nonzero count, negative included, takes the highlighted branch. Example: cntMsg=3
        /// gives the translated "New Message" followed by a line break and " (3)", red background
        /// and yellow text.
        /// </summary>
        public void NoticeNewMsg(int cntMsg)
        {
            if (cntMsg == 0)
            {
                this.btnMsgEntry.Text = Translation.Trans("Message\r\nList");
                this.btnMsgEntry.BackColor = Color.DarkKhaki;
                this.btnMsgEntry.FontColor = Color.White;
                // Resetting Scale2 and Location undoes the widening and left shift applied in the
                // other branch.
                this.btnMsgEntry.Scale2 = new Vector2(1f, 1f);
                this.btnMsgEntry.Location = new Vector2(10, 100);
            }
            else
            {
                this.btnMsgEntry.Text = Translation.Trans("New Message") + "\r\n (" + cntMsg + ")";
                this.btnMsgEntry.BackColor = Color.Red;
                this.btnMsgEntry.FontColor = Color.Yellow;
                // Stretches the button to 1.6 times its width, and the next line shifts it left by
                // the added 0.4 of Size.X so the wider button still fits near the panel; with a
                // width of 60 it would move to x = 10 - 24 = -14.
                this.btnMsgEntry.Scale2 = new Vector2(1.6f, 1f);
                this.btnMsgEntry.Location = new Vector2(10 - this.btnMsgEntry.Size.X*0.4f, 100);
            }
        }

        /// <summary>
        /// The panel's size is fixed at 80x720 after the base content load.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();
            this.Size = new Vector2(80, 720);
        }

        /// <summary>
        /// Latch that limits the automatic wallet opening to the first qualifying Update.
        /// </summary>
        bool isWallet = false;
        public override void Update(Rectangle mouseRect, GameTime gameTime)
        {
            base.Update(mouseRect, gameTime);

            // 로그인시 바로 open wallet
            if (!this.isWallet && MainActivity.IsAutoOpenWallet)
            {
                this.isWallet = true;
                this.BtnWallet_MouseClick(this, null);
            }
        }
    }

}
