/*
 * One row of a room log list, showing a row number, a log code and a date as labels at x 5, 50 and
 * 100 inside a 200 by 20 panel. Each property setter updates both its backing field and its label,
 * so the two stay in step.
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
    #region 로그
    class RoomLogPnl : ElementPanel
    {
        /// <summary>
        /// The constructor sets no and its label directly. Later changes go through No so the label
        /// follows.
        /// </summary>
        private int no;
        private Label lblNo;

        private string logCode;
        private Label lblLogCode;

        private string logDate;
        private Label lblLogDate;

        private Dictionary<string, SpriteFont> dicFont; //폰트

        public int No
        {
            get { return no; }

            set
            {
                no = value;
                lblNo.Text = value.ToString();
            }
        }

        public string LogCode
        {
            get { return logCode; }

            set
            {
                logCode = value;
                lblLogCode.Text = value;
            }
        }

        public string LogDate
        {
            get { return logDate; }

            set
            {
                logDate = value;
                lblLogDate.Text = value;
            }
        }

        #region 생성자
        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="dicImage">이미지들</param>
        /// <param name="dicFont">폰트들</param>
        /// <param name="order">순서</param>
        public RoomLogPnl(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont, int order)
            : base(dicImage, dicFont)
        {
            this.dicFont = dicFont;

            // For example, order 0 gives Order 0 and a displayed "1".
            Order = order;
            // The displayed number is 1-based, while Order is 0-based.
            this.no = order + 1;
            lblNo = new Label(dicImage, dicFont);
            lblNo.Location = new Vector2(5, 5);
            lblNo.Text = ((order + 1).ToString());

            lblLogCode = new Label(dicImage, dicFont);
            lblLogCode.Location = new Vector2(50, 5);
            // "empty" shows until LogCode is set, and the same holds for the date.
            lblLogCode.Text = "empty";

            lblLogDate = new Label(dicImage, dicFont);
            lblLogDate.Location = new Vector2(100, 5);
            lblLogDate.Text = "empty";


            Controls.Add(lblNo);
            // The labels are added in left-to-right order, matching their x offsets.
            Controls.Add(lblLogCode);
            Controls.Add(lblLogDate);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // The row is 20 high. RoomLogWindow.AddAllPlayer uses this size as the row spacing, so
            // it calls LoadContent before positioning the row.
            Size = new Vector2(200, 20);
        }
        #endregion
    }
    #endregion
}
