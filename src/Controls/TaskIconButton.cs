using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Holdem.Controls
{
    /// <summary>
    /// The icon of one window on the TaskBar, titled on its face. A click brings the window to the
    /// front, showing it first when it is hidden and restoring it when it is minimized. The icon
    /// is underlined while its window is active, and shows the user's turn timer of a table.
    /// </summary>
    class TaskIconButton : ImageButton
    {
        readonly Window linkedWindow;
        readonly Label lblTitle;

        bool isStartTimer;
        int timeOfTurn;
        float processRate;

        /// <summary>
        /// Raised by Remove; the TaskBar that holds the icon takes it off.
        /// </summary>
        public event EventHandler RemoveTaskIcon;

        public bool IsStartTimer
        {
            get { return isStartTimer; }
            set
            {
                // Any start or stop resets the elapsed time and the bar, as in RemoteWindow.
                isStartTimer = value;
                timeOfTurn = 0;
                processRate = 0;
            }
        }

        /// <summary>
        /// Elapsed ms of the user's turn. The turn lengths are the user's own seat's in the linked
        /// table, so a turn joined part way starts with the bar already partly full.
        /// </summary>
        public int TimeOfTurn
        {
            get { return timeOfTurn; }
            set
            {
                if (IsStartTimer)
                {
                    timeOfTurn = value;
                    Player me = linkedWindow.Controls.OfType<Player>().First(p => p.Id == UserInfo.Id);
                    processRate = (float)(timeOfTurn + me.OriginWaitTime - me.WaitTime) / me.OriginWaitTime;
                }
            }
        }

        /// <summary>
        /// Links itself as the window's LinkedTaskIcon, which keeps the window active while the
        /// pointer is on the icon.
        /// </summary>
        public TaskIconButton(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont, string imageKey, Rectangle srcRect, Window linkedWindow)
            : base(dicImage, imageKey, srcRect)
        {
            this.linkedWindow = linkedWindow;
            linkedWindow.LinkedTaskIcon = this;

            lblTitle = new Label(dicImage, dicFont);
            // Raised a little so the title never ties in depth with the icon image below it.
            lblTitle.Priorty = 0.01f;
            Controls.Add(lblTitle);

            MouseClick += new MouseEventHandler(TaskIconButton_MouseClick);
        }

        /// <summary>
        /// Sets the caption, centred on the icon; call it after LoadContent, which sizes the icon.
        /// </summary>
        public void SetTitle(string title)
        {
            lblTitle.Text = title;
            lblTitle.Location = (OriginSize - lblTitle.OriginSize) / 2;
        }

        /// <summary>
        /// Takes the icon off the TaskBar.
        /// </summary>
        public void Remove()
        {
            if (RemoveTaskIcon != null) RemoveTaskIcon(this, null);
        }

        void TaskIconButton_MouseClick(object sender, MouseEventArgs e)
        {
            // Enabling a window through WindowRoot also sorts it to the front and restores it.
            if (!linkedWindow.IsEnabled)
                linkedWindow.IsEnabled = true;
            else if (linkedWindow.IsMinimized)
                linkedWindow.IsMinimized = false;

            linkedWindow.IsActive = true;
            linkedWindow.SortWindow(linkedWindow);
        }

        public override void Update(Rectangle mouseRect, GameTime gameTime)
        {
            // The icon follows its window's activation; activating one icon turns its siblings off
            // (Control.IsActive).
            IsActive = linkedWindow.IsActive;

            base.Update(mouseRect, gameTime);
        }

        public override void Draw(SpriteBatch sp)
        {
            base.Draw(sp);

            if (IsEnabled)
            {
                Vector2 topLeft = new Vector2(Rect.X, Rect.Y);

                // The turn timer is the additive green bar of RemoteWindow, over the image.
                if (IsStartTimer)
                    sp.Draw(Image, topLeft, null, new Color(0, 100, 0, 0), 0, Vector2.Zero, new Vector2(Size.X * processRate, Size.Y), SpriteEffects.None, Level / 1000f + Priorty + 0.085f);

                if (IsActive)
                    sp.Draw(Image, topLeft + new Vector2(0, Size.Y), null, Color.Orange, 0, Vector2.Zero, new Vector2(Size.X, 3 * Scale3.Y), SpriteEffects.None, Level / 1000f + Priorty + 0.085f);
            }
        }
    }
}
