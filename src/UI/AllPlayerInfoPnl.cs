/*
 * Holds one player's id, shown through a label, along with a list of room numbers that enter and
 * leave updates keep in step; the Id setter writes both the field and the label text.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Holdem.Controls;

#endregion

namespace Holdem.UI
{
    class AllPlayerInfoPnl : ElementPanel
    {
        string id;
        public string Id
        {
            get { return id; }
            set
            {
                id = value;
                lblId.Text = value;
            }
        }

        Label lblId;

        List<string> roomList = new List<string>();
        public AllPlayerInfoPnl(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont, int order)
            : base(dicImage, dicFont)
        {
            Order = order;

            // Shows "empty" until Id is first set.
            lblId = new Label(dicImage, dicFont) { Location = new Vector2(40, 5), Text = "empty" };       
            this.Controls.Add(lblId);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            Size = new Vector2(200, 20);        
        }

        public void AddAllPlayerInfo(string[] roomArr)
        {
            // Replaces the whole list with a new list copied from the array; a null array throws
            // from ToList.
            roomList = roomArr.ToList();
        }

        public void UpdateAllPlayerInfo(string roomNum, Boolean isEnter)
        {
            if (isEnter)
            {
                // Entering adds a room only if it is not already listed; leaving removes just the
                // first match and ignores a room that is not in the list.
                if (!roomList.Contains(roomNum))
                {
                    roomList.Add(roomNum);
                }
            }
            else
            {
                roomList.Remove(roomNum);
            }
        }
    }
}
