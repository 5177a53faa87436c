/*
 * A clickable row in a folder list, showing a title label and, optionally, a date label, slate
 * grey normally and light green under the cursor. Value sets the displayed title, while DirName is
 * a separate plain property that LogDirViewerWindow reads when a row is selected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Holdem.Controls;
using Holdem.Collections;

namespace Holdem.UI
{
    /// <summary>
    /// A list row showing a folder's name and, optionally, its date.
    /// </summary>
    internal class DirectoryInfoPnl : ElementPanel
    {
        #region Field
        private string value;
        private string createdDate;

        private readonly Label lblTitle;
        private readonly Label lblDirDate;
        #endregion

        #region Constructor(생성자)
        public DirectoryInfoPnl(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont,
            int order, bool isViewDate = true)
            : base(dicImage, dicFont)
        {

            // Order holds the row's position in its list.
            Order = order;

            lblTitle = new Label(dicImage, dicFont);
            lblTitle.Location = new Vector2(30, 5);
            lblTitle.Text = Translation.Trans("empty");
            this.Controls.Add(lblTitle);

            // Without the date, lblDirDate stays null, so CreatedDate must only be set on rows
            // built with isViewDate true.
            if (isViewDate)
            {
                lblDirDate = new Label(dicImage, dicFont);
                lblDirDate.Location = new Vector2(230, 5);
                // Shows this placeholder until CreatedDate is set.
                lblDirDate.Text = "-1/-1/-1";
                this.Controls.Add(lblDirDate);
            }

            BackColor = Color.SlateGray;
            DefaultBackColor =  Color.SlateGray;
            OnCursorBackColor = Color.LightGreen;
        }
        #endregion

        #region Property
        /// <summary>
        /// Not tied to any label, so showing a name through Value does not fill it in; it has to be
        /// set on its own before the row is selected.
        /// </summary>
        public string DirName { get; set; }
        public string Value
        {
            get { return value; }
            set
            {
                // Keeps the raw value and the label text in step.
                this.value = value;
                lblTitle.Text = value;
            }
        }

        public string CreatedDate
        {
            get { return createdDate; }
            set
            {
                createdDate = value;
                lblDirDate.Text = value;
            }
        }
        #endregion

        public override void LoadContent()
        {
            base.LoadContent();

            // Set after the base load, at 468 wide, which is narrower than the 490-wide
            // DirEntryContainerPnl in LogDirViewerWindow.
            this.Size = new Vector2(468, 30);
        }
    }
}
