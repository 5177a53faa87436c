using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Holdem.Controls;
using Holdem.UI;

namespace Holdem
{
    /// <summary>
    /// The bar along the bottom of the screen. Its Start button opens the StartContextMenu, whose
    /// entries run the DicEvent handlers that Game1 registers. The window icons follow in their
    /// order (the lobby, then Room Control), then the tables: one table shows its own icon, and
    /// several are gathered behind one group icon that lists them in a RoomGroupContextMenu.
    /// </summary>
    class TaskBar : Window
    {
        /// <summary>
        /// The Start menu actions by name, as set by SetDicEvent.
        /// </summary>
        public Dictionary<string, EventHandler> DicEvent { get; private set; }

        readonly ImageButton iBtnStart;
        readonly Label lblNewMsg; // unread message mark beside Start
        readonly StartContextMenu scMenu;

        readonly ImageButton iBtnRoomGroup;
        readonly Label lblRoomGroup; // number of tables in the group
        readonly RoomGroupContextMenu rgcMenu;

        readonly List<TaskIconButton> taskIconList = new List<TaskIconButton>();
        readonly List<TaskIconButton> roomIconList = new List<TaskIconButton>();

        public TaskBar(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont, Hashtable htEffect)
            : base(dicImage, dicFont, htEffect)
        {
            DicEvent = new Dictionary<string, EventHandler>();

            scMenu = new StartContextMenu(dicImage, dicFont);
            scMenu.IsEnabled = false;

            iBtnStart = new ImageButton(dicImage, "winIcon", new Rectangle(0, 0, 50, 40));
            iBtnStart.Location = new Vector2(30, 5);
            iBtnStart.MouseClick += new MouseEventHandler(scMenu.SetContextMenu);

            lblNewMsg = new Label(dicImage, dicFont);
            lblNewMsg.Location = new Vector2(80, 5);
            lblNewMsg.BackColor = Color.Red;
            lblNewMsg.FontColor = Color.Yellow;
            lblNewMsg.IsEnabled = false;

            rgcMenu = new RoomGroupContextMenu(dicImage, dicFont);
            rgcMenu.IsEnabled = false;
            // The menu keeps this very list, so its Add and Remove calls below change roomIconList.
            rgcMenu.AddRangeTaskIconBtn(roomIconList);

            iBtnRoomGroup = new ImageButton(dicImage, "winIcon2", new Rectangle(0, 0, 50, 40));
            iBtnRoomGroup.IsEnabled = false;
            iBtnRoomGroup.MouseClick += new MouseEventHandler(rgcMenu.SetContextMenu);

            lblRoomGroup = new Label(dicImage, dicFont);
            lblRoomGroup.Location = new Vector2(5, 5);
            lblRoomGroup.Priorty = 0.01f;
            iBtnRoomGroup.Controls.Add(lblRoomGroup);

            Controls.Add(iBtnStart);
            Controls.Add(lblNewMsg);
            Controls.Add(iBtnRoomGroup);
            Controls.Add(scMenu);
            Controls.Add(rgcMenu);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // High enough for the 40-high icons; Game1 sets the width to the screen's.
            Size = new Vector2(Game1.Width, 50);
        }

        /// <summary>
        /// Keeps the bar, and its menus, in front of the lobby and the tables, which leave their
        /// foot to it; a window brought in front of them, such as a table's auto settings window
        /// that reaches the foot of the screen, stays in front of the bar.
        /// </summary>
        public override void Update(Rectangle mouseRect, GameTime gameTime)
        {
            List<Window> order = parentWin.SortedWindowList;
            if (order.Skip(order.IndexOf(this)).Any(w => w is RoomSelectWindow || w is Manager))
                SortWindow(this);
            base.Update(mouseRect, gameTime);
        }

        public void SetDicEvent(string key, EventHandler handler)
        {
            DicEvent[key] = handler;
        }

        /// <summary>
        /// Places a window's icon after Start; order is its place among these icons (0 the lobby, 1
        /// Room Control).
        /// </summary>
        public void AddTaskIcon(TaskIconButton iBtn, int order)
        {
            iBtn.RemoveTaskIcon += TaskIcon_RemoveTaskIcon;
            taskIconList.Insert(Math.Min(order, taskIconList.Count), iBtn);
            AddControl(iBtn);
            ArrangeTaskIcon();
        }

        /// <summary>
        /// Adds a table's icon. With a second table the icons leave the bar for the group menu.
        /// </summary>
        public void AddRoomTaskIcon(TaskIconButton iBtn)
        {
            iBtn.RemoveTaskIcon += TaskIcon_RemoveTaskIcon;
            // Picking a table from the group menu also closes the menu.
            iBtn.MouseClick += new MouseEventHandler(rgcMenu.C_MouseClick);
            rgcMenu.AddTaskIconBtn(iBtn);

            if (roomIconList.Count == 1)
                AddControl(iBtn);
            else if (roomIconList.Count == 2)
                RemoveControl(roomIconList[0]);
            ArrangeTaskIcon();
        }

        /// <summary>
        /// Sets the unread count that the Start menu shows and marks Start while it is above 0. A
        /// message that has just arrived (info given) also plays the message sound.
        /// </summary>
        public void NoticeNewMsg(int cnt, string[] info)
        {
            StartContextMenu.CntNewMsg = cnt;
            lblNewMsg.Text = "+" + cnt;
            lblNewMsg.IsEnabled = cnt > 0;

            if (info != null) PlayEffect("message");
        }

        void TaskIcon_RemoveTaskIcon(object sender, EventArgs e)
        {
            TaskIconButton iBtn = sender as TaskIconButton;
            taskIconList.Remove(iBtn);
            rgcMenu.RemoveTaskIconBtn(iBtn);
            RemoveControl(iBtn);
            // The group menu is closed so it never shows a gone icon; it is rebuilt when it opens.
            rgcMenu.SetActive(false);

            // Down to one table, its icon comes back from the group to the bar.
            if (roomIconList.Count == 1 && !Controls.Contains(roomIconList[0]))
                AddControl(roomIconList[0]);
            ArrangeTaskIcon();
        }

        /// <summary>
        /// Lays the icons out left to right, 80 apart from x 30 as in RoomGroupContextMenu: Start,
        /// the window icons, then the table icon or the group icon.
        /// </summary>
        void ArrangeTaskIcon()
        {
            int i = 1;
            foreach (TaskIconButton iBtn in taskIconList)
                iBtn.Location = new Vector2(30 + 80 * i++, 5);

            if (roomIconList.Count == 1)
                roomIconList[0].Location = new Vector2(30 + 80 * i, 5);
            iBtnRoomGroup.Location = new Vector2(30 + 80 * i, 5);
            iBtnRoomGroup.IsEnabled = roomIconList.Count > 1;
            lblRoomGroup.Text = roomIconList.Count.ToString();
        }
    }
}
