/*
 * Represents a chip amount that travels between two controls and is drawn only while it is moving.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Holdem
{
    class MovingTableMoney : Chip
    {
        float ratioToDestination;
        readonly Controls.Control fromLocCtrl;
        readonly Controls.Control toLocCtrl;

        public bool IsZoomInOut { get; set; }

        /// <summary>
        /// With zoom on, magnification is sin(ratio·π): 0 at the start, full size at ratio 0.5, and
        /// back to 0 at the destination; ratio 0.25 gives about 0.71.
        /// </summary>
        public float RatioToDestination
        {
            get { return this.ratioToDestination; }
            set
            {
                this.ratioToDestination = value;

                if (IsZoomInOut)
                {
                    var m = (float)Math.Sin(RatioToDestination * MathHelper.Pi);
                    Magnification = new Vector2(m, m);
                }
            }
        }

        public Controls.Control FromLocCtrl => this.fromLocCtrl;

        /// <summary>
        /// Both ends read the controls' current Pos, so moving a control changes the path.
        /// </summary>
        public Vector2 FromLoc => FromLocCtrl.Pos;

        public Vector2 ToLoc => this.toLocCtrl.Pos;

        /// <summary>
        /// The destination control comes before the source in the parameters.
        /// </summary>
        public MovingTableMoney(Controls.Control toLocCtrl, Controls.Control fromLocCtrl,
            decimal amt, Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
            : base(dicImage, dicFont)
        {
            this.toLocCtrl = toLocCtrl;
            this.fromLocCtrl = fromLocCtrl;
            ChipAmount = amt;
        }


        public override void LoadContent()
        {
            base.LoadContent();

            Size = new Vector2(5f, 5f);
        }

        public override void Draw(SpriteBatch sp)
        {
            if (!IsMove)
                return;

            base.Draw(sp);
        }
    }
}
