using Android.OS;
using System;
using System.Collections.Generic;
using System.Linq;
using Holdem.Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Holdem.UI
{
    class LogDirViewerWindow : Window
    {
        public event EventHandler OpenDir;

        protected virtual void OnOpenDir(EventArgs e)
        {
            EventHandler handler = OpenDir;
            if (handler != null)
                handler(this, e);
        }
        public string DirName
        {
            get { return txtDirName.Text; }
            set { txtDirName.SetTypedText(value); }
        }

        private readonly DirEntryContainerPnl decPnl;
        private readonly TextBox txtDirName;
        private LogFileEntryViewerWindow lfevWin;

        public LogDirViewerWindow(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
            : base(dicImage, dicFont)
        {
            HasComboBox = true;
            HasCloseWin = true;

            decPnl = new DirEntryContainerPnl(dicImage, dicFont)
            {
                Location = new Vector2(5, 35)
            };
            decPnl.SelectDir += DecPnl_SelectDir;

            txtDirName = new TextBox(dicImage, dicFont)
            {
                Location = new Vector2(5, 500),
                MaxChar = 50
            };
            txtDirName.PressEnter += (sender, e) =>
            {
                OnOpenDir(null);
            };
            this.Controls.Add(decPnl);
            this.Controls.Add(txtDirName);
        }

        private void DecPnl_SelectDir(object sender, EventArgs e)
        {
            string dirName = (sender as DirectoryInfoPnl).DirName;
            txtDirName.SetTypedText(dirName);

            Vector2 winPos = Vector2.Zero;
            if (lfevWin != null)
            {
                winPos = lfevWin.Pos;
                lfevWin.DisposeWindow();
            }

            lfevWin = new LogFileEntryViewerWindow(dicImage, dicFont);
            lfevWin.SelectFile += OpenFileProc;
            CreateWindow(lfevWin);

            if (winPos != Vector2.Zero)
                lfevWin.Location2 = winPos;
            else
            {
                lfevWin.StartLocation = Window.WindowLocation.TopRightHalf;
                lfevWin.Location2 = lfevWin.Pos + new Vector2(0, Window.BarHeight);
            }

            if (lfevWin.Pos.X + lfevWin.Size.X > Game1.ActivityWidth
                || lfevWin.Pos.Y + lfevWin.Size.Y > Game1.ActivityHeight)
                lfevWin.Location2 = Vector2.Zero;

            lfevWin.UpperDirectory = System.IO.Path.Combine((MainActivity.IsAndroid ? System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "Log") : "Log"), dirName);
            lfevWin.ReadFileEntry(lfevWin.UpperDirectory, false);
        }

        private void OpenFileProc(object sender, EventArgs e)
        {
            try
            {
                LogFileEntryViewerWindow lfevWin = sender as LogFileEntryViewerWindow;
                string fileName = System.IO.Path.Combine(lfevWin.UpperDirectory, lfevWin.FileName + ".alf");

                Window logWin = lfevWin.SortedWindowList.FirstOrDefault(s => s is LogContentViewer);

                Vector2 winPos = Vector2.Zero;
                if (logWin != null)
                {
                    winPos = logWin.Pos;
                    logWin.DisposeWindow();
                }

                logWin = new LogContentViewer(dicImage, dicFont);
                lfevWin.CreateWindow(logWin);
                if (winPos != Vector2.Zero)
                    logWin.Location2 = winPos;
                else
                    logWin.Location2 = new Vector2(lfevWin.Pos.X + lfevWin.Size.X, lfevWin.Pos.Y);

                if (logWin.Pos.X + logWin.Size.X > Game1.ActivityWidth
                || logWin.Pos.Y + logWin.Size.Y > Game1.ActivityHeight)
                    logWin.Location2 = Vector2.Zero;

                if (lfevWin.IsExistsFileName(System.IO.Path.GetFileNameWithoutExtension(fileName)))
                {
                    string[] fileText = System.IO.File.ReadAllLines(fileName);
                    string[] decText = new string[fileText.Length];
                    for (int i = 0; i < fileText.Length; i++)
                    {
                        string dec = Decrypt(fileText[i], true);
                        decText[i] = dec;
                    }

                    (logWin as LogContentViewer).SetContent(decText);
                }
                else
                {
                    MessageWindow msgWin = new MessageWindow(dicImage, dicFont, htEffect, true);
                    lfevWin.CreateWindow(msgWin);
                    msgWin.NoticeMsg(Translation.Trans("Please select the file"));
                    msgWin.Location2 = lfevWin.Pos + new Vector2(lfevWin.Size.X / 2 - msgWin.Size.X / 2, 0);
                }
            }
            catch (Exception)
            {
            }
        }

        public string Decrypt(string cipherString, bool useHashing)
        {
            byte[] keyArray;
            byte[] toEncryptArray = Convert.FromBase64String(cipherString);

            string key = "YOUR_LOG_ENCRYPTION_KEY";

            if (useHashing)
            {
                System.Security.Cryptography.MD5CryptoServiceProvider hashmd5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(System.Text.UTF8Encoding.UTF8.GetBytes(key));

                hashmd5.Clear();
            }
            else
            {
                keyArray = System.Text.UTF8Encoding.UTF8.GetBytes(key);
            }

            System.Security.Cryptography.TripleDESCryptoServiceProvider tdes = new System.Security.Cryptography.TripleDESCryptoServiceProvider();
            tdes.Key = keyArray;
            tdes.Mode = System.Security.Cryptography.CipherMode.ECB;
            tdes.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

            System.Security.Cryptography.ICryptoTransform cTransform = tdes.CreateDecryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            tdes.Clear();
            return System.Text.UTF8Encoding.UTF8.GetString(resultArray);
        }

        public void ReadDirEntry()
        {
            decPnl.ReadDirEntry((MainActivity.IsAndroid ? System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "Log") : "Log"));
        }

        public bool IsExistsDirName(string dirName)
        {
            return decPnl.IsExistsDirName(dirName);
        }

        public override void LoadContent()
        {
            base.LoadContent();
            decPnl.Size = new Vector2(490, 450);
            decPnl.HasScrollBar = true;
            txtDirName.Size = new Vector2(490, 20);

            Size = new Vector2(500, 550);
        }
    }

    class LogFileEntryViewerWindow : Window
    {
        public event EventHandler SelectFile;

        protected virtual void OnSelectFile(EventArgs e)
        {
            EventHandler handler = SelectFile;
            if (handler != null)
                handler(this, e);
        }

        public string UpperDirectory { get; set; }

        public string FileName
        {
            get { return txtFileName.Text; }
            set { txtFileName.SetTypedText(value); }
        }

        private readonly FileEntryContainerPnl fecPnl;
        private readonly TextBox txtFileName;

        public LogFileEntryViewerWindow(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
            : base(dicImage, dicFont)
        {
            HasComboBox = true;
            HasCloseWin = true;

            fecPnl = new FileEntryContainerPnl(dicImage, dicFont)
            {
                Location = new Vector2(5, 35)
            };
            fecPnl.SelectFile += (sender, e) =>
                {
                    txtFileName.SetTypedText((sender as FileInfoPnl).FileName);

                    OnSelectFile(null);
                };

            txtFileName = new TextBox(dicImage, dicFont)
            {
                Location = new Vector2(5, 500),
                MaxChar = 50
            };
            txtFileName.PressEnter += (sender, e) =>
            {
                OnSelectFile(null);
            };
            this.Controls.Add(fecPnl);
            this.Controls.Add(txtFileName);
        }

        public void ReadFileEntry(string dir, bool isViewDate = true)
        {
            fecPnl.ReadFileEntry(dir, isViewDate);
        }

        public bool IsExistsFileName(string fileName)
        {
            return fecPnl.IsExistsFileName(fileName);
        }

        public override void LoadContent()
        {
            base.LoadContent();
            fecPnl.Size = new Vector2(490, 450);
            fecPnl.HasScrollBar = true;
            txtFileName.Size = new Vector2(490, 20);

            Size = new Vector2(500, 550);
        }
    }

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
            txtPwd.Name = Translation.Trans("Password");

            btnLogin = new MainButton(dicImage, dicFont);
            btnLogin.Location = new Vector2(240, 90);
            btnLogin.Text = Translation.Trans("Log in");

            btnLogin.MouseClick += BtnLogin_MouseClick;
            btnGuest = new MainButton(dicImage, dicFont);
            btnGuest.Location = new Vector2(350, 90);
            btnGuest.Text = Translation.Trans("Guest");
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
            btnLogin.IsEnabled = false;

            string id = Filter(txtId.Text);
            string pwd = Filter(txtPwd.Text);
            string msg = "login#" + id + "#" + pwd;

            RWConnection.Write(msg, true, this);
        }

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

        public void SetNotice(string notice)
        {
            lblNotice.Text = notice;
            if (lblNotice.Size.Y > pnlNotice.Size.Y)
                pnlNotice.HasScrollBar = true;
        }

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

            lBtnFindId.Location = lBtnSignUp.Location + new Vector2(lBtnSignUp.OriginSize.X + 20, 0);
            lBtnFindPwd.Location = lBtnFindId.Location + new Vector2(lBtnFindId.OriginSize.X + 20, 0);
            btnQuit.Scale2 = new Vector2(0.7f, 0.7f);
            Size = new Vector2(pnlNotice.Size.X + 10, (int)pnlNotice.Pos.Y + 200 + 15);
        }

        public override void Update(Rectangle mouseRect, GameTime gameTime)
        {
            base.Update(mouseRect, gameTime);

            if (IsEnabled && isConnected == false)
            {
                isConnected = true;

                string osVer = string.Empty;
                string serialNo = string.Empty;
                try
                {
                    osVer = Build.VERSION.SdkInt.ToString().Replace("$", "+");
                    serialNo = Build.Serial.Replace("$", "+");
                }
                catch (Exception)
                {
                }
                RWConnection.Write("lgVer$" + Game1.Version + "$android$" + Game1.EnvLanguage + "$" + osVer + "$" +serialNo, true, this);
            }
        }
    }
}
