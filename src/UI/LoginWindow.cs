/*
 * Login window with id and password boxes, a save-id check box, login, guest and quit buttons,
 * links that open web pages, and a notice panel. A login click disables the button and strips
 * separator characters from the id and password. It then sends "login#id#pwd" through
 * RWConnection, and the button comes back on only through SetEnableLoginBtn. The first Update in
 * which the window is enabled sends one version report, and isConnected stops it from repeating.
 * ClickOK handlers are attached directly to the login button's MouseClick, so they run on the same
 * click as the login send.
 */
using Android.OS;
using System;
using System.Collections.Generic;
using System.Linq;
using Holdem.Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Holdem.UI
{
    class LoginWindow : Window
    {
        public event EventHandler Quit;
        public event EventHandler OpenGuestWindow;

        protected virtual void OnOpenGuestWindow(EventArgs e)
        {
            EventHandler handler = OpenGuestWindow;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// btnLogin is null until the constructor body builds it. A handler added before then goes
        /// only into clickOKEventDele and is never attached to the button.
        /// </summary>
        public event MouseEventHandler ClickOK
        {
            add
            {
                clickOKEventDele += value;

                if (btnLogin != null)
                {
                    btnLogin.MouseClick += value;
                }
            }
            remove
            {
                clickOKEventDele -= value;

                if (btnLogin != null)
                {
                    btnLogin.MouseClick -= value;
                }
            }
        }


        #region Property
        bool isLogin = false;
        public bool IsLogin
        {
            get { return isLogin; }
            set { isLogin = value; }
        }

        /// <summary>
        /// Returns an empty string rather than null when the box text is null or empty.
        /// </summary>
        public string Id
        {
            get
            {
                if (!string.IsNullOrEmpty(txtId.Text))
                    return txtId.Text;
                else
                    return string.Empty;
            }
            set { txtId.SetTypedText(value); }
        }

        public bool IsSaveIdChecked
        {
            get { return chkSaveId.IsChecked; }
            set { chkSaveId.IsChecked = value; }
        }

        #endregion Property

        MouseEventHandler clickOKEventDele;
        private readonly Label lblId;
        private readonly TextBox txtId;
        private readonly Label lblPwd;
        private readonly TextBox txtPwd;
        private readonly Label lblNotice;
        private readonly Panel pnlNotice;
        private readonly MainButton btnLogin;
        private readonly MainButton btnGuest;
        private readonly CheckBox chkSaveId;
        private readonly LabelButton lBtnSignUp;
        private readonly LabelButton lBtnFindId;
        private readonly LabelButton lBtnFindPwd;
        private readonly MainButton btnQuit;

        /// <summary>
        /// Set on the first enabled Update so that the version report is sent only once per window.
        /// </summary>
        private bool isConnected = false;

        public LoginWindow(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
            : base(dicImage, dicFont)
        {
            HasComboBox = true;

            lblId = new Label(dicImage, dicFont);
            lblId.Location = new Vector2(5, 60);
            lblId.Text = Translation.Trans("Identification") + " : ";

            txtId = new TextBox(dicImage, dicFont, "arial10");
            txtId.Location = new Vector2(110, 60);
            txtId.MaxChar = 15;
            // The input dialog takes its title from Name and cuts the typed line to MaxChar.
            // ActivityTests shows the title "ID" and 20 letters cut to 15.
            txtId.Name = "ID";
            chkSaveId = new CheckBox(dicImage, dicFont);
            chkSaveId.Text = Translation.Trans("Save") + " ID";
            chkSaveId.Location = new Vector2(220, 60);
            lblPwd = new Label(dicImage, dicFont);
            lblPwd.Location = new Vector2(5, 95);
            lblPwd.Text = Translation.Trans("Password") + " : ";

            txtPwd = new TextBox(dicImage, dicFont, "arial10");
            txtPwd.Location = new Vector2(110, 95);
            txtPwd.IsPassword = true;
            txtPwd.MaxChar = 15;
            // Here the dialog title is the translated word for Password, not a fixed string.
            txtPwd.Name = Translation.Trans("Password");

            btnLogin = new MainButton(dicImage, dicFont);
            btnLogin.Location = new Vector2(240, 90);
            btnLogin.Text = Translation.Trans("Log in");

            btnLogin.MouseClick += BtnLogin_MouseClick;
            btnGuest = new MainButton(dicImage, dicFont);
            btnGuest.Location = new Vector2(350, 90);
            btnGuest.Text = Translation.Trans("Guest");
            // OpenGuestWindow is raised before "createGuest$" is sent.
            btnGuest.MouseClick += (s, e) =>
                {
                    OnOpenGuestWindow(null);
                    RWConnection.Write("createGuest$", true);
                };

            lblNotice = new Label(dicImage, dicFont);
            lblNotice.Location = new Vector2(5, 5);
            pnlNotice = new Panel(dicImage, dicFont);
            pnlNotice.DefaultBackColor = Color.GhostWhite;
            pnlNotice.Controls.Add(lblNotice);
            pnlNotice.Location = new Vector2(5, 130);

            lBtnSignUp = new LabelButton(dicImage, dicFont);
            lBtnSignUp.Location = new Vector2(20, 10);
            lBtnSignUp.Text = Translation.Trans("SIGN UP");
            lBtnSignUp.FontColor = Color.Yellow;
            lBtnSignUp.HasShadow = true;
            lBtnSignUp.MouseClick += (s, e) =>
            {
                // The page gets the game's language as the lang query. The other two links pass no
                // language.
                Game1.OpenWebPage(WebSite.HomePage + "CreateUser.aspx?lang=" + Game1.EnvLanguage);
            };
            lBtnFindId = new LabelButton(dicImage, dicFont);
            lBtnFindId.Text = Translation.Trans("FIND ID");
            lBtnFindId.FontColor = Color.Yellow;
            lBtnFindId.HasShadow = true;
            lBtnFindId.MouseClick += (s, e) =>
            {
                Game1.OpenWebPage(WebSite.HomePage + "FindId.aspx");
            };
            lBtnFindPwd = new LabelButton(dicImage, dicFont);
            lBtnFindPwd.Text = Translation.Trans("FIND PASSWORD");
            lBtnFindPwd.FontColor = Color.Yellow;
            lBtnFindPwd.HasShadow = true;
            lBtnFindPwd.MouseClick += (s, e) =>
            {
                Game1.OpenWebPage(WebSite.HomePage + "FindPwd.aspx");
            };

            btnQuit = new MainButton(dicImage, dicFont);
            btnQuit.Location = new Vector2(390, 2);
            btnQuit.Text = Translation.Trans("Quit");
            btnQuit.BackColor = Color.Tomato;
            btnQuit.MouseClick += (s, e) =>
                {
                    Quit(null, null);
                };

            this.Controls.Add(lblId);
            this.Controls.Add(txtId);
            this.Controls.Add(lblPwd);
            this.Controls.Add(txtPwd);
            this.Controls.Add(btnLogin);
            this.Controls.Add(btnGuest);
            this.Controls.Add(pnlNotice);
            this.Controls.Add(chkSaveId);

            this.Controls.Add(lBtnSignUp);
            this.Controls.Add(lBtnFindId);
            this.Controls.Add(lBtnFindPwd);

            this.Controls.Add(btnQuit);
        }

        private void BtnLogin_MouseClick(object sender, MouseEventArgs e)
        {
            // Keeps a second click from sending another login while the first is pending.
            // SetEnableLoginBtn turns the button back on.
            btnLogin.IsEnabled = false;

            string id = Filter(txtId.Text);
            string pwd = Filter(txtPwd.Text);
            // '#' separates the fields, which is why Filter removes it from both values. For
            // example, id "bob" and password "p#1/" give "login#bob#p1".
            string msg = "login#" + id + "#" + pwd;

            RWConnection.Write(msg, true, this);
        }

        /// <summary>
        /// Removes "$", "#&gt;", "#" and "/". "#&gt;" is removed before the lone '#', so the '&gt;'
        /// goes with it: "a#&gt;b" becomes "ab", not "a&gt;b".
        /// </summary>
        private string Filter(string msg)
        {
            msg = msg.Replace("$", "");
            msg = msg.Replace("#>", "");
            msg = msg.Replace("#", "");
            msg = msg.Replace("/", "");

            return msg;
        }


        public void SetBtnGuest(bool isEnabled)
        {
            btnGuest.IsEnabled = isEnabled;
        }

        public void SetEnableLoginBtn(bool isEnabled)
        {
            btnLogin.IsEnabled = isEnabled;
        }

        /// <summary>
        /// The scroll bar is switched on when the label is taller than the panel. Nothing here
        /// switches it off for a shorter notice that comes later.
        /// </summary>
        public void SetNotice(string notice)
        {
            lblNotice.Text = notice;
            if (lblNotice.Size.Y > pnlNotice.Size.Y)
                pnlNotice.HasScrollBar = true;
        }

        /// <summary>
        /// Goes through the same click handler that a tap uses. It opens the id box when it is
        /// empty, otherwise the password box.
        /// </summary>
        public void SetTextBoxFocus()
        {
            if (string.IsNullOrEmpty(txtId.Text))
                txtId.TextBox_MouseClick(null, null);
            else
                txtPwd.TextBox_MouseClick(null, null);
        }

        public override void LoadContent()
        {
            base.LoadContent();
            txtId.Size = new Vector2(100, 20);
            txtPwd.Size = new Vector2(100, 20);
            lblNotice.Text = "";
            chkSaveId.Scale2 = new Vector2(0.55f, 0.6f);
            pnlNotice.Size = new Vector2(435, 205);

            // The links sit in a row, each starting 20 px after the previous one's OriginSize
            // width. For example, if sign-up is at x 20 and 60 wide, find-id starts at x 100.
            lBtnFindId.Location = lBtnSignUp.Location + new Vector2(lBtnSignUp.OriginSize.X + 20, 0);
            lBtnFindPwd.Location = lBtnFindId.Location + new Vector2(lBtnFindId.OriginSize.X + 20, 0);
            btnQuit.Scale2 = new Vector2(0.7f, 0.7f);
            // Width is the panel's 435 plus 10, so 445. Height is pnlNotice.Pos.Y plus 215: if
            // Pos.Y is 130, the window is 345 high.
            Size = new Vector2(pnlNotice.Size.X + 10, (int)pnlNotice.Pos.Y + 200 + 15);
        }

        public override void Update(Rectangle mouseRect, GameTime gameTime)
        {
            base.Update(mouseRect, gameTime);

            // Waits until the window is enabled, and then reports only once.
            if (IsEnabled && isConnected == false)
            {
                isConnected = true;

                string osVer = string.Empty;
                string serialNo = string.Empty;
                // If reading the build values throws, the catch leaves both strings empty and the
                // report is still sent.
                try
                {
                    // '$' separates the report's fields, so it is replaced by '+' in the device
                    // values.
                    osVer = Build.VERSION.SdkInt.ToString().Replace("$", "+");
                    serialNo = Build.Serial.Replace("$", "+");
                }
                catch (Exception)
                {
                }
                // The fields are lgVer, then game version, the literal "android", language, SDK
                // level and serial.
                RWConnection.Write("lgVer$" + Game1.Version + "$android$" + Game1.EnvLanguage + "$" + osVer + "$" +serialNo, true, this);
            }
        }
    }
}
