/*
 * Lists the subfolders of a given folder as clickable rows in a scrolling white panel, newest
 * first. ReadDirEntry does the work on a new thread. It marks the parent window as loading, builds
 * a DirectoryInfoPnl row for each folder name not seen before, renumbers rows already present,
 * adds the rows to the panel and then clears the loading flag. Rows stay in dirNameList across
 * calls and are matched by folder name, so reading again only creates rows for new folders.
 * Clicking any row raises SelectDir.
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
	class DirEntryContainerPnl : Panel
    {
        /// <summary>
        /// Raised with the sender of the row's MouseClick and null event args.
        /// </summary>
        public event EventHandler SelectDir;
        protected virtual void OnSelectDir(object sender, EventArgs e)
        {
            EventHandler handler = SelectDir;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        /// Every row ReadDirEntry has created, matched by DirName. Nothing here removes a row, so a
        /// folder that disappears from disk keeps its row.
        /// </summary>
        readonly List<DirectoryInfoPnl> dirNameList = new List<DirectoryInfoPnl>();
        public DirEntryContainerPnl(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
            : base(dicImage, dicFont)
        {            
            BackColor = Color.White;
            DefaultBackColor = Color.White;
            OnCursorBackColor = Color.White;

            HasScrollBar = true;
        }

        public void ReadDirEntry(string path)
        {
            // parentWin is looked up only while it is still null, so later calls reuse the window
            // found the first time. It must be set before the thread uses IsLoading.
            if (parentWin == null)
            {
                GetParentWindow(this, ref parentWin);
            }

            new Thread(() =>
            {
                parentWin.IsLoading = true;

                // Sorted by descending creation time so the newest folder gets Order 0 and is
                // listed first. A missing folder lists nothing.
                string[] dirs = Directory.Exists(path) ? Directory.GetDirectories(path).OrderByDescending(d => new DirectoryInfo(d).CreationTime).ToArray() : new string[0];
                int i = 0;
                foreach (var dir in dirs)
                {
                    // Matches on the bare folder name, the same value stored in DirName below. A
                    // folder already listed keeps its row and only gets its new position in the
                    // else branch.
                    var control = dirNameList.Find(f => f.DirName == Path.GetFileName(dir));
                    if (control == null)
                    {
                        // Copy of the current culture with AM/PM designators and a slash date
                        // separator forced, used for the "g" (short date and time) text below.
                        // Cloning leaves the shared current culture unchanged.
                        CultureInfo ci = CultureInfo.CurrentCulture;
                        CultureInfo myCIclone = (CultureInfo)ci.Clone();
                        myCIclone.DateTimeFormat.AMDesignator = "AM";
                        myCIclone.DateTimeFormat.PMDesignator = "PM";
                        myCIclone.DateTimeFormat.DateSeparator = "/";
                     
                        // A new row takes position i in the newest-first order.
                        DirectoryInfoPnl dipnl = new DirectoryInfoPnl(dicTexture, dicFont, i, false);
                        DirectoryInfo di = new DirectoryInfo(dir);
                        string dirName = di.Name;
                        if (dirName.StartsWith("HoldemLog"))
                        {
                            // Names look like "HoldemLog" followed by dash-separated fields: year,
                            // month, day, hour, minute, second, then at least two more, the eighth
                            // being the table number. A name with fewer than eight fields or a
                            // non-numeric date part is shown as it is.
                            try
                            {
                                var fileNames = dirName.Replace("HoldemLog", string.Empty).Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                                int year = Convert.ToInt32(fileNames[0]);
                                int month = Convert.ToInt32(fileNames[1]);
                                int day = Convert.ToInt32(fileNames[2]);
                                int hour = Convert.ToInt32(fileNames[3]);
                                int minute = Convert.ToInt32(fileNames[4]);
                                int second = Convert.ToInt32(fileNames[5]);
                                string tableNo = fileNames[7];
                                // The DateTime constructor throws on an out-of-range part such as
                                // month 13. That also lands in the catch, which shows the raw
                                // name.
                                DateTime creationTime = new DateTime(year, month, day, hour, minute, second);
                                dipnl.Value = creationTime.ToString("g", myCIclone.DateTimeFormat) + " [" + tableNo + "]";
                            }
                            catch (Exception)
                            {
                                dipnl.Value = dirName;
                            }
                        }
                        else
                        {
                            dipnl.Value = dirName;
                        }
                        
                        dipnl.DirName = dirName;
                        dirNameList.Add(dipnl);
                        // Each row's priority is set 0.1 above the panel's own.
                        dipnl.Priorty = Priorty + 0.1f;
                        dipnl.MouseClick += (sender, e) =>
                            {
                                OnSelectDir(sender, null);
                            };
                        dipnl.LoadContent();
                        // Rows are created hidden, and ScrollMoveThumb runs once all rows have
                        // been added.
                        dipnl.IsVisible = false;
                    }
                    else
                    {
                        // Existing rows are only renumbered; their displayed text is not rebuilt.
                        control.Order = i;
                    }

                    ++i;
                }

                // The full list is passed each time, including rows added by earlier calls.
                AddRangeControl(dirNameList);
                ScrollMoveThumb(null, null);
                parentWin.IsLoading = false;
            }).Start();            
        }

        public bool IsExistsDirName(string dirName)
        {
            // Compares against DirName, the raw folder name, not the formatted Value text.
            return dirNameList.Exists(f => f.DirName == dirName);
        }
	}
}
