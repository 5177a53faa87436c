/*
 * A window that lists servers as stacked ServerInfoPnl rows. AddServerList appends a row under a
 * lock, grows the container and window to fit, and then raises AddControl. Clicking a row copies
 * its name, host and port into UserInfo, raises the close event and disables the window. When
 * IsNoSelect is set, the first Update picks the Order 0 row automatically.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

using System.Collections;

using Holdem.Controls;
using Holdem.Collections;


namespace Holdem.UI
{
    class ServerSelectWindow : Window
    {
        public event EventHandler<StateEventArgs> AddControl;
        protected virtual void OnAddControl(StateEventArgs e)
        {
            if (AddControl != null)
                AddControl(this, e);
        }

        private Panel serverEntryContainerPnl;

        /// <summary>
        /// When true, the user is not asked to choose, and the default server is picked once on the
        /// next Update.
        /// </summary>
        public bool IsNoSelect { get; set; }
        public ServerSelectWindow(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont, Hashtable htEffect = null)
            : base(dicImage, dicFont, htEffect)
        {
            this.HasComboBox = true;
            this.serverEntryContainerPnl = new Panel(dicImage, dicFont);
            this.serverEntryContainerPnl.Location = new Vector2(0, 30);
            this.serverEntryContainerPnl.Name = "ServerEntryContainerPnl";
            this.serverEntryContainerPnl.BackColor = Color.White;
            this.serverEntryContainerPnl.DefaultBackColor = Color.White;
            this.serverEntryContainerPnl.OnCursorBackColor = Color.White;

            this.Controls.Add(this.serverEntryContainerPnl);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            this.serverEntryContainerPnl.Size = new Vector2(400, 240);
            this.Text = Translation.Trans("Select Server");
            this.Size = new Vector2(400, 340);
        }
        public void AddServerList(string pName, string pTitle, string serverHost, int port)
        {
            try
            {
                ServerInfoPnl pnl = null;
                // The count of existing rows and the addition of the new row happen under one
                // lock, so the computed index matches the row's final position for any code that
                // locks the same collection.
                lock (this.serverEntryContainerPnl.Controls)
                {
                    int cnt = 0;
                    // The number of rows already present is the new row's index. The first server
                    // gets 0, which also makes it the default for ConnectDefaultServer.
                    cnt= this.serverEntryContainerPnl.Controls.Count(r => r is ServerInfoPnl);
                    
                    pnl = this.SetSiPnl(cnt, pName, pTitle, serverHost, port);
                    this.serverEntryContainerPnl.AddControl(pnl);
                    pnl.SetBackColor();
                    // The container height becomes row height times row count, so three 80-high
                    // rows give 240.
                    this.serverEntryContainerPnl.Size = new Vector2(this.serverEntryContainerPnl.OriginSize.X, pnl.OriginSize.Y * (cnt + 1));
                    // The window takes the container's width and is 30 taller, matching the
                    // container's offset of 30.
                    this.Size = new Vector2(this.serverEntryContainerPnl.OriginSize.X, this.serverEntryContainerPnl.OriginSize.Y + 30);
                }
                // The event is raised outside the lock. Any exception while adding is swallowed,
                // and AddControl is then not raised.
                OnAddControl(new StateEventArgs(pnl));
            }
            catch(Exception)
            {
            }
        }

        private ServerInfoPnl SetSiPnl(int cnt, string pName, string pTitle, string serverHost, int port)
        {
            ServerInfoPnl pnl = new ServerInfoPnl(this.dicImage, this.dicFont, cnt, pName, pTitle);

            // LoadContent sets the row's 400 by 80 size and runs before OriginSize.Y is read to
            // position the row.
            pnl.LoadContent();
            pnl.ServerHost = serverHost;
            pnl.Port = port;

            // Rows stack downward by index, so the row at index 2 sits at y 160.
            pnl.Location = new Vector2(0, cnt * pnl.OriginSize.Y);
            pnl.Priorty = 0.3f;

            pnl.MouseClick += (s, e) =>
            {
                UserInfo.ServerName = (s as ServerInfoPnl).ServerName;
                UserInfo.ServerHost = (s as ServerInfoPnl).ServerHost;
                UserInfo.Port = (s as ServerInfoPnl).Port;
                OnCloseWindow(null);
                this.IsEnabled = false;
            };
            return pnl;
        }

        public void ConnectDefaultServer()
        {
            // Selects the row with Order 0, which is the first server added.
            ServerInfoPnl defaultPnl = this.serverEntryContainerPnl.Controls.First(c => c is ServerInfoPnl && (c as ElementPanel).Order == 0) as ServerInfoPnl;

            if (defaultPnl != null)
            {
                UserInfo.ServerName = defaultPnl.ServerName;
                UserInfo.ServerHost = defaultPnl.ServerHost;
                UserInfo.Port = defaultPnl.Port;
                OnCloseWindow(null);
                this.IsEnabled = false;
            }
        }
        /// <summary>
        /// Ensures the automatic default connection happens at most once, even though Update runs
        /// every frame.
        /// </summary>
        bool isConnected = false;
        public override void Update(Rectangle mouseRect, GameTime gameTime)
        {
            if (IsNoSelect && !isConnected)
            {
                isConnected = true;
                ConnectDefaultServer();
            }
            base.Update(mouseRect, gameTime);
        }
    }
}
