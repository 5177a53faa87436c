/*
 * Shows one message as a 459-pixel-wide row, with its title at the left, its date right-aligned,
 * and a back color set by whether it was sent or read. Received messages also get a context menu.
 * The constructor builds the labels and a disabled context menu. LoadContent must run afterwards,
 * because it sets the row size, places the date label against that size and fills the menu. Each
 * menu entry writes a command through RWConnection, and deleting also raises RemoveElement so the
 * owner can drop the row.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Holdem.Controls;

namespace Holdem.UI
{
    class MessageInfoPnl : ElementPanel
    {
        public event EventHandler<StateEventArgs> Loading;
        protected virtual void OnLoading(StateEventArgs e)
        {
            if (Loading != null)
                Loading(this, e);
        }

        public event EventHandler<StateEventArgs> RemoveElement;
        protected virtual void OnRemoveElement(StateEventArgs e)
        {
            if (RemoveElement != null)
                RemoveElement(this, e);
        }

        bool isSend;
        /// <summary>
        /// The setter calls SetBackColor even when the value is unchanged, so assigning the same
        /// value still reapplies the color; IsRead behaves the same way.
        /// </summary>
        public bool IsSend
        {
            get { return isSend; }
            set
            {
                if (isSend != value)
                {
                    isSend = value;
                }
                SetBackColor();
            }
        }

        bool isRead;
        public bool IsRead
        {
            get { return isRead; }
            set
            {
                if (isRead != value)
                {
                    isRead = value;
                }
                SetBackColor();
            }
        }

        public string MsgKey
        {
            get;
            set;
        }

        public string FromId
        {
            get;
            set;
        }

        public string ToId
        {
            get;
            set;
        }

        public string Title
        {
            get;
            set;
        }

        public string Date
        {
            get;
            set;
        }

        public string Content
        {
            get;
            set;
        }

        ContextMenu cm;

        Label lblTitle, lblDate;

        Dictionary<string, Texture2D> dicImage;
        Dictionary<string, SpriteFont> dicFont;

        public MessageInfoPnl(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont
            , int order, string pMsgKey, string pTitle, string pDate)
            : base(dicImage, dicFont)
        {
            this.dicImage = dicImage;
            this.dicFont = dicFont;
            Order = order;
            MsgKey = pMsgKey;
            Title = pTitle;
            Date = pDate;

            this.lblTitle = new Label(this.dicImage, this.dicFont);
            this.lblTitle.Location = new Vector2(5, 5);
            this.lblTitle.Text = pTitle;

            this.lblDate = new Label(this.dicImage, this.dicFont);
            this.lblDate.Text = pDate;

            // The menu starts disabled and empty; its entries are added only in LoadContent,
            // through SetContextElement.
            this.cm = new ContextMenu(this.dicImage, this.dicFont);
            this.cm.Priorty = 0.9f;
            this.cm.IsEnabled = false;
            this.cm.Name = "cmMI";

            this.Name = "miPnl";

            this.MouseClick += new MouseEventHandler(MessageInfoPnl_MouseClick);

            this.Controls.Add(this.lblTitle);
            this.Controls.Add(lblDate);
            this.Controls.Add(this.cm);            
        }

        void MessageInfoPnl_MouseClick(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Builds up to three entries (report and deny, deny, delete), and each is added only for a
        /// received message (isSend false); for a sent message an empty list is passed to the menu.
        /// Entries are placed by index at 20 pixels per slot, so the delete entry sits at y 40.
        /// isSend is read when this runs, so changing IsSend later does not rebuild the menu.
        /// </summary>
        private void SetContextElement()
        {
            List<ContextMenuElement> lce = new List<ContextMenuElement>();

            for (int i = 0; i < 3; i++)
            {
                ContextMenuElement ce = new ContextMenuElement(this.dicImage, this.dicFont, i);
                if (i == 0)
                {
                    if (!isSend)
                    {
                        ce.Text = Translation.Trans("Report") + " & " + Translation.Trans("Deny") + " (" + FromId  + ") " + Translation.Trans("message");
                        ce.MouseClick += new MouseEventHandler(SendReportMsg);
                        lce.Add(ce);
                    }
                }
                else if (i == 1)
                {
                    if (!isSend)
                    {
                        ce.Text = Translation.Trans("Deny") + " (" + FromId + ") " + Translation.Trans("message");
                        ce.MouseClick += new MouseEventHandler(SendDenyMsgUser);
                        lce.Add(ce);
                    }
                }
                else if (i == 2)
                {
                    if (!isSend)
                    {
                        ce.Text = Translation.Trans("Delete");
                        ce.MouseClick += new MouseEventHandler(SendRemoveMsg);
                        lce.Add(ce);
                    }
                }
                // Only entries that were given text are positioned, loaded and then sized to 250
                // by 20.
                if (!string.IsNullOrEmpty(ce.Text))
                {
                    ce.Location = new Vector2(0, 20 * i);
                    ce.LoadContent();
                    ce.Size = new Vector2(250, 20);
                }
            }

            this.cm.SetContextElement(lce, true);
        }

        /// <summary>
        /// The same guard is used by all three handlers: nothing is sent without a message key or
        /// for a sent message. Command fields are joined with '$'. This command carries only the
        /// sender id, yet it still requires MsgKey.
        /// </summary>
        public void SendDenyMsgUser(object sender, MouseEventArgs e)
        {
            if (string.IsNullOrEmpty(MsgKey) || isSend)
                return;            

            RWConnection.Write("denyMsgUser$" + FromId, false);
        }

        public void SendReportMsg(object sender, MouseEventArgs e)
        {
            if (string.IsNullOrEmpty(MsgKey) || isSend)
                return;

            RWConnection.Write("reportMsg$" + FromId + "$" + MsgKey, false);
        }

        public void SendRemoveMsg(object sender, MouseEventArgs e)
        {
            if (string.IsNullOrEmpty(MsgKey) || isSend)
                return;

            // The delete command is written first, and then RemoveElement fires with this panel as
            // its state.
            RWConnection.Write("deleteMsg$" + MsgKey, false);

            OnRemoveElement(new StateEventArgs(this));
        }

        public override void LoadContent()
        {
            base.LoadContent();
            // The size must be set before lblDate is placed, because the date's x is the row width
            // minus the label width: a 100-pixel-wide date lands at x 359.
            this.Size = new Vector2(459, 20);

            this.lblDate.Location = new Vector2(this.Size.X - this.lblDate.Size.X, 5);
            SetContextElement();
        }

        /// <summary>
        /// Sent takes precedence over read. Unread received messages use LightGray (211, 211, 211)
        /// shifted to (211, 181, 141), a tan tone.
        /// </summary>
        private void SetBackColor()
        {
            if (IsSend)
                DefaultBackColor = Color.LightGreen;
            else if (IsRead)
                DefaultBackColor = Color.LightGray;
            else                
                DefaultBackColor = new Color(Color.LightGray.R, Color.LightGray.G - 30, Color.LightGray.B - 70);
        }

        public override void Draw(SpriteBatch sp)
        {
            base.Draw(sp);
        }
    }
}
