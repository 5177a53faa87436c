/*
 * Lists log file entries in a scrolling panel above a text box that holds the chosen file name.
 * Picking an entry copies its name into the box, and then the window raises SelectFile. Pressing
 * Enter in the box raises SelectFile too, so a listener reads FileName after either one.
 * ReadFileEntry and IsExistsFileName pass straight through to the panel. Sizes are set in
 * LoadContent, not in the constructor.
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
            // This handler refers to txtFileName, which is assigned further down. That works
            // because the handler runs only on a later click. It casts sender to FileInfoPnl and
            // copies the name into the box before raising SelectFile, so listeners can read it
            // from FileName.
            fecPnl.SelectFile += (sender, e) =>
                {
                    txtFileName.SetTypedText((sender as FileInfoPnl).FileName);

                    // The event is raised with null EventArgs, here and on Enter.
                    OnSelectFile(null);
                };

            txtFileName = new TextBox(dicImage, dicFont)
            {
                Location = new Vector2(5, 500),
                MaxChar = 50
            };
            // Enter raises the same event with whatever text was typed, even a name that is not in
            // the list.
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
}
