/*
 * Lists the files of a given folder as clickable rows in a scrolling white panel, newest first,
 * optionally showing each file's creation time. ReadFileEntry works on a new thread while holding
 * a lock on fileNameList. It marks the parent window as loading, builds a FileInfoPnl for each
 * name not listed before and renumbers rows already present. It then adds only the rows not yet in
 * Controls and clears the loading flag. Rows persist in fileNameList across calls and are matched
 * by file name without extension. Clicking a row raises SelectFile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Holdem.Controls;
using System.Threading;
using System.Globalization;

namespace Holdem.UI
{
    class FileEntryContainerPnl : Panel
    {
        /// <summary>
        /// Raised with the sender of the row's MouseClick and null event args.
        /// </summary>
        public event EventHandler SelectFile;
        protected virtual void OnSelectFile(object sender, EventArgs e)
        {
            EventHandler handler = SelectFile;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        /// Every row created so far; it is also the lock object for ReadFileEntry. Nothing here
        /// removes a row, so a file deleted from disk keeps its row.
        /// </summary>
        readonly List<FileInfoPnl> fileNameList = new List<FileInfoPnl>();
        public FileEntryContainerPnl(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
            : base(dicImage, dicFont)
        {            
            BackColor = Color.White;
            DefaultBackColor = Color.White;
            OnCursorBackColor = Color.White;

            HasScrollBar = true;
        }
        
        /// <summary>
        /// isViewDate is passed to each new FileInfoPnl and decides whether a creation date is
        /// shown. Rows already listed keep the setting they were built with.
        /// </summary>
        public void ReadFileEntry(string path, bool isViewDate = true)
        {
            if (parentWin == null)
            {
                // parentWin is looked up only while it is still null; later calls reuse it.
                GetParentWindow(this, ref parentWin);
            }

            new Thread(() =>
            {
                // One listing at a time: a second call waits for the first, so both do not add
                // rows for the same files.
                lock (fileNameList)
                {
                    parentWin.IsLoading = true;
                    // A missing folder lists nothing.
                    string[] files = Directory.Exists(path) ? Directory.GetFiles(path).OrderByDescending(f => new FileInfo(f).CreationTime).ToArray() : new string[0];
                    int i = 0;
                    foreach (var file in files)
                    {
                        // Files whose names differ only in extension share one row, since both
                        // match on the name without extension.
                        var control = fileNameList.Find(f => f.FileName == Path.GetFileNameWithoutExtension(file));
                        if (control == null)
                        {
                            // Clone of the current culture with AM/PM designators and a slash date
                            // separator forced. It is used both for the date parsed from the name
                            // and for the file's own creation time.
                            CultureInfo ci = CultureInfo.CurrentCulture;
                            CultureInfo myCIclone = (CultureInfo)ci.Clone();
                            myCIclone.DateTimeFormat.AMDesignator = "AM";
                            myCIclone.DateTimeFormat.PMDesignator = "PM";
                            myCIclone.DateTimeFormat.DateSeparator = "/";
                                            
                            FileInfoPnl fipnl = new FileInfoPnl(dicTexture, dicFont, i, isViewDate);
                            FileInfo fi = new FileInfo(file);
                            string filename = Path.GetFileNameWithoutExtension(fi.Name);
                            if (filename.StartsWith("HoldemLog"))
                            {
                                // This uses the same field layout as the folder names, plus a ninth
                                // field holding the player nickname. A name with fewer than nine
                                // fields is shown as it is.
                                try
                                {
                                    // With RemoveEmptyEntries, doubled or leading dashes produce
                                    // no empty fields, so they do not shift the indexes below.
                                    var fileNames = filename.Replace("HoldemLog", string.Empty).Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                                    int year = Convert.ToInt32(fileNames[0]);
                                    int month = Convert.ToInt32(fileNames[1]);
                                    int day = Convert.ToInt32(fileNames[2]);
                                    int hour = Convert.ToInt32(fileNames[3]);
                                    int minute = Convert.ToInt32(fileNames[4]);
                                    int second = Convert.ToInt32(fileNames[5]);
                                    string tableNo = fileNames[7];
                                    string nickname = fileNames[8];                            
                                    DateTime creationTime = new DateTime(year, month, day, hour, minute, second);
                                    // The resulting text is the nickname, then the translated word
                                    // Room and the table number in brackets, then the short date
                                    // and time parsed from the name.
                                    fipnl.Value = nickname + " [" + Translation.Trans("Room") + " " + tableNo + "] " + creationTime.ToString("g", myCIclone.DateTimeFormat);
                                }
                                catch (Exception)
                                {
                                    fipnl.Value = filename;
                                }
                            }
                            else
                            {
                                fipnl.Value = filename;
                            }

                            fipnl.FileName = filename;
                            // This check is needed because FileInfoPnl creates lblCreatedDate only
                            // when isViewDate is true. Setting CreatedDate on a row built without
                            // it would write to a null label.
                            if (isViewDate)
                            {
                                // This is the file system's creation time, which can differ from
                                // the time parsed from the name.
                                fipnl.CreatedDate = fi.CreationTime.ToString("g", myCIclone.DateTimeFormat);
                            }
                            fileNameList.Add(fipnl);
                            fipnl.Priorty = Priorty + 0.1f;
                            fipnl.MouseClick += (sender, e) =>
                                {
                                    OnSelectFile(sender, null);
                                };
                            fipnl.LoadContent();
                            fipnl.IsVisible = false;                     
                        }
                        else
                        {
                            // Existing rows are only renumbered; their text and date are not
                            // refreshed.
                            control.Order = i;
                        }
                        ++i;
                    }
                
                    // Rows added by an earlier call are in Controls already.
                    AddRangeControl(fileNameList.Where(f => !Controls.Contains(f)).ToArray());
                    ScrollMoveThumb(null, null);
                    // Cleared inside the lock, before a waiting call can set it again.
                    parentWin.IsLoading = false;
                }
            }).Start();
        }

        public bool IsExistsFileName(string fileName)
        {
            // Compares with FileName, the name without extension, so callers must pass the name
            // without one.
            return fileNameList.Exists(f => f.FileName == fileName);
        }
    }
}
