/*
 * A file-open dialog made of a file list panel, a file-name box and an Open button. Picking a file
 * in the list copies its name into the box and raises SelectFile. Pressing Enter in the box or
 * clicking Open raises OpenFile, and listeners read the chosen name back through FileName, which
 * is the box's text. ReadFileEntry and IsExistsFileName pass straight through to the list panel.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Holdem.Controls;

namespace Holdem.UI
{
    class OpenDialogWindow : Window
    {
        FileEntryContainerPnl fecPnl;
        TextBox txtFileName;
        MainButton btnOpen;

        public event EventHandler SelectFile;
        protected virtual void OnSelectFile(EventArgs e)
        {
            if (SelectFile != null)
                SelectFile(this, e);
        }

        public event EventHandler OpenFile;
        protected virtual void OnOpenFile(EventArgs e)
        {
            if (OpenFile != null)
                OpenFile(this, e);
        }

        public string UpperDirectory
        {
            get;
            set;
        }

        /// <summary>
        /// Setting goes through SetTypedText, the same path the list selection uses. Getting
        /// returns whatever the box holds, including edits made after a selection.
        /// </summary>
        public string FileName
        {
            set { txtFileName.SetTypedText(value, null); }
            get { return txtFileName.Text; }
        }

        public OpenDialogWindow(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
            : base(dicImage, dicFont, null)
        {
            HasComboBox = true;
            HasCloseWin = true;

            this.fecPnl = new FileEntryContainerPnl(dicImage, dicFont);
            this.fecPnl.Location = new Vector2(5, 35);
            // The handler reads txtFileName when it runs, not when it is attached, so creating the
            // box afterwards works. The sender is cast to FileInfoPnl, and the result is used
            // directly.
            this.fecPnl.SelectFile += (sender, e) =>
                {
                    txtFileName.SetTypedText((sender as FileInfoPnl).FileName, null);
                    OnSelectFile(null);
                };

            this.txtFileName = new TextBox(dicImage, dicFont);
            this.txtFileName.Location = new Vector2(5, 500);
            this.txtFileName.MaxChar = 50;
            this.txtFileName.PressEnter += (sender, e) =>
                {
                    OnOpenFile(null);
                };

            this.btnOpen = new MainButton(dicImage, dicFont);
            this.btnOpen.Location = new Vector2(150, 550);
            this.btnOpen.Text = Translation.Trans("Open");
            this.btnOpen.MouseClick += (sender, e) =>
                {
                    OnOpenFile(null);
                };

            this.Controls.Add(fecPnl);
            this.Controls.Add(this.txtFileName);
            this.Controls.Add(this.btnOpen);
        }

        public void ReadFileEntry(string dir, bool isViewDate = true)
        {
            fecPnl.ReadFileEntry(dir, isViewDate);
        }

        public bool IsExistsFileName(string fileName)
        {
            return fecPnl.IsExistsFileName(fileName);
        }

        /// <summary>
        /// The layout stacks vertically: the 450-high list starting at y 35 ends at 485, the name
        /// box sits at 500 and the button at 550, all inside a 500 by 600 window.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();
            fecPnl.Size = new Vector2(490, 450);
            fecPnl.HasScrollBar = true;

            txtFileName.Size = new Vector2(490, 20);

            this.Size = new Vector2(500, 600);
        }
    }
}
