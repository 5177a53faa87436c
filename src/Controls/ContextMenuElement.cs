/*
 * A clickable row for a context menu: a panel with one label, placed vertically by its order,
 * highlighted under the cursor, and turning its parent menu off when clicked. Its Update passes
 * updates to the label and tracks hover only while the row is front-most. It raises MouseClick
 * once for each press and release over the row.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;

namespace Holdem.Controls
{
    class ContextMenuElement : ElementPanel
    {
        Label lblText;

        public int Order
        {
            get { return base.Order; }
            set
            {
                base.Order = value;

                // Rows stack down from the menu's top, so the Y offset is the order times the
                // current row height. For example, order 2 with a 20-pixel height lands at y 40.
                this.Location = new Vector2(0, base.Order * this.Size.Y);
            }
        }

        public string Text
        {
            get { return lblText.Text; }
            set
            {
                lblText.Text = value;
            }
        }

        public ContextMenuElement(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont, int order)
            : base(dicImage, dicFont)
        {
            this.Order = order;

            lblText = new Label(dicImage, dicFont);
            // The label sits 5 pixels in from the row's top-left corner.
            lblText.Location = new Vector2(5, 5);

            this.MouseClick += ContextMenuElementPnl_MouseClick;

            this.Controls.Add(lblText);

            this.DefaultBackColor = Color.White;
            this.OnCursorBackColor = Color.WhiteSmoke;
            this.Name = "ContextMenuElement";
        }

        public ContextMenuElement(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont, int order, SpriteFont font)
            : this(dicImage, dicFont, order)
        {
            this.SetFont(font);
        }

        /// <summary>
        /// The handler casts the parent to ContextMenu and disables it, so picking a row shuts the
        /// menu that holds it.
        /// </summary>
        void ContextMenuElementPnl_MouseClick(object sender, MouseEventArgs e)
        {
            (this.Parent as ContextMenu).IsEnabled = false;
        }

        public void SetFont(SpriteFont font)
        {
            lblText.Font = font;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // Every row gets the same fixed 120 by 20 size, and the Order setter uses that as the
            // row height.
            this.Size = new Vector2(120, 20);
        }

        /// <summary>
        /// Click fires on release: the press only arms pressState[0], and the next frame with
        /// the button up over the row raises MouseClick.
        /// </summary>
        public override void Update(Rectangle mouseRect, GameTime gameTime)
        {
            if (IsEnabled)
            {
                // Child controls are updated before hover is tested, and only while the row is
                // enabled.
                this.Controls.ForEach(c => c.Update(mouseRect, gameTime));

                // When another control is in front, the row drops its hover look and pressState is
                // left as it was.
                if (this.IsFront)
                {
                    if (this.Rect.Intersects(mouseRect))
                    {
                        this.OnOnCursor(null);

                        if (Mouse.GetState().LeftButton == ButtonState.Pressed || InputTouch.GetTouchPressed())
                        {
                            if (pressState[0] == false)
                                pressState[0] = true;
                        }
                        else
                        {
                            if (this.pressState[0])
                            {
                                this.pressState[0] = false;

                                // Focus is set before MouseClick is raised, so handlers already
                                // see the row focused.
                                this.IsFocus = true;

                                this.OnMouseClick(new MouseEventArgs() { MouseRect = mouseRect });
                            }
                        }
                    }
                    else
                        this.OnOffCursor(null);
                }
                else
                    this.OnOffCursor(null);
            }
        }
    }
}
