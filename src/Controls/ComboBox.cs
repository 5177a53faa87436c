/*
 * A drop-down selection control built on Panel. ComboBox owns a container panel that holds one row
 * panel per key/value element. Rows are stacked 20 pixels apart, and the container sits below the
 * 20-pixel header. Clicking the header toggles the container through SetActive, which enables it,
 * adds or removes its rectangle in the parent window and sets IsActive on the children. A row
 * clicked on release writes its pair into the ComboBox two parent levels up, and any click on or
 * outside the container then closes it. LoadContent has to run before Draw, because it loads the
 * arrow texture and sizes the container and rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Holdem.Collections;

namespace Holdem.Controls
{
    class ComboBox : Panel
    {
        /// <summary>
        /// The setter shows the raw key as Text, while rows show the translated key.
        /// </summary>
        public KeyValuePair<string, string> SelectedKeyValue
        {
            get { return selectedKeyValue; }
            set { selectedKeyValue = value;
                Text = $"{value.Key}";
            }
        }
        KeyValuePair<string, string> selectedKeyValue = default;

        /// <summary>
        /// Its IsEnabled value is the open or closed state of the list, and SetActive copies it
        /// into IsActive.
        /// </summary>
        Panel elementContainerPnl = null;
        Texture2D scBtnMark;
        /// <summary>
        /// One width is shared by the header, the container and every row.
        /// </summary>
        float width = 0f;
        List<KeyValuePair<string, string>> elements = null;

        public ComboBox(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont, List<KeyValuePair<string, string>> elements, float width = 120f)
            : base(dicImage, dicFont)
        {
            this.width = width;
            this.elements = elements;

            var pnlLst = new List<ComboBoxElementPnl>();

            for (int i = 0; i < elements.Count; i++)
            {
                var pnl = new ComboBoxElementPnl(dicImage, dicFont, i, width);
                // The position comes from the index at 20 pixels per row, so row 2 sits at y=40
                // inside the container.
                pnl.Location = new Vector2(0, 20 * i);
                pnl.KeyValue = elements[i];
                pnlLst.Add(pnl);
            }

            elementContainerPnl = new Panel(dicImage, dicFont);
            elementContainerPnl.Controls.AddRange(pnlLst);
            elementContainerPnl.Location = new Vector2(0, 20);
            // The list starts closed until the header is clicked.
            elementContainerPnl.IsEnabled = false;
            elementContainerPnl.MouseClick += ElementContainerPnl_MouseClick;
            elementContainerPnl.MouseOutClick += ElementContainerPnl_MouseOutClick;
            elementContainerPnl.Name = "elementContainerPnl";

            Controls.Add(elementContainerPnl);

            MouseClick += ComboBox_MouseClick;

            Text = "PPP";

            DefaultBackColor = Color.LightGreen;
            OnCursorBackColor = Color.Wheat;
        }

        private void ElementContainerPnl_MouseOutClick(object sender, MouseEventArgs e)
        {
            SetActive(false);
        }

        private void ElementContainerPnl_MouseClick(object sender, MouseEventArgs e)
        {
            SetActive(false);
        }

        private void ComboBox_MouseClick(object sender, MouseEventArgs e)
        {
            // Each header click flips the list between open and closed.
            SetActive(elementContainerPnl.IsEnabled ? false : true);
        }

        public void SetKeyByValue(string val)
        {
            // With no match, FirstOrDefault yields a default pair whose Key is null, so the
            // selection is left unchanged. With duplicate values, the first element wins.
            var key = elements.FirstOrDefault(e => e.Value == val).Key;

            if (key != null)
            {
                this.SelectedKeyValue = new KeyValuePair<string, string>(key, val);
            }

        }

        /// <summary>
        /// This uses parentWin, which LoadContent looks up when it is still null, so it depends on
        /// LoadContent having run.
        /// </summary>
        public void SetActive(bool isActive)
        {
            elementContainerPnl.IsEnabled = isActive;
            IsActive = elementContainerPnl.IsEnabled;

            if (isActive)
            {
                parentWin.AddControlRect(elementContainerPnl);
            }
            else
            {
                parentWin.RemoveControlRect(elementContainerPnl);
            }
            if (isActive == false)
            {
                Control.WriteLine($"콤보 액티브 : {this.Name}");
            }

            // Every child, the container included, gets the same active flag as the list's open
            // state.
            foreach (var control in this.Controls)
            {
                control.IsActive = elementContainerPnl.IsEnabled;
            }

            elementContainerPnl.ScrollMoveThumb(this, null);
        }

        public override void LoadContent()
        {
            // The container's Controls list is locked, so code that locks the same list waits
            // until sizing is done.
            lock (elementContainerPnl.Controls)
            {
                base.LoadContent();

                scBtnMark = dicTexture["scBtnMark"];

                // The height is the row count times 20, so five elements give a 100-pixel-tall
                // list.
                elementContainerPnl.Size = new Vector2(width, elementContainerPnl.Controls.Count(e => e is ComboBoxElementPnl) * 20);
                // The scroll bar is turned off here, so the loop below always gives rows the full
                // width rather than width minus 20.
                elementContainerPnl.HasScrollBar = false;

                foreach (Control control in elementContainerPnl.Controls)
                {
                    if (control is ComboBoxElementPnl)
                    {
                        control.Size = elementContainerPnl.HasScrollBar ? new Vector2(width - 20f, 20) : new Vector2(width, 20);
                    }
                }
                this.Size = new Vector2(width, 20);

                elementContainerPnl.ScrollMoveThumb(this, null);

                if (parentWin == null)
                {
                    GetParentWindow(elementContainerPnl, ref parentWin);
                }
            }
        }

        public override void Draw(SpriteBatch sp)
        {
            base.Draw(sp);

            if (IsVisible)
            {
                // The arrow texture is drawn in the rightmost 20-pixel cell, scaled by Scale3 and
                // flipped vertically. A small depth offset is added to the panel's layer.
                sp.Draw(scBtnMark, Pos + new Vector2(Size.X - 20 * Scale3.X, 0), new Rectangle(0, 0, 20, 20), Color.White, 0f, Vector2.Zero, Scale3, SpriteEffects.FlipVertically, Level / 1000f + Priorty + 0.082f);
            }
        }

    }

    class ElementPanel : Panel
    {
        public int Order { get; set; }
        public bool IsSelected { get; set; } = false;

        public KeyValuePair<string, string> KeyValue
        {
            get { return keyValue; }
            set { keyValue = value;
                // Row text is the key passed through Translation.Trans. The Value is kept only in
                // the pair.
                Text = Translation.Trans($"{value.Key}");
            }
        }
        KeyValuePair<string, string> keyValue = default;

        public ElementPanel(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont) : base(dicImage, dicFont)
        {
        }
    }

    class ComboBoxElementPnl : ElementPanel
    {
        float width = 0f;
        /// <summary>
        /// This hides the base Order, so only sets made through this type reposition the row. The
        /// row's y is Order times the current height, so Order 3 at height 20 gives y=60.
        /// </summary>
        public new int Order
        {
            get { return base.Order; }
            set
            {
                base.Order = value;

                this.Location = new Vector2(0, base.Order * this.Size.Y);
            }
        }


        public ComboBoxElementPnl(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont, int order, float width = 80f)
            : base(dicImage, dicFont)
        {
            this.width = width;
            Order = order;
            MouseClick += ComboBoxElementPnl_MouseClick;
            DefaultBackColor = Color.White;
            OnCursorBackColor = Color.WhiteSmoke;
        }

        /// <summary>
        /// Parent is the container and Parent.Parent is the ComboBox, whose SelectedKeyValue
        /// receives this row's pair.
        /// </summary>
        private void ComboBoxElementPnl_MouseClick(object sender, MouseEventArgs e)
        {
            ((Parent.Parent as ComboBox)).SelectedKeyValue = this.KeyValue;
            Control.WriteLine(this.KeyValue.Value);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // After base loading, the row's size is fixed at the shared width and 20 pixels high.
            Size = new Vector2(width, 20);
        }

        /// <summary>
        /// A click needs a press and then a release while the cursor stays over the row and the row
        /// is in front. pressState[0] holds the press between frames.
        /// </summary>
        public override void Update(Rectangle mouseRect, GameTime gameTime)
        {
            if (IsEnabled)
            {
                this.Controls.ForEach(c => c.Update(mouseRect, gameTime));

                if (IsFront)
                {
                    if (this.Rect.Intersects(mouseRect))
                    {
                        OnOnCursor(null);

                        // A mouse left button or a touch press only latches the state. Nothing
                        // fires yet.
                        if (Mouse.GetState().LeftButton == ButtonState.Pressed || InputTouch.GetTouchPressed())
                        {
                            if (pressState[0] == false)
                            {
                                pressState[0] = true;
                            }
                        }
                        else
                        {
                            if (pressState[0] == true)
                            {
                                pressState[0] = false;

                                // The release over a latched row is the moment the click fires,
                                // after the row takes focus.
                                IsFocus = true;

                                OnMouseClick(new MouseEventArgs { MouseRect = mouseRect });

                            }
                        }
                    }
                    else
                    {
                        // Leaving the row drops a latched press, so only a release over it
                        // counts.
                        pressState[0] = false;
                        OnOffCursor(null);
                    }
                }
                else
                {
                    // A row that is not in front never keeps the hover state.
                    OnOffCursor(null);
                }
            }
        }
    }


}
