/*
 * One row in the server list. It holds a server's name, host and port and shows a large title
 * label. Order comes from the constructor and decides the row's alternating background when
 * SetBackColor is called.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


using Holdem.Controls;

namespace Holdem.UI
{
    class ServerInfoPnl : ElementPanel
    {
        public string ServerName { get; set; }
        /// <summary>
        /// Host and port are not constructor arguments; the creator assigns them after
        /// construction.
        /// </summary>
        public string ServerHost { get; set; }
        public int Port { get; set; }

        private Label lblTitle;
        
        public ServerInfoPnl(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont, int order, string pName, string pTitle)
            :base(dicImage, dicFont)
        {
            this.Order = order;
            this.ServerName = pName;
            this.lblTitle = new Label(dicImage, dicFont, dicFont["arial20"]);
            this.lblTitle.Location = new Vector2(5 , 5);
            this.lblTitle.Text = pTitle;
            
            this.Controls.Add(this.lblTitle);
        }

        public override void LoadContent()
        {
            base.LoadContent();
            
            this.Size = new Vector2(400, 80);
        }

        public void SetBackColor()
        {
            // Even rows get LightSlateGray and odd rows LightGray, so rows 0, 1 and 2 alternate
            // dark, light, dark.
            this.DefaultBackColor = this.Order % 2 == 0 ? Color.LightSlateGray : Color.LightGray;
        }

        

    }
}
