/*
 * Builds the right-click menu for one message entry in the message list. SetContextMenu acts only
 * for entries that have a message key. It fills the menu with actions bound to that entry's own
 * handlers, then places the menu just below the cursor and pulls it back inside the screen.
 * Report-and-deny, deny and delete are all offered only for received messages, so a sent message
 * leads to an empty item list.
 */
using System.Collections.Generic;
using Holdem.Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Holdem.UI
{
    class MessageContextMenu : ContextMenu
    {
        private readonly Dictionary<string, Texture2D> dicImage;
        private readonly Dictionary<string, SpriteFont> dicFont;

        public MessageContextMenu(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
            : base(dicImage, dicFont)
        {
            this.dicImage = dicImage;
            this.dicFont = dicFont;
        }

        /// <summary>
        /// The sender is expected to be the MessageInfoPnl that was right-clicked; its key decides
        /// whether the menu opens at all.
        /// </summary>
        public override void SetContextMenu(object sender, MouseEventArgs e)
        {
            var msg = sender as MessageInfoPnl;
            if (!string.IsNullOrEmpty(msg.MsgKey))
            {
                base.SetContextMenu(sender, e);
                this.SetContextElement(msg);

                // Opens 5 pixels below the cursor, scaled by both scale factors, e.g. 7.5 pixels
                // at a combined scale of 1.5. The four checks then move it so that no edge is left
                // of or above zero or beyond ActivityWidth or ActivityHeight.
                Location2 = new Vector2(e.MouseRect.X, e.MouseRect.Y + 5 * Scale2.Y * Scale3.Y);

                if (Pos.X < 0) Location2 = new Vector2(0, Pos.Y);
                if (Pos.Y < 0) Location2 = new Vector2(Pos.X, 0);

                if (Pos.X + Size.X > Game1.ActivityWidth) Location2 = new Vector2(Game1.ActivityWidth - Size.X, Pos.Y);
                if (Pos.Y + Size.Y > Game1.ActivityHeight) Location2 = new Vector2(Pos.X, Game1.ActivityHeight - Size.Y);
            }
        }

        private void SetContextElement(MessageInfoPnl msg)
        {
            List<ContextMenuElement> cmel = new List<ContextMenuElement>();
            // The loop index fixes each item's slot: it is passed to the element and gives a
            // vertical offset of 20 * i, so report sits at 0, deny at 20 and delete at 40.
            for (int i = 0; i < 3; i++)
            {
                ContextMenuElement cme = new ContextMenuElement(dicImage, dicFont, i);
                if (i == 0)
                {
                    if (!msg.IsSend)
                    {
                        // Report, deny and delete each call a handler on the clicked entry, so the
                        // action applies to that message and its sender.
                        cme.Text = Translation.Trans("Report") + " & " + Translation.Trans("Deny") + " (" + msg.FromId + ") " + Translation.Trans("message");
                        cme.MouseClick += new MouseEventHandler(msg.SendReportMsg);
                        cmel.Add(cme);
                    }
                }
                else if (i == 1)
                {
                    if (!msg.IsSend)
                    {
                        cme.Text = Translation.Trans("Deny") + " (" + msg.FromId + ") " + Translation.Trans("message");
                        cme.MouseClick += new MouseEventHandler(msg.SendDenyMsgUser);
                        cmel.Add(cme);
                    }
                }
                else if (i == 2)
                {
                    if (!msg.IsSend)
                    {
                        cme.Text = Translation.Trans("Delete");
                        cme.MouseClick += new MouseEventHandler(msg.SendRemoveMsg);
                        cmel.Add(cme);
                    }
                }

                // Only elements that were given text are placed, loaded and sized to 250x20; they
                // start hidden.
                if (!string.IsNullOrEmpty(cme.Text))
                {
                    cme.Location = new Vector2(0, 20 * i);
                    cme.LoadContent();
                    cme.Size = new Vector2(250, 20);
                    cme.IsVisible = false;
                }
            }
            // Hands the collected list, which is empty for a sent message, to the base menu.
            this.SetContextElement(cmel, true);
        }
    }
}
