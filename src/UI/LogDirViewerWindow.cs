/*
 * Lets the user browse log folders and read log files line by line after decryption. ReadDirEntry
 * fills the folder panel from the Log root. Picking a folder replaces the LogFileEntryViewerWindow
 * child that lists that folder's files, and picking a file there replaces a LogContentViewer
 * opened under that list. Only one file list and one content viewer exist at a time, and a
 * replaced window's position is reused. The Log root is chosen the same way as in Game1.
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
    class LogDirViewerWindow : Window
    {
        /// <summary>
        /// Raised with null arguments when Enter is pressed in the folder-name box.
        /// </summary>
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
            // The sender must be a DirectoryInfoPnl whose DirName is set, because that name is
            // combined into the path below.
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

            // With no earlier list window, it is placed in the top-right half and moved down by
            // one title-bar height.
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

            // UpperDirectory has to be set here, because OpenFileProc later builds the file path
            // from it.
            lfevWin.UpperDirectory = System.IO.Path.Combine((MainActivity.IsAndroid ? System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "Log") : "Log"), dirName);
            lfevWin.ReadFileEntry(lfevWin.UpperDirectory, false);
        }

        private void OpenFileProc(object sender, EventArgs e)
        {
            try
            {
                LogFileEntryViewerWindow lfevWin = sender as LogFileEntryViewerWindow;
                // FileName has no extension, so ".alf" is added, the same extension DeleteLogFile
                // prunes.
                string fileName = System.IO.Path.Combine(lfevWin.UpperDirectory, lfevWin.FileName + ".alf");

                // The content viewer is a child of the file list window, so it is looked up there;
                // by default it sits directly to the right of that list.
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

                // Existence is checked against the list's entries rather than the disk; without a
                // match, a "Please select the file" message is shown instead.
                if (lfevWin.IsExistsFileName(System.IO.Path.GetFileNameWithoutExtension(fileName)))
                {
                    string[] fileText = System.IO.File.ReadAllLines(fileName);
                    string[] decText = new string[fileText.Length];
                    for (int i = 0; i < fileText.Length; i++)
                    {
                        // Each line is decrypted on its own; one bad line throws into the catch,
                        // leaving the new viewer empty.
                        decText[i] = Decrypt(fileText[i], true);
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

        /// <summary>
        /// Uses the same scheme as Game1.Decrypt but a different key string, so log lines and the
        /// settings file cannot be read with each other's method.
        /// </summary>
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

        /// <summary>
        /// Called after the window has been created and placed.
        /// </summary>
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
            // The panel spans y 35 to 485, and the text box at y 500 with height 20 ends at 520,
            // inside the 550-high window.
            decPnl.Size = new Vector2(490, 450);
            decPnl.HasScrollBar = true;
            txtDirName.Size = new Vector2(490, 20);

            Size = new Vector2(500, 550);
        }
    }
}
