/*
 * A small panel that can be dragged with mouse or touch inside its parent, and that can slide in
 * steps toward DestPos. Update runs the base update, advances the slide, and then handles
 * grabbing. A press over the panel raises MouseLeftPressed and stores the grab offset, later
 * frames move the panel with the pointer, and a release raises MouseLeftRelease. Those handlers
 * lift and restore Priorty by 0.5 and swap the hover color.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;

namespace Holdem.Controls
{
    class DragPanel : ElementPanel
    {
        protected bool isShowPosAni = false;        
        private Vector2 stepPos = Vector2.Zero;
        private int posAniTime = 0;
        private int stepPosCnt = 0;
        private int posAniSpeed = 0;
        /// <summary>
        /// This holds the pointer position minus the panel position at the moment of grabbing.
        /// Vector2.Zero means no drag is in progress.
        /// </summary>
        Vector2 diffFromMouse;

        private bool isPressedLeft = false;

        /// <summary>
        /// While this is true, the panel takes no press, release or drag input.
        /// </summary>
        public bool IsOthersSelected
        {
            get;
            set;
        }

        public Vector2 CenterPoint
        {
            get { return this.Pos + this.Size / 2; }
        }

        public DragPanel(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
            : base(dicImage, dicFont)
        {
            this.MouseLeftRelease += DragPanel_MouseLeftRelease;
            this.MouseLeftPressed += DragPanel_MouseLeftPressed;

            this.DefaultBackColor = Color.GhostWhite;
            this.OnCursorBackColor = Color.GreenYellow;
        }

        void DragPanel_MouseLeftPressed(object sender, MouseEventArgs e)
        {
            this.IsSelected = true;
            this.Priorty += 0.5f;
            this.OnCursorBackColor = Color.Yellow;
        }

        void DragPanel_MouseLeftRelease(object sender, EventArgs e)
        {
            this.IsSelected = false;
            this.Priorty -= 0.5f;
            this.OnCursorBackColor = Color.GreenYellow;
        }

        public int[] Hand = new int[2];

        public override void LoadContent()
        {
            base.LoadContent();

            this.Size = new Vector2(45, 35);
        }        
        public Vector2 DestPos { get; set; }

        private void PosAni(GameTime gameTime)
        {
            if (isShowPosAni)
            {
                posAniTime += gameTime.ElapsedGameTime.Milliseconds;

                // posAniSpeed sets the wait between steps in units of 16 ms. With 0, a step is
                // taken on every update that has nonzero elapsed time.
                if (posAniTime > 16 * posAniSpeed)
                {
                    posAniTime = 0;

                    // A zero stepPos marks that the step size is not known yet, so it is computed
                    // once from the current distance. For example, Pos (100,0), DestPos (0,0) and
                    // 4 steps give stepPos (25,0) and positions 75, 50, 25 and 0 over the next
                    // four ticks; the fifth tick ends the slide.
                    if (this.stepPos == Vector2.Zero)
                    {
                        Vector2 distance = this.Pos - this.DestPos;
                        this.stepPos = distance / stepPosCnt;
                    }                    

                    stepPosCnt--;
                    if (stepPosCnt >= 0)
                    {
                        this.Location2 = this.DestPos + this.stepPos * stepPosCnt;
                    }
                    else
                    {
                        this.stepPos = Vector2.Zero;
                        isShowPosAni = false;
                    }
                }
            }
        }

        /// <summary>
        /// DestPos is first read on the first animation tick, so it has to be set before then.
        /// </summary>
        public void SetPosAnimate(int stepCnt, int aniSpeed = 0)
        {
            this.posAniSpeed = aniSpeed;
            this.stepPos = Vector2.Zero;
            this.isShowPosAni = true;
            this.stepPosCnt = stepCnt;
        }

        public override void Update(Rectangle mouseRect, GameTime gameTime)
        {
            base.Update(mouseRect, gameTime);

            PosAni(gameTime);

            if (this.IsEnabled && this.IsOthersSelected == false && this.IsFront)
            {
                if (this.Rect.Intersects(mouseRect))
                {
                    if (Mouse.GetState().LeftButton == ButtonState.Pressed || InputTouch.GetTouchPressed())
                    {                        
                        if (this.isPressedLeft == false)
                        {
                            this.OnMouseLeftPressed(null);

                            this.diffFromMouse = new Vector2(mouseRect.X, mouseRect.Y) - this.Pos;
                        }

                        this.isPressedLeft = true;
                    }

                    // A release counts only when the mouse button and touch both report released
                    // and a grab began on this panel.
                    if ((Mouse.GetState().LeftButton == ButtonState.Released && InputTouch.GetTouchReleased() && this.isPressedLeft))
                    {
                        this.diffFromMouse = Vector2.Zero;
                        this.isPressedLeft = false;                    

                        this.OnMouseLeftRelease(null);
                    }
                }

                // Dragging goes on even when the pointer leaves the panel. It stops following once
                // the pointer passes the parent's right or bottom edge less a tenth of the panel
                // size; left and top have no bound.
                if (this.isPressedLeft && this.diffFromMouse != Vector2.Zero && mouseRect.X < this.Parent.Pos.X + this.Parent.Size.X - (this.Size.X * 0.1f) && mouseRect.Y < this.Parent.Pos.Y + this.Parent.Size.Y - (this.Size.Y * 0.1f))
                {
                    this.Location2 = new Vector2(mouseRect.X, mouseRect.Y) - this.diffFromMouse;
                }
            }
        }
    }
}
