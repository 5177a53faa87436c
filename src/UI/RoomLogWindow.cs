/*
 * A room log window with an upper scrolling panel that gets one numbered, striped row per AddLog
 * call, and a lower panel holding a read-only text box. The image and font dictionaries are kept
 * so AddLog can build rows after construction. The panel sizes and the window's 335x415 size are
 * set in LoadContent.
 */
using Holdem.Collections;
using Holdem.Controls;
using Holdem.UI.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using System.Linq;
using Label = Holdem.Controls.Label;

namespace Holdem.UI
{
    #region 로그창
    class RoomLogWindow : Window
    {
        private Panel roomLogEntryContainerPnl;
        private TextBox txtLog;
        private Panel pnlLog;

        Dictionary<string, Texture2D> dicImage;
        Dictionary<string, SpriteFont> dicFont;

        #region 생성자
        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="dicImage">이미지들</param>
        /// <param name="dicFont">폰트들</param>
        public RoomLogWindow(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
            : base(dicImage, dicFont)
        {
            this.dicImage = dicImage;
            this.dicFont = dicFont;

            roomLogEntryContainerPnl = new Holdem.Controls.Panel(dicImage, dicFont);
            roomLogEntryContainerPnl.Location = new Vector2(5, 30);
            roomLogEntryContainerPnl.BackColor = Color.White;
            roomLogEntryContainerPnl.DefaultBackColor = Color.White;
            // All three colours are white, so the row container's background does not change under
            // the cursor.
            roomLogEntryContainerPnl.OnCursorBackColor = Color.White;


            txtLog = new TextBox(dicImage, dicFont, "arial10");
            txtLog.Location = new Vector2(2, 2);
            txtLog.IsReadOnly = true;

            pnlLog = new Panel(dicImage, dicFont);
            pnlLog.DefaultBackColor = Color.GhostWhite;
            pnlLog.Controls.Add(txtLog);
            pnlLog.Location = new Vector2(5, 150);


            Controls.Add(roomLogEntryContainerPnl);
            Controls.Add(pnlLog);

        }

        public override void LoadContent()
        {
            base.LoadContent();

            roomLogEntryContainerPnl.Size = new Vector2(220, 100);
            roomLogEntryContainerPnl.HasScrollBar = true;

            txtLog.Size = new Vector2(320, 190);
            pnlLog.Size = new Vector2(325, 195);

            Size = new Vector2(335, 415);
        }
        #endregion

        public void AddLog(string date, string logCode)
        {
            try
            {
                int cnt = 0;
                // The count of existing rows, read under a lock on the container's controls,
                // becomes the new row's zero-based Order, and No is that count plus one.
                lock (roomLogEntryContainerPnl.Controls)
                    cnt = roomLogEntryContainerPnl.Controls.Count(a => a is RoomLogPnl);

                RoomLogPnl logPnl = new RoomLogPnl(dicImage, dicFont, cnt);
                logPnl.LoadContent();
                logPnl.Order = cnt;
                logPnl.LogDate = date;
                logPnl.LogCode = logCode;
                logPnl.No = cnt + 1;

                //순서에 따른 좌표 결정
                if (cnt != 0)
                {
                    // Later rows are placed from the current Y of the Order 0 row: with rows 20
                    // high, the first row at Y -40 and cnt 3, the new row goes to Y 20. If no
                    // Order 0 row is found, Y is the row height times cnt plus one.
                    RoomLogPnl[] firstLogPnls = roomLogEntryContainerPnl.Controls.Where(r => r is RoomLogPnl && (r as RoomLogPnl).Order == 0).Select(r => r as RoomLogPnl).ToArray();
                    if (firstLogPnls.Length > 0)
                        logPnl.Location = new Vector2(0, firstLogPnls[0].Location.Y + logPnl.Size.Y * cnt);
                    else
                        logPnl.Location = new Vector2(0, logPnl.Size.Y + logPnl.Size.Y * cnt);
                }
                else
                {
                    logPnl.Location = new Vector2(0, 0);
                }
                // Even counts are light gray and odd ones ghost white, which stripes the rows.
                logPnl.DefaultBackColor = (cnt % 2 == 0 ? Color.LightGray : Color.GhostWhite);


                roomLogEntryContainerPnl.AddControl(logPnl);
                // Runs the container's scroll-thumb handler after the row is added, with this
                // window as sender and no mouse arguments.
                roomLogEntryContainerPnl.ScrollMoveThumb(this, null);

            }
            catch (Exception)
            {
                throw;
            }

        }
    }
    #endregion
}
