/*
 * Shows a popup menu placed just above the control that opened it, rebuilt from scratch each time
 * it opens. Each of its ten rows is wired to a handler fetched by key from the parent TaskBar's
 * DicEvent, so the menu runs no actions of its own. The message row and the menu width reflect the
 * shared static unread count at build time. After building, the position is clamped to the screen.
 */
namespace Holdem.UI
{
    using System.Collections.Generic;

    using Holdem.Controls;
    
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    class StartContextMenu : ContextMenu
    {
        /// <summary>
        /// Shared across all instances and read only when the menu is rebuilt, so a changed count
        /// shows the next time the menu opens.
        /// </summary>
        public static int CntNewMsg;

        public StartContextMenu(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
            : base(dicImage, dicFont)
        {
            Name = "StartContextMenu";
        }

        public override void SetContextMenu(object sender, MouseEventArgs e)
        {
            base.SetContextMenu(sender, e);

            // Elements are rebuilt before positioning, and Size.Y is then used to lift the menu
            // above the sender.
            this.SetContextElement();

            Control ctrl = sender as Control;
            // Offsets the sender's Pos by half its scaled origin size, then moves up by the menu
            // height so the menu ends just above the sender.
            this.Location2 = ctrl.Pos - ctrl.OriginSize / 2f * ctrl.Scale3 - new Vector2(0, Size.Y);
            
            // Left and top are clamped first, right and bottom second, so when the menu is larger
            // than the screen the right and bottom edges win. Example: Pos.X=-15 becomes 0, and a
            // menu overshooting the width by 20 moves left by 20.
            if (this.Pos.X < 0)
                this.Location2 = new Vector2(0, Pos.Y);
            if (this.Pos.Y < 0)
                this.Location2 = new Vector2(Pos.X, 0);

            if (this.Pos.X + Size.X > Game1.ActivityWidth)
                this.Location2 = new Vector2(Game1.ActivityWidth - Size.X, Pos.Y);
            if (this.Pos.Y + Size.Y > Game1.ActivityHeight)
                this.Location2 = new Vector2(Pos.X, Game1.ActivityHeight - Size.Y);
        }

        /// <summary>
        /// Row index fixes both label and handler key: 0 Wallet through 9 Quit. The parent is cast
        /// to TaskBar on every pass.
        /// </summary>
        void SetContextElement()
        {
            bool isNewMsg = StartContextMenu.CntNewMsg > 0;
            List<ContextMenuElement> list = new List<ContextMenuElement>();

            for (int i = 0; i < 10; i++)
            {
                ContextMenuElement e = new ContextMenuElement(this.dicImage, this.dicFont, i, this.dicFont["arial20"]);
                TaskBar tempTb = this.Parent as TaskBar;

                if (i == 0)
                {
                    e.Text = Translation.Trans("Wallet");
                    e.MouseClick += new MouseEventHandler(tempTb.DicEvent["OpenWallet"]);
                }
                else if (i == 1)
                {
                    if (StartContextMenu.CntNewMsg > 0)
                    {
                        e.DefaultBackColor = Color.Yellow;
                        e.BackColor = Color.Yellow;
                        e.OnCursorBackColor = Color.YellowGreen;
                    }
                    else
                    {
                        e.DefaultBackColor = Color.White;
                        e.BackColor = e.DefaultBackColor;
                        e.OnCursorBackColor = Color.WhiteSmoke;
                    }

                    // Example: CntNewMsg=4 gives the translated "Message List" followed by " +4";
                    // zero adds nothing.
                    e.Text = Translation.Trans("Message List") + ((StartContextMenu.CntNewMsg > 0) ? " +" + StartContextMenu.CntNewMsg : "");
                    e.MouseClick += new MouseEventHandler(tempTb.DicEvent["OpenMsgEntryViewerWin"]);

                    // click를 두번 해야 메세지 window에서 뜨는 것을 방지 하기 위한 임시코드
                    e.MouseClick += (s, e1) => { tempTb.NoticeNewMsg(0, null); };
                }
                else if (i == 2)
                {
                    e.Text = Translation.Trans("Write Message");
                    e.MouseClick += new MouseEventHandler(tempTb.DicEvent["OpenMsgSendWin"]);
                }
                else if (i == 3)
                {
                    e.Text = Translation.Trans("Refresh");
                    e.MouseClick += new MouseEventHandler(tempTb.DicEvent["RefreshCredit"]);
                }
                else if (i == 4)
                {
                    e.Text = Translation.Trans("Photo");
                    e.MouseClick += new MouseEventHandler(tempTb.DicEvent["OpenPhotoUploadWin"]);
                }
                else if (i == 5)
                {
                    e.Text = Translation.Trans("History");
                    e.MouseClick += new MouseEventHandler(tempTb.DicEvent["OpenLogViewer"]);
                }
                else if (i == 6)
                {
                    e.Text = Translation.Trans("Option");
                    e.MouseClick += new MouseEventHandler(tempTb.DicEvent["OpenOptionWin"]);
                }
                else if (i == 7)
                {
                    e.Text = Translation.Trans("Cashier");
                    e.MouseClick += new MouseEventHandler(tempTb.DicEvent["OpenCashierWin"]);
                }
                else if (i == 8)
                {
                    e.Text = Translation.Trans("Preferences");
                    e.MouseClick += new MouseEventHandler(tempTb.DicEvent["OpenEnvWin"]);
                }
                else if (i == 9)
                {
                    e.Text = Translation.Trans("Quit");
                    e.MouseClick += new MouseEventHandler(tempTb.DicEvent["Quit"]);
                }

                // Attached after the row's own handlers, so C_MouseClick runs after them on each
                // click.
                e.MouseClick += new MouseEventHandler(this.C_MouseClick);
                
                list.Add(e);
                // Rows are 40 pixels tall and stacked by index, so the ten rows span y=0 to y=400.
                e.Location = new Vector2(0, 40 * i);
                e.LoadContent();
                // Rows are 310 wide when there are unread messages, the case where the message row
                // gains its " +N" suffix, and 280 otherwise. The size is set after LoadContent.
                e.Size = new Vector2(isNewMsg?310:280, 40);
                e.IsVisible = false;
            }

            this.SetContextElement(list, true);
        }
    }
}
