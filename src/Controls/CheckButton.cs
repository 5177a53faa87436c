/*
 * Button that hosts a CheckBox child and forwards its text, font and check state to it, so the
 * whole button acts as one large check box. A click toggles the child's IsChecked directly, while
 * setting the IsChecked property also calls the Checked action, so clicks do not raise Checked.
 * Hover, press and leave rescale the button and its children to 1.1, 0.9 and 1.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Holdem.Controls
{
    class CheckButton : Button
    {
        #region Propt
        public Vector2 FontScale { get { return chkBox.Scale2; } set { chkBox.Scale2 = value; } }
        /// <summary>
        /// Hides Button.FontColor and reads and writes the child's colour instead.
        /// </summary>
        public Color FontColor { get { return chkBox.FontColor; } set { chkBox.FontColor = value; } }
        public bool IsChecked
        {
            get { return chkBox.IsChecked; }
            set
            {
                chkBox.IsChecked = value;
                if (Checked != null) Checked();
            }
        }
        public float FontSize
        {
            get { return fontSize; }
            set
            {
                fontSize = value;
                chkBox.FontSize = value;
            }
        }
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                chkBox.Text = value;
            }
        }
        string text = "";
        /// <summary>
        /// Called only from the IsChecked setter, after the child's state has changed.
        /// </summary>
        public Action Checked;
        #endregion
        #region Field
        float fontSize;
        Texture2D btnImage, btnCover;
        SpriteFont font;
        CheckBox chkBox;
        Dictionary<string, Texture2D> dicImage;
        Dictionary<string, SpriteFont> dicFont;
        #endregion
        public CheckButton(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
        {
            this.dicImage = dicImage;
            this.dicFont = dicFont;

            chkBox = new CheckBox(dicImage, dicFont);
            chkBox.Scale2 = new Vector2(0.6f, 0.7f);
            // The button's Priorty is read once here, so a later change to it does not reach the
            // child.
            chkBox.Priorty = Priorty + 0.05f;
            BackColor = Color.DarkSalmon;
            FontColor = Color.White;

            MouseClick += CheckButton_MouseClick;
            KeyPress += Btn_KeyPress;
            OnCursor += Btn_OnCursor;
            OffCursor += Btn_OffCursor;

            Controls.Add(chkBox);
            Text = "";
        }

        void CheckButton_MouseClick(object sender, MouseEventArgs e)
        {
            chkBox.IsChecked = !chkBox.IsChecked;
        }

        void Btn_OffCursor(object sender, MouseEventArgs e)
        {
            // The sender is this button, since these handlers are subscribed only to its own
            // events, so the button is rescaled together with its children.
            foreach (var c in Controls) c.Scale = 1; ((Control)sender).Scale = 1;
        }

        void Btn_OnCursor(object sender, MouseEventArgs e)
        {
            foreach (var c in Controls) c.Scale = 1.1f; ((Control)sender).Scale = 1.1f;
        }

        void Btn_KeyPress(object sender, MouseEventArgs e)
        {
            foreach (var c in Controls) c.Scale = 0.9f; ((Control)sender).Scale = 0.9f;
        }

        public override void LoadContent()
        {
            // The base call loads the child first, so chkBox.Size is already measured when its
            // Center is set below.
            base.LoadContent();
            btnImage = dicImage["btnOrange"];
            btnCover = dicImage["btnCover"];
            // Centring the origin on the image makes Pos the middle of the button, so hover and
            // press scaling grow and shrink it about its centre.
            Center = new Vector2(btnImage.Width / 2, btnImage.Height / 2);
            Size = new Vector2(btnImage.Width, btnImage.Height);
            font = dicFont["arial11"];
            chkBox.Location = new Vector2(5, 5);
            chkBox.Center = chkBox.Size/2;
        }
        public override void Draw(SpriteBatch sp)
        {
            base.Draw(sp);
            if (IsVisible)
            {
                // Children draw first and their own Draw decides whether they show; layering comes
                // from their depth values.
                foreach (var c in Controls) c.Draw(sp);
                if (IsEnabled)
                {
                    sp.Draw(btnImage, Pos, null, IsFrozen ? Color.LightGray : BackColor, 0, Center,
                        Scale * Scale2 * Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.091f);
                    // Drop shadow offset by ceil(3 × Scale) to the lower right at depth 0.090,
                    // just beneath the face; IsFrozen greys the face with LightGray.
                    sp.Draw(btnImage, Pos + new Vector2((float)Math.Ceiling(3 * Scale), (float)Math.Ceiling(3 * Scale)) * Scale3, null,
                        new Color(0.1f, 0.1f, 0.1f, 0.5f), 0, Center,
                        Scale * Scale2 * Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.090f);
                }
                else
                {
                    sp.Draw(btnImage, Pos, null, new Color(50,50,50,50), 0, Center,
                    Scale * Scale2 * Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.091f);
                }
            }
        }
    }
}
