/*
 * Turns each frame's mouse and touch state into click, right-click, outside-click and hover events
 * for a panel, and passes LoadContent, Update and Draw on to its child Controls. A press inside
 * Rect is only recorded while the button is down; the event fires on a later frame when no button
 * is down and the cursor is still inside. isPressedLeft[0] and isPressedRight[0] hold presses that
 * began inside, while index 1 latches a press made outside so MouseOutClick fires once per press.
 * When MouseRightClick has subscribers, a left click is held back briefly so that a second press
 * can turn it into a right click.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Holdem.Controls
{
    class GamePanel : Control
    {

        /// <summary>
        /// Raised by a right click inside, and by a double left press when IsAbleDoublePress is
        /// set; having any subscriber makes left clicks wait, see Update.
        /// </summary>
        public event MouseEventHandler MouseRightClick = null;
        protected virtual void OnMouseRightClick(MouseEventArgs e)
        {
            MouseEventHandler handler = this.MouseRightClick;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Raised when a button goes down while the cursor is outside Rect.
        /// </summary>
        public event MouseEventHandler MouseOutClick = null;
        protected virtual void OnMouseOutClick(MouseEventArgs e)
        {
            MouseEventHandler handler = this.MouseOutClick;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Explicit add and remove keep the handlers in protected fields that derived panels can
        /// reach.
        /// </summary>
        protected MouseEventHandler mouseClickEventDele = null;
        public event MouseEventHandler MouseClick
        {
            add
            {

                mouseClickEventDele += value;
            }
            remove
            {

                mouseClickEventDele -= value;
            }
        }
        protected MouseEventHandler onCursorEventDele = null;
        public event MouseEventHandler OnCursor
        {
            add
            {

                onCursorEventDele += value;
            }
            remove
            {

                onCursorEventDele -= value;
            }
        }
        protected MouseEventHandler offCursorEventDele = null;
        public event MouseEventHandler OffCursor
        {
            add
            {

                offCursorEventDele += value;
            }
            remove
            {

                offCursorEventDele -= value;
            }
        }
        /// <summary>
        /// isWaitTime is on while a first left click waits for a second press; isDoublePressed
        /// marks that the second press came; pressedTime is when the wait began.
        /// </summary>
        bool isWaitTime;
        bool isDoublePressed = false;
        DateTime pressedTime = DateTime.Now;
        protected bool[] isPressedLeft = new bool[2];
        protected bool[] isPressedRight = new bool[2];
        public Microsoft.Xna.Framework.Color DefaultColor { get; set; }
        public Microsoft.Xna.Framework.Color OnCursorColor { get; set; }
        /// <summary>
        /// Every panel starts in front and swaps its BackColor between DefaultColor and
        /// OnCursorColor as the cursor enters and leaves.
        /// </summary>
        public GamePanel()
        {
            this.IsFront = true;
            this.OnCursor += new MouseEventHandler(Panel_OnCursor);
            this.OffCursor += new MouseEventHandler(Panel_OffCursor);
            this.DefaultColor = Microsoft.Xna.Framework.Color.RoyalBlue;
            this.OnCursorColor = Microsoft.Xna.Framework.Color.CornflowerBlue;
            this.BackColor = this.DefaultColor;
        }
        void Panel_OffCursor(object sender, EventArgs e)
        {
            this.BackColor = this.DefaultColor;
        }

        void Panel_OnCursor(object sender, EventArgs e)
        {
            this.BackColor = this.OnCursorColor;
        }
        public override void LoadContent()
        {
            base.LoadContent();
            foreach (Control c in Controls)
            {
                c.LoadContent();
            }
        }
        /// <summary>
        /// When this is false, a left click with MouseRightClick subscribers still fires as
        /// MouseClick on the same frame its wait starts.
        /// </summary>
        public bool IsAbleDoublePress { get; set; }
        public override void Update(Rectangle mouseRect, GameTime gameTime)
        {
            
            if (IsEnabled)
            {

                // Children update before this panel's own hit test, and nothing updates while
                // IsEnabled is false.
                foreach (Control c in Controls)
                {
                    
                    c.Update(mouseRect, gameTime);
                }

                if (IsFront)
                {
                    if (Rect.Intersects(mouseRect))
                    {
                        // A touch counts as a left press. Nothing is raised while a button is
                        // down; only the press is remembered.
                        if (Mouse.GetState().LeftButton == ButtonState.Pressed || InputTouch.GetTouchPressed() || Mouse.GetState().RightButton == ButtonState.Pressed)
                        {

                            if (Mouse.GetState().LeftButton == ButtonState.Pressed || InputTouch.GetTouchPressed())
                            {
                                isPressedLeft[0] = true;

                                if (isWaitTime)
                                {
                                    isDoublePressed = true;
                                }
                            }
                            if (Mouse.GetState().RightButton == ButtonState.Pressed)
                            {
                                isPressedRight[0] = true;
                            }
                        }
                        else
                        {
                            // OnCursor fires on every frame the cursor rests inside with no button
                            // down, not only on entry.
                            OnOnCursor(null);

                            if (isPressedLeft[0])
                            {
                                // With no right-click subscribers a release raises MouseClick at
                                // once and gives the panel focus.
                                if (MouseRightClick == null)
                                {
                                    isPressedLeft[0] = false;
                                    IsFocus = true;

                                    OnMouseClick(new MouseEventArgs() { MouseRect = mouseRect });
                                }
                                else
                                {
                                    if (!isWaitTime)
                                    {
                                        isWaitTime = true;
                                        pressedTime = DateTime.Now;
                                    }

                                    // A second press during the wait, released inside, raises
                                    // MouseRightClick instead of two clicks.
                                    if (isDoublePressed)
                                    {


                                        isWaitTime = false;
                                        isDoublePressed = false;

                                        isPressedLeft[0] = false;
                                        IsFocus = true;
                                        OnMouseRightClick(new MouseEventArgs() { MouseRect = mouseRect });
                                    }
                                    else
                                    {
                                        // 30 * 100000 ticks of 100 ns is 0.3 s: a first click
                                        // still waiting after that fires as MouseClick. This check
                                        // only runs on idle frames inside the panel, so leaving
                                        // and releasing outside drops the pending click.
                                        if (DateTime.Now - pressedTime > new TimeSpan(30 * 100000) || !IsAbleDoublePress)
                                        {

                                            isWaitTime = false;
                                            isPressedLeft[0] = false;
                                            IsFocus = true;
                                            OnMouseClick(new MouseEventArgs() { MouseRect = mouseRect });
                                        }
                                    }
                                }
                            }
                            if (isPressedRight[0])
                            {

                                isPressedRight[0] = false;
                                IsFocus = true;
                                OnMouseRightClick(new MouseEventArgs() { MouseRect = mouseRect });
                            }

                        }

                    }
                }
                else
                {
                    // A panel that is not in front never raises clicks; it only reports leaving
                    // and outside presses.
                    OnOffCursor(null);

                    if (Mouse.GetState().LeftButton == ButtonState.Pressed || InputTouch.GetTouchPressed() || Mouse.GetState().RightButton == ButtonState.Pressed)
                    {
                        // Index 1 latches an outside press so MouseOutClick fires once per press,
                        // clearing on release; an outside press also cancels any pending double
                        // press.
                        if (!isPressedLeft[1] || !isPressedRight[1])
                        {
                            if (!isPressedLeft[1])
                            {
                                isPressedLeft[1] = true;
                            }
                            if (!isPressedRight[1])
                            {
                                isPressedRight[1] = true;
                            }
                            isWaitTime = false;
                            isDoublePressed = false;
                            OnMouseOutClick(new MouseEventArgs() { MouseRect = mouseRect });
                        }
                    }
                    else
                    {
                        if (isPressedLeft[1])
                        {
                            isPressedLeft[1] = false;
                        }
                        if (isPressedRight[1])
                        {
                            isPressedRight[1] = false;
                        }
                    }
                }
                // This block also runs for panels not in front, after the one above, but the latch
                // they share keeps MouseOutClick from firing twice in one frame.
                if (!Rect.Intersects(mouseRect))
                {
                    OnOffCursor(null);
                    if (Mouse.GetState().LeftButton == ButtonState.Pressed || InputTouch.GetTouchPressed() || Mouse.GetState().RightButton == ButtonState.Pressed)
                    {
                        if (!isPressedLeft[1] || !isPressedRight[1])
                        {
                            if (!isPressedLeft[1])
                            {
                                isPressedLeft[1] = true;
                            }
                            if (!isPressedRight[1])
                            {
                                isPressedRight[1] = true;
                            }
                            isWaitTime = false;
                            isDoublePressed = false;
                            OnMouseOutClick(new MouseEventArgs() { MouseRect = mouseRect });
                        }
                    }
                    else
                    {
                        if (isPressedLeft[1])
                        {
                            isPressedLeft[1] = false;
                        }
                        if (isPressedRight[1])
                        {
                            isPressedRight[1] = false;
                        }
                        // Releasing outside drops a press that began inside, so dragging off the
                        // panel and letting go is not a click, and with it any pending double press.
                        isPressedLeft[0] = false;
                        isPressedRight[0] = false;
                        isWaitTime = false;
                        isDoublePressed = false;
                    }
                }
            }
        }
        /// <summary>
        /// OffCursor and MouseClick handlers receive null event args, so mouseRect does not reach
        /// them; OnCursor handlers get the argument, which Update passes as null.
        /// </summary>
        void OnOffCursor(MouseEventArgs e)
        {
            MouseEventHandler handler = this.offCursorEventDele;
            if (handler != null)
            {
                handler(this, null);
            }

        }
        void OnMouseClick(MouseEventArgs e)
        {
            MouseEventHandler handler = this.mouseClickEventDele;
            if (handler != null)
            {
                handler(this, null);
            }

        }
        void OnOnCursor(MouseEventArgs e)
        {
            MouseEventHandler handler = this.onCursorEventDele;
            if (handler != null)
            {
                handler(this, e);
            }

        }
        /// <summary>
        /// Draws nothing of its own, only the children while enabled; Card and Chip call it before
        /// drawing themselves.
        /// </summary>
        public override void Draw(SpriteBatch sp)
        {
            if (IsEnabled)
            {
                foreach (Control c in Controls)
                {
                    c.Draw(sp);
                }
            }
        }
    }
}
