/*
 * Builds and runs the settings panel for automatic play in one room. The Manager pushes per-rank
 * probabilities in through SetCenterProbability and AddCenterProbability, which store them in the
 * shared dicRankingProb dictionary. SetRankingRatio or SetHandRankingRatio then turns those values
 * into the summed probability of rankings above the player's own, and MarkInterval highlights the
 * bet, call or fold band that value falls in. User edits flow the other way: SetAutoFactors checks
 * the text boxes and passes the two thresholds and a five-by-two factor array to the Manager. The
 * same settings, plus the HandRankWindow hand list, can be saved to and loaded from
 * TripleDES-encrypted .avf files in an "Auto" folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Holdem.Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Holdem.Collections;
using System.IO;
using System.Security.Cryptography;

namespace Holdem.UI
{
    class AutoControlWindow : Window
    {
        /// <summary>
        /// When true, the on/off check button is frozen, so the user cannot switch automatic play
        /// from the panel.
        /// </summary>
        bool isStaticAuto = false;
        public bool IsStaticAuto
        {
            get { return isStaticAuto; }
            set 
            { 
                isStaticAuto = value;
                cBtnOnOff.IsFrozen = value;
            }
        }
        /// <summary>
        /// Backing field for IsOn. It starts false, so the first IsOn = true in LoadContent takes
        /// the "turn on" branch.
        /// </summary>
        bool isOn;
        public bool IsOn
        {
            get { return isOn; }
            set
            {
                // Acts only on a real change, so setting the same value again neither resets the
                // panel nor calls the Manager a second time.
                if (isOn != value)
                {
                    isOn = value;
                    // Turning off clears every highlight and probability through Reset and then
                    // replaces Reset's "Ready" caption with "Off". Turning on asks the Manager to
                    // SetNowCntCenter and hides the "Ready" label.
                    if (!value)
                    {
                        this.Reset();
                        lblReady.Text = Translation.Trans("Off");
                    }
                    else
                    {
                        this.manager.SetNowCntCenter();
                        lblReady.Text = Translation.Trans("Ready");
                        lblReady.IsEnabled = false;
                    }
                    // Keeps the check button in step when IsOn is set from code rather than by
                    // clicking it.
                    cBtnOnOff.IsChecked = value;
                }
            }
        }
        LabelButton lBtnAutoManual;
        Label lblReady;

        Label lblHandRank;
        Label lblHandRankProbability;
        Label lblRank0, lblRank0Probability;
        Label lblRank1, lblRank1Probability;
        Label lblRank2, lblRank2Probability;
        Label lblRank3, lblRank3Probability;
        Label lblRank4, lblRank4Probability;
        Label lblRank7, lblRank7Probability;
        Label lblRank8, lblRank8Probability;
        Label lblRank9, lblRank9Probability;
        Label lblRank10, lblRank10Probability;
        Label lblRank11, lblRank11Probability;
        Label lblRank20, lblRank20Probability;
        TextBox txtFactor20_1, txtFactor20_2;
        Label lblRank21, lblRank21Probability;
        TextBox txtFactor21_1, txtFactor21_2;
        Label lblRank22, lblRank22Probability;
        TextBox txtFactor22_1, txtFactor22_2;
        Label lblRank23, lblRank23Probability;
        TextBox txtFactor23_1, txtFactor23_2;
        Label lblRank24, lblRank24Probability;
        TextBox txtFactor24_1, txtFactor24_2;
        Label lblRatioHigherRanker;
        /// <summary>
        /// Public values for the Manager to read or write. Within this class, HigherProb is the
        /// last value computed by SetRankingRatio or SetHandRankingRatio.
        /// </summary>
        public decimal MyRankOfRankRatio { get; set; }
        public decimal HigherProb { get; set; }

        /// <summary>
        /// Player count passed in by the last SetRankingRatio or SetHandRankingRatio call.
        /// </summary>
        decimal cntStartTurnPlayers;

        /// <summary>
        /// Fraction from 0 to 1 (or above, if the summed probabilities exceed 100 %). It is shown
        /// as a percentage through the RatioHigherRanker setter.
        /// </summary>
        decimal ratioHigherRanker = 0.0M;
        public decimal RatioHigherRanker 
        {
            get { return ratioHigherRanker; }
            set
            {
                ratioHigherRanker = value;
                // The setter works in percent. For example, 0.07 becomes 7.00, which falls in the
                // Orange band, and the label then reads "7.00 %".
                decimal plusRatioHigherRanka = ratioHigherRanker * 100.0M;
                lblRatioHigherRanker.HasShadow = true;
                // The bands are checked from lowest to highest, so each value gets exactly one
                // colour: below 5 red, below 10 orange, below 20 yellow, below 30 yellow-green,
                // below 40 light green, otherwise white.
                if (plusRatioHigherRanka < 5.0M) lblRatioHigherRanker.FontColor = Color.Red;
                else if (plusRatioHigherRanka < 10.0M) lblRatioHigherRanker.FontColor = Color.Orange;
                else if (plusRatioHigherRanka < 20.0M) lblRatioHigherRanker.FontColor = Color.Yellow;
                else if (plusRatioHigherRanka < 30.0M) lblRatioHigherRanker.FontColor = Color.YellowGreen;
                else if (plusRatioHigherRanka < 40.0M) lblRatioHigherRanker.FontColor = Color.LightGreen;
                else lblRatioHigherRanker.FontColor = Color.White;
                lblRatioHigherRanker.Text = plusRatioHigherRanka.ToString("0.00") + " %";
                // Sets the label's centre from its measured width so the text stays centred as its
                // length changes.
                lblRatioHigherRanker.Center = new Vector2(lblRatioHigherRanker.OriginSize.X / 2.0f, 0.0f);
                // Mirrors the same text and colour onto the table display through the Manager, so
                // the two always match.
                this.manager.SetTableProbability(lblRatioHigherRanker.Text, lblRatioHigherRanker.FontColor);
            }
        }

        
        
        Label lblBetInterval;
        Label lblCallInterval;
        Label lblFoldInterval;
        Label lblZero;
        Label lblOneHundred;
        Label lblIntervalChar1, lblIntervalChar2, lblIntervalChar3;

        Label lblBettedMaxRatio;
        Label lblBettedMaxRatioLabel;
        /// <summary>
        /// maxBet is a fraction. For example, 0.255 is shown as "25.5 %", and the "0.##" format
        /// drops trailing zeros.
        /// </summary>
        public void UpdateBettedMaxRatio(decimal maxBet)
        {
            lblBettedMaxRatio.Text = (maxBet * 100.0M).ToString("0.##") + " %";
        }

        Label lblSelectBetSplit;
        ComboBox cbSelectSplit;
        /// <summary>
        /// Returns the untranslated Value ("Split" or "No split"), not the translated Key shown to
        /// the user, so callers can compare against fixed strings in any language.
        /// </summary>
        public string CbSelectSplit
        {
            get { return cbSelectSplit.SelectedKeyValue.Value; }
        }

        Label lblSelectPrevRankProb;
        ComboBox cbSelectCalcMethod;
        /// <summary>
        /// Returns the untranslated Value: "Average", "Min" or "Max".
        /// </summary>
        public string CbSelectCalcMethod
        {
            get { return cbSelectCalcMethod.SelectedKeyValue.Value; }
        }

        /// <summary>
        /// Four boxes that set the band limits in percent. 1_1 ends the bet band and 1_2 starts the
        /// call band, and they are always written with the same value. 2_1 ends the call band and
        /// 2_2 starts the fold band, and they are also paired. Only 1_1 and 2_1 are read when the
        /// settings are saved.
        /// </summary>
        TextBox txtAutoFactor1_1 = null;
        TextBox txtAutoFactor1_2 = null;
        TextBox txtAutoFactor2_1 = null;
        TextBox txtAutoFactor2_2 = null;
        MainButton btnSave, btnCancel;
        MainButton btnOnOff;
        CheckButton cBtnOnOff;
        MainButton btnModifyHandRanking;
        MainButton btnSaveAsFile;
        MainButton btnOpenFile;
        /// <summary>
        /// Five rows of two decimals. Row r corresponds to text boxes txtFactor2{r}_1 and
        /// txtFactor2{r}_2, which are txtFactor20_1 through txtFactor24_2. The rows start out null
        /// until SetMyRankFactorArr, ReadFileContent or SetAutoFactors fills them.
        /// </summary>
        decimal[][] myRankFactorArr = new decimal[5][];
        /// <summary>
        /// Child window that holds the hand ranking list. Its HandList is written into and read
        /// back from the second section of an .avf file.
        /// </summary>
        HandRankWindow hrWin;
        public bool IsHandRankingChanged
        {
            get { return hrWin.IsHandRankingChanged; }
        }
        public List<List<Card>> HandRankList
        {
            get { return hrWin.HandRankWithKindList; }
        }

        SaveDialogWindow sdWin = null;

        /// <summary>
        /// AutoFolderName is set by CreateAutoFolder. AutoFileName is the full path without the
        /// ".avf" extension and is set by CreateAutoFile.
        /// </summary>
        string AutoFolderName;
        string AutoFileName;

        Label lblRound;
        Label lblMyProbability;
        /// <summary>
        /// Probabilities in percent, keyed by ranking number. Keys 0–4 and 7–11 belong to the upper
        /// rank list, keys 20–24 to the "my hand" list, and -1 to the hand-rank row. Rankings 5 and
        /// 6 are always stored under key 4.
        /// </summary>
        Dictionary<int, decimal> dicRankingProb = new Dictionary<int, decimal>();

        private Manager manager;
        /// <summary>
        /// Creates every control and registers itself with the Manager as AcWin, so the Manager can
        /// call back into this window. Final sizes and positions that depend on measured text are
        /// set later in LoadContent.
        /// </summary>
        public AutoControlWindow(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont, Hashtable htEffect, Manager manager)
            : base(dicImage, dicFont, htEffect)
        {
            this.HasComboBox = true;
            this.HasCloseWin = true;

            this.manager = manager;
            // The Manager keeps this reference and later calls SetCenterProbability,
            // SetRankingRatio, CancelSetAutoFactor and similar methods on it.
            this.manager.AcWin = this;

            this.Text = Translation.Trans("Room") + " : " + this.manager.RoomNum;

            lBtnAutoManual = new LabelButton(dicImage, dicFont);
            lBtnAutoManual.Location = new Vector2(300.0f, 6.0f);
            lBtnAutoManual.Text = Translation.Trans("Auto manual");
            lBtnAutoManual.FontColor = Color.Yellow;
            lBtnAutoManual.HasShadow = true;
            lBtnAutoManual.MouseClick += (s, e) =>
                {
                    Game1.OpenWebPage(WebSite.HomePage + "Introduction/HoldemAutoManual.aspx");
                };

            lblReady = new Label(dicImage, dicFont, dicFont["arial20"]);
            lblReady.Location = new Vector2(20.0f, 50.0f);
            lblReady.Text = Translation.Trans("Ready");


            hrWin = new HandRankWindow(dicImage, dicFont, this.manager.RoomNum);

            btnModifyHandRanking = new MainButton(dicImage, dicFont);
            btnModifyHandRanking.Location = new Vector2(230.0f, 235.0f);
            btnModifyHandRanking.Text = Translation.Trans("Modify\r\nHand");
            btnModifyHandRanking.MouseClick += delegate(object sender, MouseEventArgs e)
            {
                // The button toggles the hand ranking window's visibility on each click.
                hrWin.IsEnabled = hrWin.IsEnabled ? false : true;
            };

            
            // Each rank label and its probability label get the Name "lblRank{n}" and
            // "lblRank{n}Probability". Reset, SetCenterProbability and the other lookups find them
            // by these names, so renaming either one breaks those updates.
            lblRank0 = new Label(dicImage, dicFont);
            lblRank0.Location = new Vector2(5.0f, 35.0f);
            lblRank0.Text = Translation.Trans("None") + " : ";
            lblRank0.Name = "lblRank0";
            lblRank0Probability = new Label(dicImage, dicFont);
            lblRank0Probability.Location = new Vector2(90.0f, 35.0f);
            lblRank0Probability.Text = 0 + " %";
            lblRank0Probability.Name = "lblRank0Probability";

            lblRank1 = new Label(dicImage, dicFont);
            lblRank1.Location = new Vector2(5.0f, 55.0f);
            lblRank1.Text = Translation.Trans("One Pair") + " : ";
            lblRank1.Name = "lblRank1";
            lblRank1Probability = new Label(dicImage, dicFont);
            lblRank1Probability.Location = new Vector2(90.0f, 55.0f);
            lblRank1Probability.Text = 0 + " %";
            lblRank1Probability.Name = "lblRank1Probability";

            lblRank2 = new Label(dicImage, dicFont);
            lblRank2.Location = new Vector2(5.0f, 75.0f);
            lblRank2.Text = Translation.Trans("Two Pair") + " : ";
            lblRank2.Name = "lblRank2";
            lblRank2Probability = new Label(dicImage, dicFont);
            lblRank2Probability.Location = new Vector2(90.0f, 75.0f);
            lblRank2Probability.Text = 0 + " %";
            lblRank2Probability.Name = "lblRank2Probability";

            lblRank3 = new Label(dicImage, dicFont);
            lblRank3.Location = new Vector2(5.0f, 95.0f);
            lblRank3.Text = Translation.Trans("Three of a kind") + " : ";
            lblRank3.Name = "lblRank3";
            lblRank3Probability = new Label(dicImage, dicFont);
            lblRank3Probability.Location = new Vector2(120.0f, 95.0f);
            lblRank3Probability.Text = 0 + " %";
            lblRank3Probability.Name = "lblRank3Probability";

            lblRank4 = new Label(dicImage, dicFont);
            lblRank4.Location = new Vector2(5.0f, 115.0f);
            lblRank4.Text = Translation.Trans("Straight") + " : ";
            lblRank4.Name = "lblRank4";
            lblRank4Probability = new Label(dicImage, dicFont);
            lblRank4Probability.Location = new Vector2(90.0f, 115.0f);
            lblRank4Probability.Text = 0 + " %";
            lblRank4Probability.Name = "lblRank4Probability";

            lblRank7 = new Label(dicImage, dicFont);
            lblRank7.Location = new Vector2(5.0f, 135.0f);
            lblRank7.Text = Translation.Trans("Flush") + " : ";
            lblRank7.Name = "lblRank7";
            lblRank7Probability = new Label(dicImage, dicFont);
            lblRank7Probability.Location = new Vector2(90.0f, 135.0f);
            lblRank7Probability.Text = 0 + " %";
            lblRank7Probability.Name = "lblRank7Probability";

            lblRank8 = new Label(dicImage, dicFont);
            lblRank8.Location = new Vector2(5.0f, 155.0f);
            lblRank8.Text = Translation.Trans("Full house") + " : ";
            lblRank8.Name = "lblRank8";
            lblRank8Probability = new Label(dicImage, dicFont);
            lblRank8Probability.Location = new Vector2(90.0f, 155.0f);
            lblRank8Probability.Text = 0 + " %";
            lblRank8Probability.Name = "lblRank8Probability";

            lblRank9 = new Label(dicImage, dicFont);
            lblRank9.Location = new Vector2(5.0f, 175.0f);
            lblRank9.Text = Translation.Trans("Four of a kind") + " : ";
            lblRank9.Name = "lblRank9";
            lblRank9Probability = new Label(dicImage, dicFont);
            lblRank9Probability.Location = new Vector2(120.0f, 175.0f);
            lblRank9Probability.Text = 0 + " %";
            lblRank9Probability.Name = "lblRank9Probability";

            lblRank10 = new Label(dicImage, dicFont);
            lblRank10.Location = new Vector2(5.0f, 195.0f);
            lblRank10.Text = Translation.Trans("Straight Flush") + " : ";
            lblRank10.Name = "lblRank10";
            lblRank10Probability = new Label(dicImage, dicFont);
            lblRank10Probability.Location = new Vector2(120.0f, 195.0f);
            lblRank10Probability.Text = 0 + " %";
            lblRank10Probability.Name = "lblRank10Probability";

            lblRank11 = new Label(dicImage, dicFont);
            lblRank11.Location = new Vector2(5.0f, 215.0f);
            lblRank11.Text = Translation.Trans("Royal Straight Flush") + " : ";
            lblRank11.Name = "lblRank11";
            lblRank11Probability = new Label(dicImage, dicFont);
            lblRank11Probability.Location = new Vector2(150.0f, 215.0f);
            lblRank11Probability.Text = 0 + " %";
            lblRank11Probability.Name = "lblRank11Probability";

            lblHandRank = new Label(dicImage, dicFont);
            lblHandRank.Location = new Vector2(5.0f, 245.0f);
            lblHandRank.Text = Translation.Trans("Hand Rank") + " : ";
            lblHandRankProbability = new Label(dicImage, dicFont);
            lblHandRankProbability.Location = new Vector2(135.0f, 245.0f);
            lblHandRankProbability.Text = 0 + " %";
            // This name differs from the usual pattern on purpose: it makes ranking -1 in
            // SetCenterProbability and AddCenterProbability update the hand-rank probability
            // label.
            lblHandRankProbability.Name = "lblRank-1Probability";
            
            
            lblRound = new Label(dicImage, dicFont, dicFont["arial16"]);
            lblRound.Location = new Vector2(340.0f, 120.0f);
            lblRound.FontColor = Color.White;
            lblRound.BackColor = Color.Black;
            lblRound.Text = string.Empty;

            lblRatioHigherRanker = new Label(dicImage, dicFont, dicFont["arial20"]);
            lblRatioHigherRanker.Location = new Vector2(340.0f, 150.0f);
            lblRatioHigherRanker.BackColor = Color.Black;
            lblRatioHigherRanker.Text = "0 %";

            lblBetInterval = new Label(dicImage, dicFont);
            lblBetInterval.Location = new Vector2(5.0f, 340.0f);
            lblBetInterval.Text = Translation.Trans("Bet InterVal") + " ( %)";
            lblZero = new Label(dicImage, dicFont);
            lblZero.Location = new Vector2(130.0f, 340.0f);
            lblZero.Text = "0";
            lblIntervalChar1 = new Label(dicImage, dicFont);
            lblIntervalChar1.Location = new Vector2(180.0f, 340.0f);
            lblIntervalChar1.Text = "~";
            txtAutoFactor1_1 = new TextBox(dicImage, dicFont);
            txtAutoFactor1_1.Location = new Vector2(200.0f, 337.0f);
            txtAutoFactor1_1.MouseClick += TxtAutoFactor1_MouseClick;
            txtAutoFactor1_1.IsNumber = true;

            lblCallInterval = new Label(dicImage, dicFont);
            lblCallInterval.Location = new Vector2(5.0f, 370.0f);
            lblCallInterval.Text = Translation.Trans("Call Interval") + " ( %)";
            txtAutoFactor1_2 = new TextBox(dicImage, dicFont);
            txtAutoFactor1_2.Location = new Vector2(130.0f, 367.0f);
            txtAutoFactor1_2.MouseClick += TxtAutoFactor1_MouseClick;
            txtAutoFactor1_2.IsNumber = true;
            lblIntervalChar2 = new Label(dicImage, dicFont);
            lblIntervalChar2.Location = new Vector2(180.0f, 370.0f);
            lblIntervalChar2.Text = "~";
            txtAutoFactor2_1 = new TextBox(dicImage, dicFont);
            txtAutoFactor2_1.Location = new Vector2(200.0f, 367.0f);
            txtAutoFactor2_1.MouseClick += TxtAutoFactor2_MouseClick;
            txtAutoFactor2_1.IsNumber = true;

            lblFoldInterval = new Label(dicImage, dicFont);
            lblFoldInterval.Location = new Vector2(5.0f, 400.0f);
            lblFoldInterval.Text = Translation.Trans("Fold Interval") + " ( %)";
            txtAutoFactor2_2 = new TextBox(dicImage, dicFont);
            txtAutoFactor2_2.Location = new Vector2(130.0f, 397.0f);
            txtAutoFactor2_2.MouseClick += TxtAutoFactor2_MouseClick;
            txtAutoFactor2_2.IsNumber = true;
            lblIntervalChar3 = new Label(dicImage, dicFont);
            lblIntervalChar3.Location = new Vector2(180.0f, 400.0f);
            lblIntervalChar3.Text = "~";
            lblOneHundred = new Label(dicImage, dicFont);
            lblOneHundred.Location = new Vector2(200.0f, 400.0f);
            lblOneHundred.Text = "100";
            
            // Chains each bet/call boundary box to its partner box.
            this.txtAutoFactor1_1.AddChainControl(txtAutoFactor1_2);
            this.txtAutoFactor2_1.AddChainControl(txtAutoFactor2_2);

            lblMyProbability = new Label(dicImage, dicFont);
            lblMyProbability.Location = new Vector2(5.0f, 440.0f);
            lblMyProbability.Text = "<" + Translation.Trans("My hand probability") + ">";

            
            
            // The "my hand" rows use rankings 20–24. Their positions on screen are not in numeric
            // order: 21 is at the top, then 22, 20, 23 and 24.
            lblRank20 = new Label(dicImage, dicFont);
            lblRank20.Location = new Vector2(5.0f, 530.0f);
            lblRank20.Text = Translation.Trans("Full house") + " : ";
            lblRank20.Name = "lblRank20";
            lblRank20Probability = new Label(dicImage, dicFont);
            lblRank20Probability.Location = new Vector2(150.0f, 530.0f);
            lblRank20Probability.Text = 0 + " %";
            lblRank20Probability.Name = "lblRank20Probability";
            // The factor boxes are found by Name in SetAutoFactors, SetMyRankFactorArr and
            // ReadFileContent, so these names must keep the "txtFactor2{r}_{i}" pattern.
            txtFactor20_1 = new TextBox(dicImage, dicFont);
            txtFactor20_1.Location = new Vector2(200.0f, 527.0f);
            txtFactor20_1.Name = "txtFactor20_1";
            txtFactor20_1.IsNumber = true;
            txtFactor20_2 = new TextBox(dicImage, dicFont);
            txtFactor20_2.Location = new Vector2(270.0f, 527.0f);
            txtFactor20_2.Name = "txtFactor20_2";
            txtFactor20_2.IsNumber = true;

            lblRank21 = new Label(dicImage, dicFont);
            lblRank21.Location = new Vector2(5.0f, 470.0f);
            lblRank21.Text = Translation.Trans("Straight") + " : ";
            lblRank21.Name = "lblRank21";
            lblRank21Probability = new Label(dicImage, dicFont);
            lblRank21Probability.Location = new Vector2(150.0f, 470.0f);
            lblRank21Probability.Text = 0 + " %";
            lblRank21Probability.Name = "lblRank21Probability";
            txtFactor21_1 = new TextBox(dicImage, dicFont);
            txtFactor21_1.Location = new Vector2(200.0f, 467.0f);
            txtFactor21_1.Name = "txtFactor21_1";
            txtFactor21_1.IsNumber = true;
            txtFactor21_2 = new TextBox(dicImage, dicFont);
            txtFactor21_2.Location = new Vector2(270.0f, 467.0f);
            txtFactor21_2.Name = "txtFactor21_2";
            txtFactor21_2.IsNumber = true;

            lblRank22 = new Label(dicImage, dicFont);
            lblRank22.Location = new Vector2(5.0f, 500.0f);
            lblRank22.Text = Translation.Trans("Flush") + " : ";
            lblRank22.Name = "lblRank22";
            lblRank22Probability = new Label(dicImage, dicFont);
            lblRank22Probability.Location = new Vector2(150.0f, 500.0f);
            lblRank22Probability.Text = 0 + " %";
            lblRank22Probability.Name = "lblRank22Probability";
            txtFactor22_1 = new TextBox(dicImage, dicFont);
            txtFactor22_1.Location = new Vector2(200.0f, 497.0f);
            txtFactor22_1.Name = "txtFactor22_1";
            txtFactor22_1.IsNumber = true;
            txtFactor22_2 = new TextBox(dicImage, dicFont);
            txtFactor22_2.Location = new Vector2(270.0f, 497.0f);
            txtFactor22_2.Name = "txtFactor22_2";
            txtFactor22_2.IsNumber = true;
            
            lblRank23 = new Label(dicImage, dicFont);
            lblRank23.Location = new Vector2(5.0f, 560.0f);
            lblRank23.Text = Translation.Trans("Straight Flush") + " : ";
            lblRank23.Name = "lblRank23";
            lblRank23Probability = new Label(dicImage, dicFont);
            lblRank23Probability.Location = new Vector2(150.0f, 560.0f);
            lblRank23Probability.Text = 0 + " %";
            lblRank23Probability.Name = "lblRank23Probability";
            txtFactor23_1 = new TextBox(dicImage, dicFont);
            txtFactor23_1.Location = new Vector2(200.0f, 557.0f);
            txtFactor23_1.Name = "txtFactor23_1";
            txtFactor23_1.IsNumber = true;
            txtFactor23_2 = new TextBox(dicImage, dicFont);
            txtFactor23_2.Location = new Vector2(270.0f, 557.0f);
            txtFactor23_2.Name = "txtFactor23_2";
            txtFactor23_2.IsNumber = true;

            lblRank24 = new Label(dicImage, dicFont);
            lblRank24.Location = new Vector2(5.0f, 590.0f);
            lblRank24.Text = Translation.Trans("Royal Straight Flush") + " : ";
            lblRank24.Name = "lblRank24";
            lblRank24Probability = new Label(dicImage, dicFont);
            lblRank24Probability.Location = new Vector2(200.0f, 590.0f);
            lblRank24Probability.Text = 0 + " %";
            lblRank24Probability.Name = "lblRank24Probability";
            txtFactor24_1 = new TextBox(dicImage, dicFont);
            txtFactor24_1.Location = new Vector2(250.0f, 587.0f);
            txtFactor24_1.Name = "txtFactor24_1";
            txtFactor24_1.IsNumber = true;
            txtFactor24_2 = new TextBox(dicImage, dicFont);
            txtFactor24_2.Location = new Vector2(320.0f, 587.0f);
            txtFactor24_2.Name = "txtFactor24_2";
            txtFactor24_2.IsNumber = true;

            btnSave = new MainButton(dicImage, dicFont);
            btnSave.Location = new Vector2(150.0f, 650.0f);
            btnSave.Text = Translation.Trans("Save");
            btnSave.MouseClick += BtnSave_MouseClick;

            btnCancel = new MainButton(dicImage, dicFont);
            btnCancel.Location = new Vector2(290.0f, 650.0f);
            btnCancel.Text = Translation.Trans("Cancel");
            btnCancel.MouseClick += BtnCancel_MouseClick;

            cBtnOnOff = new CheckButton(dicImage, dicFont);
            cBtnOnOff.Location = new Vector2(230.0f, 40.0f);
            cBtnOnOff.Text = Translation.Trans("ON");
            cBtnOnOff.MouseClick += delegate(object s, MouseEventArgs e)
            {
                // Copies the checked state back into IsOn, which resets or arms the panel.
                this.IsOn = cBtnOnOff.IsChecked;
            };

            btnSaveAsFile = new MainButton(dicImage, dicFont);
            btnSaveAsFile.Location = new Vector2(320.0f, 40.0f);
            btnSaveAsFile.Text = Translation.Trans("Save as\r\nfile");
            btnSaveAsFile.MouseClick += delegate(object sender, MouseEventArgs e)
            {
                CreateSaveFileWindow();
            };
            
            btnOpenFile = new MainButton(dicImage, dicFont);
            btnOpenFile.Location = new Vector2(400.0f, 40.0f);
            btnOpenFile.Text = Translation.Trans("Open\r\nAuto file");
            btnOpenFile.MouseClick += delegate(object sender, MouseEventArgs e)
            {
                CreateOpenFileWindow();
            };

            lblSelectPrevRankProb = new Label(dicImage, dicFont);
            lblSelectPrevRankProb.Location = new Vector2(5.0f, 280.0f);
            lblSelectPrevRankProb.Text = Translation.Trans("Select calculate method") + " : ";
            // Each item pairs a displayed, translated key with a fixed value. Files and the public
            // properties use the value.
            List<KeyValuePair<string, string>> list1 = new List<KeyValuePair<string, string>>();
            list1.Add(new KeyValuePair<string, string>(Translation.Trans("Average"), "Average"));
            list1.Add(new KeyValuePair<string, string>("Min", "Min"));
            list1.Add(new KeyValuePair<string, string>("Max", "Max"));
            cbSelectCalcMethod = new ComboBox(dicImage, dicFont, list1, 120.0f);
            // Selects "Average" as the starting calculation method.
            cbSelectCalcMethod.SelectedKeyValue = new KeyValuePair<string, string>(Translation.Trans("Average"), "Average");

            lblSelectBetSplit = new Label(dicImage, dicFont);
            lblSelectBetSplit.Location = new Vector2(5.0f, 620.0f);
            lblSelectBetSplit.Text = Translation.Trans("Select betting amount split") + " : ";
            List<KeyValuePair<string, string>> list2 = new List<KeyValuePair<string, string>>();
            list2.Add(new KeyValuePair<string, string>(Translation.Trans("Split"), "Split"));
            list2.Add(new KeyValuePair<string, string>(Translation.Trans("No split"), "No split"));
            cbSelectSplit = new ComboBox(dicImage, dicFont, list2, 120.0f);
            // Selects "Split" as the starting betting split.
            cbSelectSplit.SelectedKeyValue = new KeyValuePair<string, string>(Translation.Trans("Split"), "Split");

            lblBettedMaxRatioLabel = new Label(dicImage, dicFont);
            lblBettedMaxRatioLabel.Location = new Vector2(5.0f, 310.0f);
            lblBettedMaxRatioLabel.Text = Translation.Trans("Max betting ratio") + " : ";
            lblBettedMaxRatio = new Label(dicImage, dicFont);
            lblBettedMaxRatio.Text = "0 %";


            this.Controls.Add(lBtnAutoManual);
            this.Controls.Add(lblReady);

            this.Controls.Add(lblRank0);
            this.Controls.Add(lblRank0Probability);

            this.Controls.Add(lblRank1);
            this.Controls.Add(lblRank1Probability);
            
            this.Controls.Add(lblRank2);
            this.Controls.Add(lblRank2Probability);

            this.Controls.Add(lblRank3);
            this.Controls.Add(lblRank3Probability);

            this.Controls.Add(lblRank4);
            this.Controls.Add(lblRank4Probability);

            this.Controls.Add(lblRank7);
            this.Controls.Add(lblRank7Probability);

            this.Controls.Add(lblRank8);
            this.Controls.Add(lblRank8Probability);

            this.Controls.Add(lblRank9);
            this.Controls.Add(lblRank9Probability);

            this.Controls.Add(lblRank10);
            this.Controls.Add(lblRank10Probability);

            this.Controls.Add(lblRank11);
            this.Controls.Add(lblRank11Probability);

            this.Controls.Add(lblRank20);
            this.Controls.Add(lblRank20Probability);
            this.Controls.Add(txtFactor20_1);
            this.Controls.Add(txtFactor20_2);

            this.Controls.Add(lblRank21);
            this.Controls.Add(lblRank21Probability);
            this.Controls.Add(txtFactor21_1);
            this.Controls.Add(txtFactor21_2);

            this.Controls.Add(lblRank22);
            this.Controls.Add(lblRank22Probability);
            this.Controls.Add(txtFactor22_1);
            this.Controls.Add(txtFactor22_2);

            this.Controls.Add(lblRank23);
            this.Controls.Add(lblRank23Probability);
            this.Controls.Add(txtFactor23_1);
            this.Controls.Add(txtFactor23_2);

            this.Controls.Add(lblRank24);
            this.Controls.Add(lblRank24Probability);
            this.Controls.Add(txtFactor24_1);
            this.Controls.Add(txtFactor24_2);

            this.Controls.Add(lblHandRank);
            this.Controls.Add(lblHandRankProbability);
            
            
            this.Controls.Add(lblRatioHigherRanker);

            this.Controls.Add(lblBetInterval);
            this.Controls.Add(lblZero);
            this.Controls.Add(lblIntervalChar1);
            this.Controls.Add(this.txtAutoFactor1_1);
            this.Controls.Add(lblCallInterval);
            this.Controls.Add(this.txtAutoFactor1_2);
            this.Controls.Add(lblIntervalChar2);
            this.Controls.Add(this.txtAutoFactor2_1);
            this.Controls.Add(lblFoldInterval);
            this.Controls.Add(this.txtAutoFactor2_2);
            this.Controls.Add(lblIntervalChar3);
            this.Controls.Add(lblOneHundred);

            this.Controls.Add(btnSave);
            this.Controls.Add(btnCancel);

            this.Controls.Add(btnSaveAsFile);
            this.Controls.Add(btnOpenFile);
            this.Controls.Add(cbSelectCalcMethod);

            this.Controls.Add(cbSelectSplit);

            this.Controls.Add(lblBettedMaxRatio);
            this.Controls.Add(btnModifyHandRanking);
            this.Controls.Add(hrWin);

            this.Controls.Add(lblBettedMaxRatioLabel);
            this.Controls.Add(lblSelectBetSplit);
            this.Controls.Add(lblSelectPrevRankProb);

            this.Controls.Add(lblRound);
            this.Controls.Add(cBtnOnOff);

            this.Controls.Add(lblMyProbability);
        }

        void BtnCancel_MouseClick(object sender, MouseEventArgs e)
        {
            // Asks the Manager to restore the last applied settings. The Manager may call
            // CancelSetAutoFactor to refill the boxes.
            this.manager.CancelAutoFactors();
        }

        private void BtnSave_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                // The message window is created before validation runs so that it can report
                // either outcome. It is then centred on this window using Pos plus half the size
                // difference.
                MessageWindow msWin = new MessageWindow(dicImage, dicFont, htEffect, true);
                this.CreateWindow(msWin);
                if (this.SetAutoFactors())
                {
                    msWin.NoticeMsg(Translation.Trans("OK. Saved"), 1000, "confirm");
                }
                else
                {
                    msWin.NoticeMsg(Translation.Trans("Fail to save"), 1000, "fail");
                }
                msWin.Location2 = this.Pos + new Vector2(this.Size.X / 2.0f - msWin.Size.X / 2.0f, this.Size.Y / 2.0f - msWin.Size.Y / 2.0f);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Reads and checks the panel's values and applies them to the Manager only if all of them
        /// pass. It returns false on a range error, and also on any exception, such as text that
        /// cannot be parsed as a number.
        /// </summary>
        private bool SetAutoFactors()
        {
            try
            {
                // Replaces the locale's number separator with "." before conversion. Only 1_1 and
                // 2_1 are read, because 1_2 and 2_2 mirror them.
                string factorStr1_1 = txtAutoFactor1_1.Text.Replace(Game1.NumberSeperator, ".");
                string factorStr2_1 = txtAutoFactor2_1.Text.Replace(Game1.NumberSeperator, ".");
                // The boxes hold percentages. For example, "30" becomes 0.30 and "60" becomes
                // 0.60.
                decimal factor1 = Convert.ToDecimal(factorStr1_1) / 100.0M;
                decimal factor2 = Convert.ToDecimal(factorStr2_1) / 100.0M;
                // Requires 0 ≤ factor1 ≤ factor2 ≤ 1, meaning the bet/call boundary cannot lie
                // above the call/fold boundary. For example, 30 and 60 pass, while 70 and 60 turn
                // all four boxes orange.
                if (factor1 <= factor2 && factor1 <= 1.0M && factor2 <= 1.0M
                    && factor1 >= 0.0M && factor2 >= 0.0M)
                {
                    bool checkFactor = true;
                    // Values are collected in a new array first, so a single bad box leaves the
                    // currently applied myRankFactorArr unchanged.
                    decimal[][] arr = new decimal[5][];
                    for (int r = 0; r < myRankFactorArr.Length; r++)
                    {
                        arr[r] = new decimal[2];
                        // The number of columns per row comes from the currently held
                        // myRankFactorArr row.
                        for (int i = 0; i < myRankFactorArr[r].Length; i++)
                        {
                            // Builds names such as "txtFactor23_2" for r = 3 and i = 1. A box that
                            // is not found counts as "0".
                            TextBox txtBox = this.Controls.FirstOrDefault(c => c is TextBox && c.Name == ("txtFactor2" + r + "_" + (i + 1))) as TextBox;
                            string str = txtBox != null ? txtBox.Text : "0";
                            str = str.Replace(Game1.NumberSeperator, ".");
                            decimal n = Convert.ToDecimal(str);
                            // Each factor must be between 0 and 10000. A value outside that range
                            // turns its box orange, and checking continues so that every bad box
                            // is marked.
                            if (n >= 0.0M && n <= 10000.0M)
                            {
                                arr[r][i] = n;
                            }
                            else
                            {
                                txtBox.BackColor = Color.Orange;
                                checkFactor = false;
                            }
                        }
                    }
                    if (!checkFactor) return false;
                    // Only after everything passes is the new array kept and handed to the Manager
                    // together with both thresholds.
                    this.myRankFactorArr = arr;
                    manager.SetAutoFactors(factor1, factor2, myRankFactorArr);
                    // Removes focus from all controls after a successful save.
                    this.Controls.ForEach(c => c.IsFocus = false);
                    return true;
                }
                else
                {
                    txtAutoFactor1_1.BackColor = Color.Orange;
                    txtAutoFactor1_2.BackColor = Color.Orange;
                    txtAutoFactor2_1.BackColor = Color.Orange;
                    txtAutoFactor2_2.BackColor = Color.Orange;
                    return false;
                }
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Refills the boxes from values held elsewhere. Thresholds are stored as fractions and
        /// shown as percentages, so 0.3 is shown as "30". Both boxes of each pair get the same
        /// text.
        /// </summary>
        public void CancelSetAutoFactor(decimal autoFactor1, decimal autoFactor2, decimal[][] myRankFactorArr)
        {
            txtAutoFactor1_1.SetTypedText((autoFactor1 * 100.0M).ToString("0.##"), null);
            txtAutoFactor1_2.SetTypedText((autoFactor1 * 100.0M).ToString("0.##"), null);
            txtAutoFactor2_1.SetTypedText((autoFactor2 * 100.0M).ToString("0.##"), null);
            txtAutoFactor2_2.SetTypedText((autoFactor2 * 100.0M).ToString("0.##"), null);
            this.SetMyRankFactorArr(myRankFactorArr);
        }
        /// <summary>
        /// Replaces the held factor array with the one passed in and shows each value in its
        /// matching txtFactor2{r}_{i+1} box, formatted with up to two decimals. Boxes that are not
        /// found are skipped.
        /// </summary>
        private void SetMyRankFactorArr(decimal[][] myRankFactorArr)
        {
            this.myRankFactorArr = myRankFactorArr;

            for (int r = 0; r < myRankFactorArr.Length; r++)
            {
                for (int i = 0; i < myRankFactorArr[r].Length; i++)
                {
                    TextBox txtBox = this.Controls.FirstOrDefault(c => c is TextBox && c.Name == ("txtFactor2" + r + "_" + (i + 1))) as TextBox;
                    if (txtBox != null)
                    {
                        txtBox.SetTypedText(myRankFactorArr[r][i].ToString("0.##"), null);
                    }
                }
            }
        }

        /// <summary>
        /// Opens a single file-open dialog. If one is already among the child controls, nothing
        /// happens. The folder is created first so the dialog always has a directory to list.
        /// </summary>
        private void CreateOpenFileWindow()
        {
            if (this.Controls.FirstOrDefault(c => c is OpenDialogWindow) == null)
            {
                this.CreateAutoFolder();
                OpenDialogWindow odWin = new OpenDialogWindow(dicImage, dicFont);

                // When the user chooses a file, the dialog raises OpenFile, which OpenFileProc
                // handles.
                odWin.OpenFile += this.OpenFileProc;

                this.CreateWindow(odWin);
                // On Android the folder is "Auto" under the user's documents folder; elsewhere it
                // is a relative "Auto" folder. The same path is built again in OpenFileProc,
                // CreateSaveFileWindow and CreateAutoFolder.
                odWin.ReadFileEntry(MainActivity.IsAndroid ? 
                      Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "Auto") : "Auto"
                      , true);
            }
        }

        /// <summary>
        /// Handles the dialog's OpenFile event. It loads the chosen file through ReadFileContent
        /// and shows the result in a message window created as a child of the dialog and centred on
        /// it.
        /// </summary>
        private void OpenFileProc(object sender, EventArgs e)
        {
            OpenDialogWindow odWin = sender as OpenDialogWindow;
            MessageWindow msgWin = new MessageWindow(dicImage, dicFont, htEffect, true);

            odWin.CreateWindow(msgWin);

            string fileName = odWin.FileName;

            // The dialog's FileName has no extension, so ".avf" is appended before reading.
            if (odWin.IsExistsFileName(fileName))
            {
                if (this.ReadFileContent(Path.Combine(MainActivity.IsAndroid ?
                      Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "Auto") : "Auto", fileName + ".avf")))
                {
                    msgWin.NoticeMsg(Translation.Trans("Load complete"), 2000, "confirm");
                }
                else
                {
                    msgWin.NoticeMsg(Translation.Trans("Fail to load"), 2000, "fail");
                }
            }
            else
            {
                // Shown when the typed name does not match an existing entry in the dialog.
                msgWin.NoticeMsg(Translation.Trans("Please select the file"), 1000, "fail");
            }

            msgWin.Location2 = odWin.Pos + new Vector2(odWin.Size.X / 2.0f - msgWin.Size.X / 2.0f, odWin.Size.Y / 2.0f - msgWin.Size.Y / 2.0f);
        }   
        
        /// <summary>
        /// Loads an encrypted .avf file into the panel and applies it. Any failure, such as bad
        /// Base64, a decryption error, a missing field or a number that cannot be parsed, returns
        /// false.
        /// </summary>
        public bool ReadFileContent(string path)
        {
            try
            {
                string fileText = Decrypt(File.ReadAllText(path), true);
                // The plain text has two sections split by '$': the settings and the hand list.
                // For example, "30/60@1/2@3/4@5/6@7/8@9/10@Split@Average$3/5@" yields a settings
                // part and the hand "3/5".
                string[] fileTextArr = fileText.Split(new char[] { '$' }, StringSplitOptions.RemoveEmptyEntries);
                // The settings section splits on '@' into eight fields. Field 0 is
                // "factor1/factor2", fields 1–5 are the factor rows, field 6 is the split value
                // and field 7 is the calculation method.
                string[] factors = fileTextArr[0].Split(new char[] { '@' }, StringSplitOptions.RemoveEmptyEntries);
                for (int r = 0; r < factors.Count(); r++)
                {
                    string[] fArr = factors[r].Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    // Field 0 holds the two threshold percentages as text. Each is copied into
                    // both boxes of its pair.
                    if (r == 0)
                    {
                        string factor1 = fArr[0];
                        string factor2 = fArr[1];
                        txtAutoFactor1_1.SetTypedText(factor1, null);
                        txtAutoFactor1_2.SetTypedText(factor1, null);
                        txtAutoFactor2_1.SetTypedText(factor2, null);
                        txtAutoFactor2_2.SetTypedText(factor2, null);
                    }
                    // factors
                    else if (r < 6)
                    {
                        // Gives the row a zeroed two-element array so that the later
                        // SetAutoFactors has a row length to loop over. Field r goes to boxes
                        // txtFactor2{r-1}_1 and _2.
                        myRankFactorArr[r - 1] = new decimal[2];
                        for (int i = 0; i < myRankFactorArr[r - 1].Length; i++)
                        {
                            TextBox txtBox = this.Controls.FirstOrDefault(c => c is TextBox && c.Name == ("txtFactor2" + (r - 1) + "_" + (i + 1))) as TextBox;
                            if (txtBox != null)
                            {
                                txtBox.SetTypedText(fArr[i], null);
                            }
                        }
                    }
                }
                // Selects the combo entries by their untranslated values, so files load correctly
                // under any language.
                cbSelectSplit.SetKeyByValue(factors[6]);
                cbSelectCalcMethod.SetKeyByValue(factors[7]);
                // Values read from the file are validated and applied the same way as a manual
                // save. If they fail, the hand list is not loaded.
                if (!this.SetAutoFactors())
                    return false;

                string[] handList = fileTextArr[1].Split(new char[] { '@' }, StringSplitOptions.RemoveEmptyEntries);
                // Replaces the hand list entirely. Each "a/b" entry becomes an int pair, for
                // example "3/5" becomes {3, 5}. SetHand then refreshes the ranking window from the
                // new list.
                hrWin.HandList = new List<int[]>();
                foreach (string h in handList)
                {
                    string[] hand = h.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    hrWin.HandList.Add(new int[] { Convert.ToInt32(hand[0]), Convert.ToInt32(hand[1]) });
                }
                hrWin.SetHand();
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Opens a single save dialog, like CreateOpenFileWindow does for opening. It suggests a
        /// default name based on how many .avf files the folder already holds.
        /// </summary>
        private void CreateSaveFileWindow()
        {
            if (this.Controls.FirstOrDefault(c => c is SaveDialogWindow) == null)
            {
                this.CreateAutoFolder();
                int ac = Directory.GetFiles(MainActivity.IsAndroid ?
                       Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "Auto") : "Auto", "*.avf").Count() + 1;
                // For example, three existing files give ac = 4 and the name "AutoData04". The
                // suggested name can still match an existing file, which SaveProc handles with an
                // overwrite prompt.
                string df = "AutoData" + ac.ToString("00");
                sdWin = new SaveDialogWindow(dicImage, dicFont);
                sdWin.SaveFile += new EventHandler(this.SaveProc);

                this.CreateWindow(sdWin);

                sdWin.FileName = df;
                sdWin.ReadFileEntry();
            }
        }
        /// <summary>
        /// Handles the dialog's SaveFile event. A new name is saved directly. An existing name
        /// first shows an OK/Cancel overwrite dialog, and SaveFile runs only if OK is clicked.
        /// </summary>
        private void SaveProc(object sender, EventArgs e)
        {
            MessageWindow msgWin = new MessageWindow(dicImage, dicFont, htEffect, true); 
            // The message window starts disabled. The notice that SaveFile sends through NoticeMsg
            // is what displays the result.
            msgWin.IsEnabled = false;

            SaveDialogWindow sdWin = sender as SaveDialogWindow;
            sdWin.CreateWindow(msgWin);

            string fileName = sdWin.FileName;

            if (!sdWin.IsExistsFileName(fileName))
            {
                this.SaveFile(fileName, sdWin, msgWin);
            }
            else 
            { 
                // Declared before the buttons so both click handlers can capture it. It is
                // assigned before either button can be clicked.
                DialogWindow dWin = null;
                MainButton btnOk = new MainButton(dicImage, dicFont);
                btnOk.Text = Translation.Trans("OK");
                btnOk.MouseClick += delegate(object sender2, MouseEventArgs e2)
                {
                    this.SaveFile(fileName, sdWin, msgWin);
                    dWin.IsEnabled = false;
                };
                MainButton btnCancel = new MainButton(dicImage, dicFont);
                btnCancel.Text = Translation.Trans("Cancel");
                btnCancel.MouseClick += delegate(object sender2, MouseEventArgs e2)
                {
                    dWin.IsEnabled = false;
                };
                dWin = new DialogWindow(dicImage, dicFont, htEffect, new MainButton[] { btnOk, btnCancel });
                sdWin.CreateWindow(dWin);

                // The overwrite dialog is centred on this window, while the message window is
                // centred on the save dialog.
                dWin.Location2 = this.Pos + new Vector2(this.Size.X / 2.0f - dWin.Size.X / 2.0f, this.Size.Y / 2.0f - dWin.Size.Y / 2.0f);
                dWin.NoticeMsg(Translation.Trans("Do you want to overwrite?"), "dialog");
            }

            msgWin.Location2 = sdWin.Pos + new Vector2(sdWin.Size.X / 2.0f - msgWin.Size.X / 2.0f, sdWin.Size.Y / 2.0f - msgWin.Size.Y / 2.0f);
        }
        /// <summary>
        /// Writes the current settings to fileName + ".avf" in the Auto folder. It validates and
        /// applies them through SetAutoFactors first, so a file is never written with values that
        /// fail the checks.
        /// </summary>
        private void SaveFile(string fileName, SaveDialogWindow sdWin, MessageWindow msWin)
        {
            try
            {
                if (this.SetAutoFactors())
                {
                    // Creating the file first leaves it empty even when it already exists. The
                    // writer below opens in append mode, so the file ends up holding only the new
                    // content.
                    this.CreateAutoFile(fileName);
                    using (StreamWriter fileWriter = new StreamWriter(this.AutoFileName + ".avf", true))
                    {
                        // The plain text is GetAutoFactorString followed by GetHandDataString.
                        // This matches the '$'-separated layout that ReadFileContent expects.
                        fileWriter.Write(Encrypt(this.GetAutoFactorString() + this.GetHandDataString(), true));
                    }
                    // Refreshes the dialog's file list so the new file appears in it.
                    sdWin.ReadFileEntry();
                    msWin.NoticeMsg(fileName + Translation.Trans(" save complete"), 1000, "confirm");
                }
                else
                {
                    msWin.NoticeMsg(Translation.Trans("Fail to save"), 1000, "fail");
                }
            }
            catch (Exception)
            {
                msWin.NoticeMsg(Translation.Trans("Fail to save"), 1000, "fail");
            }
        }

        /// <summary>
        /// Sets AutoFolderName and creates that folder if it does not exist yet. CreateAutoFile
        /// depends on AutoFolderName being set here first. Errors are ignored.
        /// </summary>
        private void CreateAutoFolder()
        {
            try
            {
                this.AutoFolderName = MainActivity.IsAndroid ?
                      Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "Auto") : "Auto";
                if (!Directory.Exists(this.AutoFolderName))
                {
                    Directory.CreateDirectory(this.AutoFolderName);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Creates or truncates the file at AutoFolderName/fileName.avf and remembers its path
        /// without the extension in AutoFileName.
        /// </summary>
        public void CreateAutoFile(string fileName)
        {
            try
            {
                this.AutoFileName = Path.Combine(this.AutoFolderName, fileName);
                // The stream returned by File.Create is disposed right away, so the handle is
                // released before the StreamWriter in SaveFile opens the same file.
                using (File.Create(this.AutoFileName + ".avf")) { }
            }
            catch (Exception ee)
            {
                // Reports the exception text through Manager.MsgBox instead of throwing.
                Manager.MsgBox("CreateAutoFile => " + ee.ToString());
            }
        }
        /// <summary>
        /// Serialises the settings in the field order that ReadFileContent parses. Pairs are
        /// separated by '/', fields by '@', and the section ends with '$'. Box text is stored
        /// exactly as typed, including any locale separator.
        /// </summary>
        private string GetAutoFactorString()
        {
            string txtData = txtAutoFactor1_1.Text + "/";
            txtData += txtAutoFactor2_1.Text + "@";
            txtData += txtFactor20_1.Text + "/";
            txtData += txtFactor20_2.Text + "@";
            txtData += txtFactor21_1.Text + "/";
            txtData += txtFactor21_2.Text + "@";
            txtData += txtFactor22_1.Text + "/";
            txtData += txtFactor22_2.Text + "@";
            txtData += txtFactor23_1.Text + "/";
            txtData += txtFactor23_2.Text + "@";
            txtData += txtFactor24_1.Text + "/";
            txtData += txtFactor24_2.Text + "@";
            // The combo boxes are saved by value, not by the translated key.
            txtData += cbSelectSplit.SelectedKeyValue.Value + "@";
            txtData += cbSelectCalcMethod.SelectedKeyValue.Value + "$";

            return txtData;
        }
        /// <summary>
        /// Serialises each hand as "first/second@". An empty list gives an empty string, which
        /// leaves the second section empty.
        /// </summary>
        private string GetHandDataString()
        {
            string txtData = string.Empty;

            foreach (int[] hand in hrWin.HandList)
            {
                txtData += hand[0] + "/" + hand[1] + "@";
            }

            return txtData;
        }
        
        /// <summary>
        /// Returns the panel to its idle state. "Ready" is shown, the round, ratio and hand-rank
        /// displays are hidden, every rank highlight is cleared and the "my hand" probabilities
        /// read "0 %". dicRankingProb is not cleared.
        /// </summary>
        public void Reset()
        {
            this.lblReady.Text = Translation.Trans("Ready");
            this.lblReady.IsEnabled = true;
            this.lblRound.IsEnabled = false;
            this.lblRatioHigherRanker.IsEnabled = false;
            // The Manager's probability panel is hidden along with this window's labels.
            this.manager.SetPnlProbabilityEnabled(false);
            this.lblHandRank.IsEnabled = false;
            this.lblHandRankProbability.IsEnabled = false;

            // No labels are named lblRank5 or lblRank6, so those two numbers are skipped. The same
            // applies in EnabeldLabelHandRanking.
            for (int i = 0; i < 12; i++)
            {
                if (i != 5 && i != 6)
                {
                    Control lblRank = this.Controls.FirstOrDefault(c => c.Name == ("lblRank" + i));
                    Control lblRankProb = this.Controls.FirstOrDefault(c => c.Name == ("lblRank" + i + "Probability"));
                    if (lblRank != null)
                    {
                        lblRank.IsEnabled = false;
                        // A default Color is all zeros, meaning fully transparent, so assigning it
                        // removes any yellow highlight.
                        lblRank.BackColor = new Color();
                    }
                    if (lblRankProb != null) lblRankProb.IsEnabled = false;
                }
            }

            this.lblRank20Probability.Text = "0 %";
            this.lblRank21Probability.Text = "0 %";
            this.lblRank22Probability.Text = "0 %";
            this.lblRank23Probability.Text = "0 %";
            this.lblRank24Probability.Text = "0 %";

            lblBettedMaxRatio.Text = "0 %";

            // Clears the band highlight set by MarkInterval.
            this.lblFoldInterval.BackColor = new Color();
            this.lblCallInterval.BackColor = new Color();
            this.lblBetInterval.BackColor = new Color();
            
            for (int i = 20; i < 25; i++)
            {
                Control lblRank = this.Controls.FirstOrDefault(c => c is Label && c.Name == ("lblRank" + i));
                if (lblRank != null)
                {
                    lblRank.BackColor = new Color();
                }
            }
        }
        /// <summary>
        /// Switches the panel between two views. With true, only the hand-rank row is shown; with
        /// false, only the per-rank rows are shown. Either way, "Ready" is hidden and the round,
        /// ratio and Manager probability panel are shown.
        /// </summary>
        private void EnabeldLabelHandRanking(bool isEnbaled)
        {
            this.lblReady.IsEnabled = false;
            this.lblRound.IsEnabled = true;
            this.lblRatioHigherRanker.IsEnabled = true;
            this.manager.SetPnlProbabilityEnabled(true);
            this.lblHandRank.IsEnabled = isEnbaled;
            this.lblHandRankProbability.IsEnabled = isEnbaled;

            for (int i = 0; i < 12; i++)
            {
                if (i != 5 && i != 6)
                {
                    Control lblRank = this.Controls.FirstOrDefault(c => c.Name == ("lblRank" + i));
                    Control lblRankProb = this.Controls.FirstOrDefault(c => c.Name == ("lblRank" + i + "Probability"));
                    if (lblRank != null)
                    {
                        // The per-rank rows are always shown or hidden opposite to the hand-rank
                        // row.
                        lblRank.IsEnabled = !isEnbaled;
                        lblRank.BackColor = new Color();
                    }
                    if (lblRankProb != null) lblRankProb.IsEnabled = !isEnbaled;
                }
            }
        }
        void TxtAutoFactor2_MouseClick(object sender, MouseEventArgs e)
        {
        }

        void TxtAutoFactor1_MouseClick(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Completes the layout once fonts are available. It places each combo box and the
        /// max-ratio value 20 units to the right of its label's measured width, sets the window and
        /// box sizes, loads the Manager's current settings, and starts in the "on" state.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();
            this.cbSelectCalcMethod.Location = lblSelectPrevRankProb.Location + new Vector2(lblSelectPrevRankProb.OriginSize.X + 20.0f, 0.0f);
            this.cbSelectSplit.Location = lblSelectBetSplit.Location + new Vector2(lblSelectBetSplit.OriginSize.X + 20.0f, 0.0f);
            this.lblBettedMaxRatio.Location = lblBettedMaxRatioLabel.Location + new Vector2(lblBettedMaxRatioLabel.OriginSize.X + 20.0f, 0.0f);


            this.Size = new Vector2(500.0f, 695.0f);
            this.txtAutoFactor1_1.Size = new Vector2(35.0f, 20.0f);
            this.txtAutoFactor1_2.Size = new Vector2(35.0f, 20.0f);
            this.txtAutoFactor2_1.Size = new Vector2(35.0f, 20.0f);
            this.txtAutoFactor2_2.Size = new Vector2(35.0f, 20.0f);

            // The Manager refills the boxes with its current values, so the panel opens showing
            // the applied settings.
            this.manager.CancelAutoFactors();

            this.Reset();
            // Reset runs first and then IsOn switches from false to true. This arms the panel
            // through the on branch of the IsOn setter.
            this.IsOn = true;
        }

  
        /// <summary>
        /// Adds a scaled figure to a rank label and highlights that rank. For example, "40 %" with
        /// a stored 40 and a ratio of 0.5 becomes "40  % (20 %)". The text before the first '%' is
        /// always reused, so repeated calls replace the bracketed part instead of stacking it.
        /// </summary>
        public void SetMyRankOfRankRatio(int ranking, decimal myRankOfRankRatio)
        {
            Control lblRankProbability = this.Controls.FirstOrDefault(c => c is Label && c.Name == ("lblRank" + ranking + "Probability"));
            if (lblRankProbability != null)
            {
                string str = (lblRankProbability as Label).Text.Split(new char[] { '%' })[0];
                // dicRankingProb must already hold this ranking, or the indexer throws
                // KeyNotFoundException. That exception is not caught here.
                if (!String.IsNullOrEmpty(str))
                {
                    (lblRankProbability as Label).Text = str + " % (" + (dicRankingProb[ranking] * myRankOfRankRatio).ToString("0.##") + " %)";
                }
            }
            Control lblRank = this.Controls.FirstOrDefault(c => c is Label && c.Name == ("lblRank" + ranking));
            if (lblRank != null) lblRank.BackColor = Color.Yellow;
        }
        /// <summary>
        /// Stores a probability (in percent) for one ranking, replacing any earlier value, and
        /// shows it in that ranking's label. Rankings from 20 up with a positive value are
        /// highlighted. Any exception is ignored.
        /// </summary>
        public void SetCenterProbability(int pRanking, decimal probability)
        {
            try
            {
                // Rankings 5 and 6 are merged into 4. For example, SetCenterProbability(6, 2.5)
                // stores 2.5 under key 4 and writes "2.5 %" into lblRank4Probability.
                int ranking = (pRanking == 5 || pRanking == 6) ? 4 : pRanking;
                if (!dicRankingProb.Keys.Contains(ranking))
                {
                    dicRankingProb.Add(ranking, probability);
                }
                else
                {
                    dicRankingProb[ranking] = probability;
                }

                // Ranking -1 updates the hand-rank label, whose Name is "lblRank-1Probability".
                Control lblRankProbability = this.Controls.FirstOrDefault(c => c is Label && c.Name == ("lblRank" + ranking + "Probability"));
                if (lblRankProbability != null)
                {
                    (lblRankProbability as Label).Text = probability.ToString("0.##") + " %";
                }

                // Clears the background of this ranking's label, so a ranking with zero
                // probability loses any earlier highlight.
                for (int i = 20; i < 25; i++)
                {
                    Control lblRank0 = this.Controls.FirstOrDefault(c => c is Label && c.Name == ("lblRank" + ranking));
                    if (lblRank0 != null) lblRank0.BackColor = new Color();
                }
                // Only the "my hand" rows (20 and up) get a yellow highlight, and only when their
                // probability is above zero.
                if (pRanking >= 20 && probability > 0)
                {
                    Control lblRank = this.Controls.FirstOrDefault(c => c is Label && c.Name == ("lblRank" + ranking));
                    if (lblRank != null) lblRank.BackColor = Color.Yellow;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Works like SetCenterProbability but adds to the stored value instead of replacing it.
        /// For example, adding 1.2 and then 0.8 to ranking 3 shows "2 %". Exceptions are not caught
        /// here.
        /// </summary>
        public void AddCenterProbability(int pRanking, decimal probability)
        {
            int ranking = (pRanking == 5 || pRanking == 6) ? 4 : pRanking;
            if (!dicRankingProb.Keys.Contains(ranking))
            {
                dicRankingProb.Add(ranking, probability);
            }
            else
            {
                dicRankingProb[ranking] += probability;
            }

            Control lblRankProbability = this.Controls.FirstOrDefault(c => c is Label && c.Name == ("lblRank" + ranking + "Probability"));
            if (lblRankProbability != null)
            {
                (lblRankProbability as Label).Text = dicRankingProb[ranking].ToString("0.##") + " %";
            }

            for (int i = 20; i < 25; i++)
            {
                Control lblRank0 = this.Controls.FirstOrDefault(c => c is Label && c.Name == ("lblRank" + ranking));
                if (lblRank0 != null) lblRank0.BackColor = new Color();
            }
            if (pRanking >= 20 && probability > 0)
            {
                Control lblRank = this.Controls.FirstOrDefault(c => c is Label && c.Name == ("lblRank" + ranking));
                if (lblRank != null) lblRank.BackColor = Color.Yellow;
            }
        }

        /// <summary>
        /// Returns the summed probability of rankings strictly above myRank, as a fraction. Keys 12
        /// and higher (the 20–24 rows) and keys at or below myRank are ignored. For example, myRank
        /// 1 with {2:20, 3:5, 4:3, 20:10} gives 28 / 100 = 0.28.
        /// </summary>
        public decimal GetOverMyRanking(int myRank)
        {
            int ranking = (myRank == 5 || myRank == 6) ? 4 : myRank;
            decimal sum = 0.0M;
            foreach (KeyValuePair<int, decimal> pair in dicRankingProb)
            {
                if (pair.Key > ranking && pair.Key < 12) sum += pair.Value;
            }
            return sum / 100.0M;
        }
        /// <summary>
        /// Returns the stored percentage for this ranking as a fraction. The ranking must already
        /// be in dicRankingProb, or the lookup throws KeyNotFoundException.
        /// </summary>
        public decimal GetMyRankingProb(int myRank)
        {
            int ranking = (myRank == 5 || myRank == 6) ? 4 : myRank;
            return dicRankingProb[ranking] / 100.0M;
        }

        /// <summary>
        /// Computes the chance of being outranked for a specific ranking, shows it, and marks its
        /// band. The result is the sum of higher rankings plus the player's own ranking's share,
        /// weighted by myRankOfRankRatio.
        /// </summary>
        public void SetRankingRatio(int myRank, decimal myRankOfRankRatio, decimal cntStartTurnPlayers)
        {
            lblRatioHigherRanker.IsEnabled = true;
            EnabeldLabelHandRanking(false);
            this.cntStartTurnPlayers = cntStartTurnPlayers;
            decimal myProb = GetMyRankingProb(myRank);
            // For example, a higher sum of 0.28 plus an own probability of 0.40 times a ratio of
            // 0.5 gives 0.48. This is shown as "48.00 %" in white.
            HigherProb = GetOverMyRanking(myRank) + myProb * myRankOfRankRatio;
            this.RatioHigherRanker = HigherProb * 1.0M;
            MarkInterval();
        }

        /// <summary>
        /// Does the same as SetRankingRatio, but uses the hand-rank probability stored under key -1
        /// directly, and switches the panel to the hand-rank view.
        /// </summary>
        public void SetHandRankingRatio(decimal cntStartTurnPlayers)
        {
            lblRatioHigherRanker.IsEnabled = true;
            EnabeldLabelHandRanking(true);
            this.cntStartTurnPlayers = cntStartTurnPlayers;
            HigherProb = GetMyRankingProb(-1);
            this.RatioHigherRanker = HigherProb * 1.0M;
            MarkInterval();
        }

        /// <summary>
        /// Highlights exactly one band. The fold band applies at or above AutoFactor2, the call
        /// band at or above AutoFactor1, and the bet band below that. For example, with thresholds
        /// 0.30 and 0.60, a ratio of 0.45 marks the call band. The check order matters because
        /// AutoFactor1 ≤ AutoFactor2.
        /// </summary>
        private void MarkInterval()
        {
            this.lblFoldInterval.BackColor = new Color();
            this.lblCallInterval.BackColor = new Color();
            this.lblBetInterval.BackColor = new Color();
            if (this.RatioHigherRanker >= this.manager.AutoFactor2)
            {
                this.lblFoldInterval.BackColor = Color.Yellow;
            }
            else if (this.RatioHigherRanker >= this.manager.AutoFactor1)
            {
                this.lblCallInterval.BackColor = Color.Yellow;
            }
            else
            {
                this.lblBetInterval.BackColor = Color.Yellow;
            }
        }

        /// <summary>
        /// Shows the round name for values 0–3 and clears the text for anything else. It re-centres
        /// the label and forwards the same text to the Manager's table display.
        /// </summary>
        public void UpdateRound(int round)
        {
            this.lblRound.IsEnabled = true;
            if (round == 0) lblRound.Text = Translation.Trans("Pre flop");
            else if (round == 1) lblRound.Text = Translation.Trans("Community cards");
            else if (round == 2) lblRound.Text = Translation.Trans("Turn card");
            else if (round == 3) lblRound.Text = Translation.Trans("River card");
            else lblRound.Text = string.Empty;
            lblRound.Center = new Vector2(lblRound.OriginSize.X / 2.0f, 0.0f);
            this.manager.SetTableRound(lblRound.Text);
        }
        /// <summary>
        /// Hides the round and ratio labels until the next UpdateRound or ratio call shows them
        /// again.
        /// </summary>
        public void NextTurn()
        {
            lblRound.IsEnabled = false;
            this.lblRatioHigherRanker.IsEnabled = false;
        }

        /// <summary>
        /// Converts UTF-8 text to TripleDES ciphertext in ECB mode with PKCS7 padding and returns
        /// it as Base64. Decrypt reverses this only when it is called with the same useHashing
        /// value; callers in this class pass true.
        /// </summary>
        public static string Encrypt(string toEncrypt, bool useHashing)
        {
            byte[] keyArray;
            byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);

            string key = "<ENCRYPTION_KEY>";
            //If hashing use get hashcode regards to your key
            if (useHashing)
            {
                // With hashing, the key is the 16-byte MD5 digest of the key text, which is a key
                // length TripleDES accepts. Without hashing, the raw UTF-8 bytes must already form
                // a valid TripleDES key length, or setting Key throws.
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(key));
                //Always release the resources and flush data
                // of the Cryptographic service provide. Best Practice

                hashmd5.Clear();
            }
            else
                keyArray = UTF8Encoding.UTF8.GetBytes(key);

            //set the secret key for the tripleDES algorithm
            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = keyArray;
            //mode of operation. there are other 4 modes. 
            //We choose ECB(Electronic code Book)

            //padding mode(if any extra byte added)

            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;

            // TransformFinalBlock processes the whole input in one call and adds the PKCS7
            // padding, so the output length is always a multiple of eight bytes.
            ICryptoTransform cTransform = tdes.CreateEncryptor();
            //transform the specified region of bytes array to resultArray
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            //Release resources held by TripleDes Encryptor
            tdes.Clear();
            //Return the encrypted data into unreadable string format
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }
        /// <summary>
        /// Reverses Encrypt: Base64 to bytes, TripleDES ECB decryption with PKCS7 padding removed,
        /// then UTF-8 text. Bad Base64, a different key or corrupted data throws, which
        /// ReadFileContent turns into a false result.
        /// </summary>
        public string Decrypt(string cipherString, bool useHashing)
        {
            byte[] keyArray;
            //get the byte code of the string

            byte[] toEncryptArray = Convert.FromBase64String(cipherString);

            string key = "<ENCRYPTION_KEY>";

            // The key must be derived exactly as in Encrypt, or decryption fails.
            if (useHashing)
            {
                //if hashing was used get the hash code with regards to your key
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(key));
                //release any resource held by the MD5CryptoServiceProvider

                hashmd5.Clear();
            }
            else
            {
                //if hashing was not implemented get the byte code of the key
                keyArray = UTF8Encoding.UTF8.GetBytes(key);
            }

            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            //set the secret key for the tripleDES algorithm
            tdes.Key = keyArray;
            //mode of operation. there are other 4 modes. 
            //We choose ECB(Electronic code Book)
            tdes.Mode = CipherMode.ECB;
            //padding mode(if any extra byte added)
            tdes.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = tdes.CreateDecryptor();
            // PKCS7 padding is checked and removed here. A wrong key usually shows up as a padding
            // error thrown from this call.
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            //Release resources held by TripleDes Encryptor                
            tdes.Clear();
            //return the Clear decrypted TEXT
            return UTF8Encoding.UTF8.GetString(resultArray);
        }
    }
}
