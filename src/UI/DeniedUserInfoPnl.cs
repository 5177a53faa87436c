/*
 * One row of the blocked-user list: a half-size check box followed by a label with the blocked id.
 * A click anywhere on the row flips the check, and IsSelected lets the owning window read and set
 * that check. Setting Order recolours the row, so even rows are light gray and odd rows ghost
 * white.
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
    internal class DeniedUserInfoPnl : ElementPanel
    {
        #region Field
        /// <summary>
        /// Order 0 or 2 gives LightGray and 1 or 3 gives GhostWhite, so neighbouring rows always
        /// differ.
        /// </summary>
        private void SetBackColor()
        {
            DefaultBackColor = (Order % 2 == 0) ? Color.LightGray : Color.GhostWhite;
        }
        #endregion

        #region Constructor(생성자)
        public DeniedUserInfoPnl(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont,
            int order, string pDeniedUser)
            : base(dicImage, dicFont)
        {
            this.dicFont = dicFont;

            Order = order;
            Id = pDeniedUser;

            chkSelected = new CheckBox(dicImage, dicFont);
            chkSelected.Location = new Vector2(5, 3);
            chkSelected.Scale2 = new Vector2(.5f, .5f);

            lblDeniedUser = new Label(dicImage, dicFont);
            lblDeniedUser.Location = new Vector2(35, 4);
            lblDeniedUser.Text = pDeniedUser;

            MouseClick += DeniedUserInfoPnl_MouseClick;
            // The check box's own click delegate is cleared, and the row's MouseClick handler
            // flips the check instead.
            chkSelected.MouseClickDele = null;

            this.Controls.Add(chkSelected);
            this.Controls.Add(lblDeniedUser);
        }
        #endregion

        #region Property
        /// <summary>
        /// Hides the base Order so that each renumbering also resets the background; the number
        /// itself is kept in the base.
        /// </summary>
        public int Order
        {
            get { return base.Order; }
            set
            {
                base.Order = value;

                SetBackColor();
            }
        }

        public bool IsSelected
        {
            get { return chkSelected.IsChecked; }
            set { chkSelected.IsChecked = value; }
        }

        public string Id { get; set; }
        #endregion

        #region Method
        private void DeniedUserInfoPnl_MouseClick(object sender, MouseEventArgs e)
        {
            chkSelected.IsChecked = !chkSelected.IsChecked;
        }
        #endregion

        #region 등록정보: 그리기 & 로드
        private readonly CheckBox chkSelected;
        private readonly Label lblDeniedUser;
        private Dictionary<string, SpriteFont> dicFont;
        #endregion

        public override void LoadContent()
        {
            base.LoadContent();

            // At 229 wide, each row fits inside the 250 wide list panel.
            this.Size = new Vector2(229, 20);
        }
    }
}
