/*
 * Animates and draws the dealer button. Each Update moves the panel's Location part of the way
 * from FromLoc toward ToLoc, and Draw renders the button image with a faint offset shadow. The
 * image is read from the shared dictionary under the "dealer" key, so LoadContent must run before
 * Draw.
 */
using Holdem.Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace Holdem
{
    class DealerBtnPnl : GamePanel
    {
        public Vector2 FromLoc { get; set; }
        public Vector2 ToLoc { get; set; }

        /// <summary>
        /// Progress of the current move, from 0 to 1. It is reset to 0 once Location reaches ToLoc.
        /// </summary>
        private float ratio = 0;
        private Texture2D dealerBtnImg;
        private Dictionary<String, Texture2D> dicImage;

        public DealerBtnPnl(Dictionary<String, Texture2D> dicImage)
        {
            this.dicImage = dicImage;
            Priorty = .03f;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            dealerBtnImg = dicImage["dealer"];
        }

        public override void Update(Rectangle mouseRect, GameTime gameTime)
        {
            base.Update(mouseRect, gameTime);

            if (Location != ToLoc)
            {
                // Linear interpolation: ratio grows by 0.03 per call and is capped at 1, so one
                // move takes about 34 updates.
                Location = (ToLoc - FromLoc) * ratio + FromLoc;
                ratio += 0.03f;
                if (ratio >= 1)
                {
                    ratio = 1;
                }
            }
            else
            {
                // Once the button has arrived, its current spot becomes the start of the next
                // move.
                FromLoc = Location;
                ratio = 0;
            }
        }

        public override void Draw(SpriteBatch sp)
        {
            base.Draw(sp);

            sp.Draw(dealerBtnImg
                , Pos - new Vector2(30, 10) * Scale3
                , null
                , Color.White
                , 0
                , Center
                , 0.7f * Scale3
                , SpriteEffects.None
                , Level / 1000f + Priorty);

            // The shadow is shifted 2 units right and down, drawn in 30% black, at a layer depth
            // 0.002 below the button.
            sp.Draw(dealerBtnImg
                , Pos + (-new Vector2(30, 10) + new Vector2(2, 2)) * Scale3
                , null
                , new Color(0, 0, 0, .3f)
                , 0
                , Center
                , 0.7f * Scale3
                , SpriteEffects.None
                , Level / 1000f + Priorty - .002f);
        }
    }
}
