/*
 * A settings window with three combo boxes for language, mode and resolution, each exposed as a
 * string property. Getters return the value half of the selected key/value pair, and setters
 * select an entry by its value. Clicking Save first raises Save, so subscribers can store the
 * choices. It then opens a bilingual notice that is shrunk to fit the activity width and centred
 * over this window.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

using System.Collections;

using Holdem.Controls;
using Holdem.Collections;


namespace Holdem.UI
{
    class SelectModeWindow : Window
    {
        public event System.EventHandler Save;
        protected virtual void OnSave(System.EventArgs e)
        {
            if (Save != null)
                Save(this, e);
        }

        private Label lblMode;
        private ComboBox cbMode;
        /// <summary>
        /// Returns the untranslated value, for example "Mobile", so the stored setting does not
        /// depend on the current display language.
        /// </summary>
        public string SeletedMode
        {
            get { return this.cbMode.SelectedKeyValue.Value; }
            set { this.cbMode.SetKeyByValue(value); }
        }

        private Label lblResolution;
        private ComboBox cbResolution;
        public string SelectedResolution
        {
            get { return this.cbResolution.SelectedKeyValue.Value; }
            set { this.cbResolution.SetKeyByValue(value); }
        }

        private Label lblLang;
        private ComboBox cbLang;
        public string SelectedLang
        {
            get { return this.cbLang.SelectedKeyValue.Value; }
            set { this.cbLang.SetKeyByValue(value); }
        }

        private MainButton btnSave;
        public SelectModeWindow(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont, Hashtable htEffect)
            : base(dicImage, dicFont, htEffect)
        {
            this.HasComboBox = true;
            this.HasCloseWin = true;

            lblLang = new Label(dicImage, dicFont);
            lblLang.Location = new Vector2(10, 20 + Window.BarHeight);
            lblLang.Text = Translation.Trans("Language") + " : ";

            List<KeyValuePair<string, string>>  list = new List<KeyValuePair<string, string>>();
            list.Add(new KeyValuePair<string, string>("English", "en"));
            // Each key is the name shown to the user and each value is the language code returned
            // by SelectedLang.
            list.Add(new KeyValuePair<string, string>("Español", "es"));

            this.cbLang = new ComboBox(dicImage, dicFont, list, 120);
            this.cbLang.Location = new Vector2(160, 20 + Window.BarHeight);
            // Defaults to English until a caller sets SelectedLang to another code.
            this.cbLang.SelectedKeyValue = new KeyValuePair<string, string>("English", "en");

            this.lblMode = new Label(dicImage, dicFont);
            this.lblMode.Location = new Vector2(10, 50 + Window.BarHeight);
            this.lblMode.Text = Translation.Trans("Mode") + " : ";

            list = new List<KeyValuePair<string, string>>();
            // Keys are translated for display, but values stay fixed, so SetKeyByValue and
            // SeletedMode work in either language.
            list.Add(new KeyValuePair<string, string>(Translation.Trans("PC / Tablet"), "PC / Tablet"));
            list.Add(new KeyValuePair<string, string>(Translation.Trans("Mobile"), "Mobile"));

            this.cbMode = new ComboBox(dicImage, dicFont, list, 120);
            this.cbMode.Location = new Vector2(160, 50 + Window.BarHeight);
            this.cbMode.SelectedKeyValue = new KeyValuePair<string, string>(Translation.Trans("PC / Tablet"), "PC / Tablet");
            this.lblResolution = new Label(dicImage, dicFont);
            this.lblResolution.Location = new Vector2(10, 80 + Window.BarHeight);
            this.lblResolution.Text =  Translation.Trans("Resolution") + " : ";

            list = new List<KeyValuePair<string, string>>();

            // The options are the current screen size scaled by 1, 0.8, 0.625 and 0.5, with each
            // part truncated by the int cast. On a 1280 by 720 screen this gives 1280 X 720, 1024
            // X 576, 800 X 450 and 640 X 360. Key and value are the same string.
            list.Add(new KeyValuePair<string, string>(Game1.ScreenWidth + " X " + Game1.ScreenHeight, Game1.ScreenWidth + " X " + Game1.ScreenHeight));
            list.Add(new KeyValuePair<string, string>(((int)(Game1.ScreenWidth * 0.8)) + " X " + ((int)(Game1.ScreenHeight * 0.8)), ((int)(Game1.ScreenWidth * 0.8)) + " X " + ((int)(Game1.ScreenHeight * 0.8))));
            list.Add(new KeyValuePair<string, string>(((int)(Game1.ScreenWidth * 0.625)) + " X " + ((int)(Game1.ScreenHeight * 0.625)), ((int)(Game1.ScreenWidth * 0.625)) + " X " + ((int)(Game1.ScreenHeight * 0.625))));
            list.Add(new KeyValuePair<string, string>(((int)(Game1.ScreenWidth * 0.5)) + " X " + ((int)(Game1.ScreenHeight * 0.5)), ((int)(Game1.ScreenWidth * 0.5)) + " X " + ((int)(Game1.ScreenHeight * 0.5))));
            
            this.cbResolution = new ComboBox(dicImage, dicFont, list, 120);
            this.cbResolution.Location = new Vector2(160, 80 + Window.BarHeight);
            // The default selection is the full screen size, matching the first option built
            // above.
            this.cbResolution.SelectedKeyValue = new KeyValuePair<string, string>(Game1.ScreenWidth + " X " + Game1.ScreenHeight, Game1.ScreenWidth + " X " + Game1.ScreenHeight);

           
            this.btnSave = new MainButton(dicImage, dicFont);
            this.btnSave.Location = new Vector2(110, 130 + Window.BarHeight);
            this.btnSave.Text = Translation.Trans("Save");
            this.btnSave.MouseClick += (s, e) =>
                {
                    // Save is raised before the notice appears, so handlers store the settings
                    // while this window is still in its current state.
                    this.OnSave(null);
                    MessageWindow msgW = new MessageWindow(dicImage, dicFont, htEffect, true);
                    this.CreateWindow(msgW);
                    msgW.NoticeMsg("Has been saved.\r\nPlease restart the game to apply setting.\r\n * Quit : double touch the back button.\r\n\r\n" +
                        "Se ha guardado.\r\nPor favor, reinicie el juego para aplicar configuración.\r\n * Salir: doble toque en el botón atrás.\r\n", 10000, "confirm");
                    // If the notice is wider than the activity, both axes are scaled by
                    // ActivityWidth / width. For example, a 600-wide notice on a 480-wide activity
                    // gets a factor of 0.8 and ends 480 wide.
                    if (msgW.Size.X > Game1.ActivityWidth)
                    {
                        msgW.Scale3 = msgW.Scale3 * new Vector2(Game1.ActivityWidth / msgW.Size.X, Game1.ActivityWidth / msgW.Size.X);
                        msgW.SetPrincipalWindowScale3();
                        msgW.SetScale3();
                    }
                    // Centres the notice horizontally over this window, level with its top edge.
                    msgW.Location2 = this.Pos + new Vector2(this.Size.X / 2 - msgW.Size.X / 2, 0);
                };


            this.Controls.Add(lblLang);
            this.Controls.Add(cbLang);
            this.Controls.Add(this.lblMode);
            this.Controls.Add(this.cbMode);
            this.Controls.Add(this.lblResolution);
            this.Controls.Add(this.cbResolution);           
            this.Controls.Add(this.btnSave);
        }
        public override void LoadContent()
        {
            base.LoadContent();
            // The 300 by 210 size leaves room for three rows spaced 30 apart, with the button
            // below them.
            this.Size = new Vector2(300, 210);
        }
    }
}
