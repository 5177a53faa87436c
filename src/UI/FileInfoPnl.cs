/*
 * One row of the file list: a panel with a title label and, when built with isViewDate, a
 * creation-date label to its right. Setting Value or CreatedDate stores the text and copies it
 * straight into the matching label, so the row updates with no other call.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Holdem.Controls;

namespace Holdem.UI
{
    class FileInfoPnl : ElementPanel
    {
        string value;
        /// <summary>
        /// Name without extension; FileEntryContainerPnl matches rows by it.
        /// </summary>
        public string FileName { get; set; }
        public string Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
                lblTitle.Text = value;
            }
        }

        string createdDate;
        public string CreatedDate
        {
            get
            {
                return createdDate;
            }
            // Only usable when the row was built with isViewDate true; otherwise lblCreatedDate is
            // null.
            set
            {
                createdDate = value;
                lblCreatedDate.Text = value;
            }
        }

        readonly Label lblTitle;
        readonly Label lblCreatedDate;

        /// <summary>
        /// order sets the row's place in the list. FileEntryContainerPnl passes the file's index in
        /// newest-first order.
        /// </summary>
        public FileInfoPnl(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont, int order, bool isViewDate = true)
            : base(dicImage, dicFont)
        {
            Order = order;

            lblTitle = new Label(dicImage, dicFont);
            lblTitle.Location = new Vector2(30, 5);
            lblTitle.Text = Translation.Trans("empty");
            Controls.Add(lblTitle);

            if (isViewDate)
            {
                lblCreatedDate = new Label(dicImage, dicFont);
                lblCreatedDate.Location = new Vector2(230, 5);
                lblCreatedDate.Text = "-1/-1/-1";
                Controls.Add(lblCreatedDate);
            }

            BackColor = Color.SlateGray;
            DefaultBackColor = Color.SlateGray;
            OnCursorBackColor = Color.LightGreen;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // Each row is 468 by 30. The title starts at x 30 and the date at x 230.
            Size = new Vector2(468, 30);            
        }
    }
}
