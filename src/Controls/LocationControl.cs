/*
 * An inert, invisible control that only holds a position, size and order. Its Update and Draw do
 * nothing, and CenterPoint gives the middle of its rectangle.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Holdem.Controls
{
    class LocationControl : Control
    {
        public int Order { get; set; }

        public Vector2 CenterPoint
        {
            get { return this.Pos + this.Size / 2; }
        }

        public override void Update(Rectangle mouseRect, GameTime gameTime)
        {            
        }

        public override void Draw(SpriteBatch sp)
        {
        }
    }
}
