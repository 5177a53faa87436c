/*
 * Hosts one RemoteWindow per linked Manager inside a resizable container, and sizes the container
 * to tile them within MaxPoint, which is the parent's full width and 40% of its height.
 * AddRemoteWin and RemoveRemoteWin swap in a fresh copy of rmtWinList instead of editing it. They
 * then recompute the size through SetWindowSize, or, while the container is minimized, set
 * isChangedInMinimized so the relayout happens on ReturnOriginSize. The first addition resets the
 * size and raises FirstAddRemoteWin; removing the last window disables the container and removes
 * its task icon.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;
using Holdem.Controls;

namespace Holdem.UI
{
    class RemoteEntryWindow : Window
    {
        public event EventHandler FirstAddRemoteWin;
        protected virtual void OnFirstAddRemoteWin(EventArgs e)
        {
            EventHandler handler = FirstAddRemoteWin;
            if (handler != null)
                handler(this, e);
        }

        readonly MainButton btnResize;
        /// <summary>
        /// Only ever replaced, never modified in place, so a loop still walking an earlier list,
        /// such as the FinishAnimate handler, is unaffected by additions and removals.
        /// </summary>
        private List<RemoteWindow> rmtWinList = new List<RemoteWindow>();
        private bool isChangedInMinimized = false;

        public RemoteEntryWindow(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
            : base(dicImage, dicFont)
        {
            HasComboBox = true;
            IsResizable = true;
            {//btnResize
                btnResize = new MainButton(dicImage, dicFont);
                btnResize.Location = new Vector2(30, 3);
                btnResize.Text = Translation.Trans("Resize");
                btnResize.MouseClick += (s, e) =>
                    {
                        // Works on a copy of the list and moves every child up by 30 units scaled
                        // by Scale3. A child that is already animating has its target shifted;
                        // otherwise the target is computed from its current position.
                        List<RemoteWindow> tempWinList = new List<RemoteWindow>(rmtWinList);
                        foreach (var rmtWin in tempWinList)
                        {
                            if (rmtWin.IsShowPosAni)
                            {
                                rmtWin.DestPos -= new Vector2(0, 30) * Scale3;
                            }
                            else
                            {
                                rmtWin.DestPos = rmtWin.Pos - new Vector2(0, 30) * Scale3;
                            }
                            rmtWin.SetPosAnimate(5, 0);
                        }
                    };
            }

            Controls.Add(btnResize);

            Resize += RemoteEntryWindow_Resize;
            ReturnOriginSize += RemoteEntryWindow_ReturnOriginSize;
            // Children take on the container's visibility once its animation ends.
            FinishAnimate += (s, e) => { rmtWinList.ForEach(r => r.IsVisible = IsVisible); };
        }

        private void RemoteEntryWindow_ReturnOriginSize(object sender, EventArgs e)
        {
            // Layout changes made while minimized are applied once on restore, using the first
            // remaining child as the size template.
            if (isChangedInMinimized)
            {
                isChangedInMinimized = false;
                RemoteWindow window = rmtWinList.FirstOrDefault();
                if (window != null)
                {
                    SetWindowSize(window);
                }
            }
        }

        void RemoteEntryWindow_Resize(object sender, StateEventArgs e)
        {
            RemoteWindow window = rmtWinList.FirstOrDefault();
            if (window != null)
            {
                // RoomNum is the ordering key passed to AlignWindow.
                AlignWindow(window, (w) => (w as RemoteWindow).RoomNum, true);
            }
        }

        public override void LoadContent()
        {
            base.LoadContent();

            btnResize.Scale2 = new Vector2(0.8f, 0.7f);
            IniSize();
        }

        private void IniSize()
        {
            Size = new Vector2(700, 160);
            // For example, a 1280x720 parent gives a MaxPoint of 1280x288.
            MaxPoint = parentWin.Size * new Vector2(1, 0.4f);
            Controls.ForEach(c => { if (!(c is Window)) { c.Scale3 = Scale3; } });
        }

        public void AddRemoteWin(Manager manager)
        {
            RemoteWindow rmtWin = new RemoteWindow(dicImage, dicFont, manager);
            List<RemoteWindow> tempRmtWinList = new List<RemoteWindow>(rmtWinList);
            tempRmtWinList.Add(rmtWin);
            rmtWinList = tempRmtWinList;
            CreateWindow(rmtWin);
            // The new child takes the container's current enabled state.
            rmtWin.IsSoleEnabled = false;
            rmtWin.IsEnabled = IsEnabled;

            if (rmtWinList.Count == 1)
            {
                IniSize();

                OnFirstAddRemoteWin(null);
            }

            if (!IsMinimized)
            {
                SetWindowSize(rmtWin);
            }
            else
            {
                isChangedInMinimized = true;
            }
        }

        public void RemoveRemoteWin(Manager manager)
        {
            // The window is located in SortedWindowList by its LinkedManager; after removal it
            // still serves as the size template for SetWindowSize below.
            RemoteWindow rmtWin = SortedWindowList.Find(s => (s is RemoteWindow) && ((s as RemoteWindow).LinkedManager == manager)) as RemoteWindow;
            List<RemoteWindow> tempRmtWinList = new List<RemoteWindow>(rmtWinList);
            tempRmtWinList.Remove(rmtWin);
            rmtWinList = tempRmtWinList;
            rmtWin.DisposeWindow(false);

            if (!IsMinimized)
            {
                SetWindowSize(rmtWin);
            }
            else
            {
                isChangedInMinimized = true;
            }

            if (rmtWinList.Count == 0)
            {
                IsEnabled = false;

                IniSize();
                if (LinkedTaskIcon != null)
                {
                    LinkedTaskIcon.Remove();
                }
            }
        }

        /// <summary>
        /// Finds a column count whose grid of OriginSize cells fits inside MaxPoint. Starting from
        /// one column, the row count grows each time search is a multiple of the column count. When
        /// the rows exceed MaxPoint.Y, a column is added and the rows become ceil(cnt / width); if
        /// the columns then exceed MaxPoint.X, the size is capped at MaxPoint. Example with 4
        /// children of 200x100 and a MaxPoint of 1280x288: on the third pass the rows reach 3 (300
        /// &gt; 288), so width becomes 2 and rows 2, giving a Size of 400 by 200 plus the 30-unit
        /// strip.
        /// </summary>
        private void SetWindowSize(RemoteWindow rmtWin)
        {
            int cnt = rmtWinList.Count;
            bool isOverMaxPoint = false;
            int width = 1;
            int height = 1;
            // currWh stays 1 throughout, so it leaves every product unchanged.
            float currWh = 1;
            int search = 0;
            do
            {
                search++;
                if (height * rmtWin.OriginSize.Y * currWh > MaxPoint.Y)
                {
                    width++;
                    height = (int)System.Math.Ceiling((float)cnt / (float)width);
                    if (width * rmtWin.OriginSize.X * currWh > MaxPoint.X)
                    {
                        isOverMaxPoint = true;
                        break;
                    }
                }
                else
                {
                    if (search % width == 0)
                        height++;
                }

            } while (search < cnt);

            // Rows are recomputed from the final column count because the loop can leave height
            // one higher than the grid needs.
            height = (int)System.Math.Ceiling((float)cnt / (float)width);

            if (isOverMaxPoint)
            {
                Size = MaxPoint;
            }
            else
            {
                // Adds a 30-unit height strip, scaled by Scale3, to the grid size.
                Size = new Vector2(width * rmtWin.OriginSize.X, height * rmtWin.OriginSize.Y) * currWh + new Vector2(0, 30) * Scale3;
            }
            // Caps the width once more, covering a grid wider than MaxPoint.X that the loop never
            // tested, such as a single column whose OriginSize.X already exceeds it.
            if (Size.X > MaxPoint.X)
            {
                Size = new Vector2(MaxPoint.X, Size.Y);
            }

            AlignWindow(rmtWin, (w) => (w as RemoteWindow).RoomNum, false);
        }
    }
}
