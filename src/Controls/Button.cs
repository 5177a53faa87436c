/*
 * Base clickable control that turns mouse and touch state into hover, press and click events on
 * each Update and draws nothing itself, leaving drawing to subclasses. A click fires on the frame
 * the input is released over the control after a press, while KeyPress fires on every frame the
 * press is held.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Holdem.Controls
{
    class Button : Control
    {
        #region PropertyField
        public Color DefaultColor { get; set; }
        public Color OnCursorColor { get; set; }
        public Color FontColor { get; set; }
        public bool IsFrozen { get; set; }
        #endregion
        #region Event
        public event MouseEventHandler MouseClick;
        public event MouseEventHandler KeyPress;
        public event MouseEventHandler OnCursor;
        public event MouseEventHandler OffCursor;
        #endregion
        #region Field
        /// <summary>
        /// Set while a press that began over the control is held; cleared on release, on leaving
        /// the rectangle, or while the button is not in front or is frozen.
        /// </summary>
        protected bool isPressed;
        #endregion

        public Button()
        {
            IsFront = true;
            DefaultColor = Color.RoyalBlue;
            OnCursorColor = Color.CornflowerBlue;
            BackColor = DefaultColor;
        }
        public override void LoadContent()
        {
            base.LoadContent();
            foreach (var c in Controls)
                c.LoadContent();
        }
        public override void Update(Microsoft.Xna.Framework.Rectangle mouseRect, GameTime gameTime)
        {
            if (IsEnabled && Game1.IsActiveGame)
            {
                if (IsFront && !IsFrozen)
                {
                    // Input over the control is ignored while HasActiveControl(this) is true,
                    // though moving off still resets the press below.
                    if (Rect.Intersects(mouseRect) && !HasActiveControl(this))
                    {
                        if (Mouse.GetState().LeftButton == ButtonState.Pressed || InputTouch.GetTouchPressed())
                        {
                            if (!isPressed) isPressed = true;
                            OnKeyPress(null);
                        }
                        else
                        {
                            OnOnCursor(null);
                            // Only a release after a recorded press counts as a click, so hovering
                            // without pressing raises OnCursor alone.
                            if (isPressed)
                            {
                                isPressed = false;
                                OnMouseClick(new MouseEventArgs { MouseRect = mouseRect });
                            }
                        }
                    }
                }
                else
                {
                    isPressed = false;
                    OnOffCursor(null);
                }
                // Leaving the rectangle cancels the press, so pressing on the button and releasing
                // elsewhere raises no click.
                if (!Rect.Intersects(mouseRect))
                {
                    isPressed = false;
                    OnOffCursor(null);
                }
            }
        }
        protected void OnOffCursor(MouseEventArgs e)
        {
            if (OffCursor != null) OffCursor(this, e);
        }

        protected void OnMouseClick(MouseEventArgs e)
        {
            if (MouseClick != null) MouseClick(this, e);
        }
        protected void OnKeyPress(MouseEventArgs e)
        {
            if (KeyPress != null) KeyPress(this, e);
        }

        protected void OnOnCursor(MouseEventArgs e)
        {
            if (OnCursor != null) OnCursor(this, e);
        }
        public override void Draw(SpriteBatch sp)
        {

        }
    }
}
