/*
 * A save-file dialog with a scrollable file list, a file-name text box and a Save button. Picking
 * a list entry copies its file name into the text box. Pressing Enter in the box or clicking Save
 * both raise SaveFile, and the subscriber reads FileName to perform the save. ReadFileEntry fills
 * the list from an "Auto" folder, and LoadContent sizes the parts after the base window has
 * loaded.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

using System.IO;

using Holdem.Controls;
using Holdem.Collections;


namespace Holdem.UI
{
    class SaveDialogWindow:Window
    {
        public event System.EventHandler SaveFile;
        protected virtual void OnSaveFile(System.EventArgs e)
        {
            if (SaveFile != null)
                SaveFile(this, e);
        }

        private FileEntryContainerPnl fecPnl;

        private TextBox txtFileName;

        private MainButton btnSave;
        public string FileName
        {
            get { return txtFileName.Text; }
            set { txtFileName.SetTypedText(value); }
        }

        public SaveDialogWindow(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
            : base(dicImage, dicFont)
        {
            this.HasComboBox = true;
            this.HasCloseWin = true;

            this.fecPnl = new FileEntryContainerPnl(dicImage, dicFont);
            this.fecPnl.Location = new Vector2(5, 35);
            // The sender is expected to be the FileInfoPnl that was picked, and its file name
            // replaces whatever the user typed.
            this.fecPnl.SelectFile += (sender, e) =>
                {
                    this.txtFileName.SetTypedText((sender as FileInfoPnl).FileName);
                };

            this.txtFileName = new TextBox(dicImage, dicFont);
            this.txtFileName.Location = new Vector2(5, 500);
            this.txtFileName.MaxChar = 50;
            this.txtFileName.PressEnter += (sender, e) => 
            {
                // Enter and the Save button both raise SaveFile with null arguments, so handlers
                // must rely on FileName and not on the event arguments.
                this.OnSaveFile(null);
            };

            this.btnSave = new MainButton(dicImage, dicFont);
            this.btnSave.Location = new Vector2(150, 550);
            this.btnSave.Text = Translation.Trans("Save");
            this.btnSave.MouseClick += (sender, e) =>
                {
                    this.OnSaveFile(null);
                };

            this.Controls.Add(this.fecPnl);
            this.Controls.Add(this.txtFileName);
            this.Controls.Add(this.btnSave);
        }
        public void ReadFileEntry()
        {
            // On Android the folder is "Auto" under the documents folder, and elsewhere it is a
            // relative "Auto" path resolved against the working directory.
            string read_path=MainActivity.IsAndroid?Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Auto"):"Auto";
            this.fecPnl.ReadFileEntry(read_path,true);
        }

        public bool IsExistsFileName(string fileName)
        {
            return this.fecPnl.IsExistsFileName(fileName);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // Sizes are assigned only after base.LoadContent has run, so they apply to the loaded
            // controls.
            this.fecPnl.Size = new Vector2(490, 450);
            this.fecPnl.HasScrollBar = true;
            this.txtFileName.Size = new Vector2(490, 20);

            this.Size = new Vector2(500, 600);
            
        }
    }
}
