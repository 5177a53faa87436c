/*
 * Builds a settings window with a save button and five labelled combo boxes: display mode,
 * language, resolution, table image and background image. Each combo holds pairs of shown text and
 * a stored value. The Selected properties read and write the stored value, so callers exchange
 * codes such as "en" or "table06" rather than translated text. The window stores nothing itself.
 * Clicking save raises Save so the owner can read those properties, then shows a notice asking for
 * a restart. The layout is fixed in pixels, and the window size is set in LoadContent.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Holdem.Controls;

namespace Holdem.UI
{
    class EnvironmentSettingWindow : Window
    {
        /// <summary>
        /// Raised with this window as sender and null args when the save button is clicked.
        /// </summary>
        public event EventHandler Save;
        protected virtual void OnSave(EventArgs e)
        {
            EventHandler handler = Save;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        readonly Label lblMode;
        readonly ComboBox cbMode;
        readonly Label lblResolution;
        readonly ComboBox cbResolution;
        readonly Label lblTable;
        readonly ComboBox cbTable;
        readonly Label lblBgTable;
        readonly ComboBox cbBgTable;
        readonly Label lblLang;
        readonly ComboBox cbLang;
        readonly MainButton btnSave;

        /// <summary>
        /// All five Selected properties follow this form. The getter returns the Value half of the
        /// selected pair, which is the untranslated code, and the setter passes a code to the
        /// combo's SetKeyByValue.
        /// </summary>
        public string SelectedMode
        {
            get
            {
                return cbMode.SelectedKeyValue.Value;
            }
            set
            {
                cbMode.SetKeyByValue(value);
            }
        }

        public string SelectedResolution
        {
            get
            {
                return cbResolution.SelectedKeyValue.Value;
            }
            set
            {
                cbResolution.SetKeyByValue(value);
            }
        }

        public string SelectedTableImg
        {
            get
            {
                return cbTable.SelectedKeyValue.Value;
            }
            set
            {
                cbTable.SetKeyByValue(value);
            }
        }

        public string SelectedBgTable
        {
            get
            {
                return cbBgTable.SelectedKeyValue.Value;
            }
            set
            {
                cbBgTable.SetKeyByValue(value);
            }
        }

        public string SelectedLang
        {
            get
            {
                return cbLang.SelectedKeyValue.Value;
            }
            set
            {
                cbLang.SetKeyByValue(value);
            }
        }

        public EnvironmentSettingWindow(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont, Hashtable htEffect = null)
            : base(dicImage, dicFont, htEffect)
        {            
            HasComboBox = true;
            HasCloseWin = true;
           
            lblMode = new Label(dicImage, dicFont);
            // Rows sit 30 pixels apart, starting 20 below BarHeight. Labels are at x 10 and combos
            // at x 160.
            lblMode.Location = new Vector2(10, 20 + BarHeight);
            lblMode.Text = Translation.Trans("Mode") + " : ";

            List<KeyValuePair<string, string>> comboDatas = new List<KeyValuePair<string, string>>();
            // The shown text is translated, while the stored value stays the same whatever the
            // current language.
            comboDatas.Add(new KeyValuePair<string, string>(Translation.Trans("PC / Tablet"), "PC / Tablet"));
            comboDatas.Add(new KeyValuePair<string, string>(Translation.Trans("Mobile"), "Mobile"));
            cbMode = new ComboBox(dicImage, dicFont, comboDatas, 120);
            cbMode.Location = new Vector2(160, 20 + BarHeight);
            // Default mode until a caller sets SelectedMode.
            cbMode.SelectedKeyValue = new KeyValuePair<string, string>(Translation.Trans("PC / Tablet"), "PC / Tablet");

            lblLang = new Label(dicImage, dicFont);
            lblLang.Location = new Vector2(10, 50 + BarHeight);
            lblLang.Text = Translation.Trans("Language") + " : ";

            comboDatas = new List<KeyValuePair<string, string>>();
            // Language names are shown untranslated, each in its own language, with the language
            // code as the value.
            comboDatas.Add(new KeyValuePair<string, string>("English", "en"));
            comboDatas.Add(new KeyValuePair<string, string>("Español", "es"));
            cbLang = new ComboBox(dicImage, dicFont, comboDatas, 120);
            cbLang.Location = new Vector2(160, 50 + BarHeight);
            cbLang.SelectedKeyValue = new KeyValuePair<string, string>("English", "en");

            lblResolution = new Label(dicImage, dicFont);
            lblResolution.Location = new Vector2(10, 80 + BarHeight);
            lblResolution.Text = Translation.Trans("Resolution") + " : ";

            comboDatas = new List<KeyValuePair<string, string>>();
            // Four sizes: the full screen size and 80, 62.5 and 50 percent of it, cut to whole
            // pixels by the int casts. For a 1280 by 720 screen the entries are "1280 X 720",
            // "1024 X 576", "800 X 450" and "640 X 360". Text and value are the same string.
            comboDatas.Add(new KeyValuePair<string, string>(Game1.ScreenWidth + " X " + Game1.ScreenHeight, Game1.ScreenWidth + " X " + Game1.ScreenHeight));
            comboDatas.Add(new KeyValuePair<string, string>((int)(Game1.ScreenWidth * 0.8) + " X " + (int)(Game1.ScreenHeight * 0.8), (int)(Game1.ScreenWidth * 0.8) + " X " + (int)(Game1.ScreenHeight * 0.8)));
            comboDatas.Add(new KeyValuePair<string, string>((int)(Game1.ScreenWidth * 0.625) + " X " + (int)(Game1.ScreenHeight * 0.625), (int)(Game1.ScreenWidth * 0.625) + " X " + (int)(Game1.ScreenHeight * 0.625)));
            comboDatas.Add(new KeyValuePair<string, string>((int)(Game1.ScreenWidth * 0.5) + " X " + (int)(Game1.ScreenHeight * 0.5), (int)(Game1.ScreenWidth * 0.5) + " X " + (int)(Game1.ScreenHeight * 0.5)));
            cbResolution = new ComboBox(dicImage, dicFont, comboDatas, 120);
            cbResolution.Location = new Vector2(160, 80 + BarHeight);
            // Defaults to the full-size entry, built from the same string as the first pair.
            cbResolution.SelectedKeyValue = new KeyValuePair<string, string>(Game1.ScreenWidth + " X " + Game1.ScreenHeight, Game1.ScreenWidth + " X " + Game1.ScreenHeight);

            lblTable = new Label(dicImage, dicFont);
            lblTable.Location = new Vector2(10, 110 + BarHeight);
            lblTable.Text = Translation.Trans("Table type") + " : ";
            
            comboDatas = new List<KeyValuePair<string, string>>();
            // i runs from 1 to 6, giving values "table01" to "table06"; the "00" format pads
            // single digits with a zero.
            for (int i = 1; i < 7; ++i)
            {                
                comboDatas.Add(new KeyValuePair<string, string>(Translation.Trans("Type") + i.ToString("00"), "table" + i.ToString("00")));
            }
            cbTable = new ComboBox(dicImage, dicFont, comboDatas, 120);
            cbTable.Location = new Vector2(160, 110 + BarHeight);
            // Default table image until a caller sets SelectedTableImg.
            cbTable.SelectedKeyValue = new KeyValuePair<string, string>(Translation.Trans("Type") + "06", "table06");

            lblBgTable = new Label(dicImage, dicFont);
            lblBgTable.Location = new Vector2(10, 140 + BarHeight);
            lblBgTable.Text = Translation.Trans("Background image") + " : ";

            comboDatas = new List<KeyValuePair<string, string>>();
            // i runs from 1 to 14, giving values "bgTable01" to "bgTable14". The default set below
            // is "bgTable05".
            for (int i = 1; i < 15; ++i)
            {
                comboDatas.Add(new KeyValuePair<string, string>(Translation.Trans("Type") + i.ToString("00"), "bgTable" + i.ToString("00")));
            }
            cbBgTable = new ComboBox(dicImage, dicFont, comboDatas, 120);
            cbBgTable.Location = new Vector2(160, 140 + BarHeight);
            cbBgTable.SelectedKeyValue = new KeyValuePair<string, string>(Translation.Trans("Type") + "05", "bgTable05");

            btnSave = new MainButton(dicImage, dicFont);
            btnSave.Location = new Vector2(110, 210 + BarHeight);
            btnSave.Text = Translation.Trans("Save");
            btnSave.MouseClick += (s, e) =>
                {
                    // Save is raised before the notice is built, so handlers read the selections
                    // as they stand at the click.
                    OnSave(null);
                    MessageWindow msgWin = new MessageWindow(dicImage, dicFont, htEffect, true);
                    CreateWindow(msgWin);
                    msgWin.NoticeMsg(Translation.Trans("Has been saved.\r\nPlease restart the game to apply setting."), 3000, "confirm");
                    // A notice wider than Game1.ActivityWidth is scaled down evenly on both axes
                    // by the ratio of the two widths. For example, a 600-wide notice with
                    // ActivityWidth 480 gets a factor of 0.8.
                    if (msgWin.Size.X > Game1.ActivityWidth)
                    {
                        msgWin.Scale3 = msgWin.Scale3 * new Vector2(Game1.ActivityWidth / msgWin.Size.X, Game1.ActivityWidth / msgWin.Size.X);
                        msgWin.SetPrincipalWindowScale3();
                        msgWin.SetScale3();
                    }
                    // Centres the notice horizontally on this window, level with Pos vertically.
                    // With this window 300 wide and the notice 200 wide, it sits 50 pixels in from
                    // Pos. This runs after the scaling step, so it uses the notice's size as it
                    // stands then.
                    msgWin.Location2 = Pos + new Vector2(Size.X / 2f - msgWin.Size.X / 2f, 0);
                };            

            // Controls are added in their top-to-bottom order on screen.
            Controls.Add(lblMode);
            Controls.Add(cbMode);
            Controls.Add(lblLang);
            Controls.Add(cbLang);
            Controls.Add(lblResolution);
            Controls.Add(cbResolution);
            Controls.Add(lblTable);
            Controls.Add(cbTable);
            Controls.Add(lblBgTable);
            Controls.Add(cbBgTable);
            Controls.Add(btnSave);
        }

        public override void LoadContent()
        {
            base.LoadContent();
           
            // Fixed window size, set after base.LoadContent has run.
            Size = new Vector2(300, 290);
        }
    }
}
