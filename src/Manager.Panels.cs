using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Xna.Framework;
using Holdem.Controls;
using Holdem.UI;

namespace Holdem
{
    internal partial class Manager : Window
    {
        private bool isClosed;
        private readonly object logLock = new object();

        public decimal AutoFactor1
        {
            get { return autoFactor1; }
        }

        public decimal AutoFactor2
        {
            get { return autoFactor2; }
        }

        public static void MsgBox(string msg)
        {
            Game1.MsgBox(msg);
        }

        #region Panels and windows
        /// <summary>
        /// The table is as wide as the part of the table image that Draw shows. On mobile the
        /// buttons lie below the image's 580, down to "On Log Window" at 710, and the table is
        /// stretched over the whole screen with the task bar (about 52 of 720) over its foot, so
        /// it is 770 high for them to end above the bar.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();
            Size = MainActivity.IsMobile ? new Vector2(1000f, 770f) : new Vector2(1280f, 720f);
        }

        public void SetStartPnl(bool isEnabled)
        {
            startPnl.IsEnabled = isEnabled;
        }

        public void SetBuyinWin(bool isEnabled)
        {
            buyinWin.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Opens the buy-in window for the seat the server offered, with the table's limits and
        /// the user's current credit.
        /// </summary>
        public void OpenBuyinWin(int seat)
        {
            buyinWin.SeatNum = seat;
            buyinWin.SetMinMax(SbAmt, BbAmt);
            buyinWin.SetCredit();
            buyinWin.IsEnabled = true;
        }

        /// <summary>
        /// The server asked to give the offered seat back: an open buy-in window is cancelled as
        /// if the user pressed Cancel, which sends cancelBook$.
        /// </summary>
        public void CancelBuyinWin()
        {
            if (buyinWin.IsEnabled)
            {
                buyinWin.BtnCancel_MouseClick(null, null);
            }
        }

        public void SetShowMuckPnl(bool isEnabled)
        {
            smPnl.IsEnabled = isEnabled;
            Remote.SetBtnShow(isEnabled);
        }

        /// <summary>
        /// The remote tile has already changed its own button, so only the table's panel follows.
        /// </summary>
        public void SetShowMuckPnlByRemote(bool isEnabled)
        {
            smPnl.IsEnabled = isEnabled;
        }

        public void SetLogTabWin(bool isEnabled)
        {
            ltWin.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Shows a timed notice centred horizontally on this window's top edge; dueTime is in
        /// milliseconds.
        /// </summary>
        public void NoticeResult(string msg, int dueTime, string effect = "confirm")
        {
            MessageWindow msgWin = new MessageWindow(dicImage, dicFont, htEffect, true);
            CreateWindow(msgWin);
            msgWin.NoticeMsg(msg, dueTime, effect);
            msgWin.Location2 = Pos + new Vector2(Size.X / 2 - msgWin.Size.X / 2, 0);
        }

        /// <summary>
        /// The server took the user out of the room. A table still open is closed the way its X
        /// closes it, but without sending selectRoom$ again.
        /// </summary>
        public void ForcedCloseWin()
        {
            if (isClosed)
                return;

            isClosed = true;
            IsPlaying = false;
            IsEnabled = false;
            OnSelectRoom(EventArgs.Empty);
            DisposeWindow();
            if (LinkedTaskIcon != null)
                LinkedTaskIcon.Remove();
        }

        /// <summary>
        /// Application exit: table sounds stop, and IsPlaying is cleared so a turn thread still
        /// waiting for a prediction ends.
        /// </summary>
        public void CloseGame()
        {
            IsExiting = true;
            IsPlaying = false;
        }

        protected virtual void OnSelectRoom(EventArgs e)
        {
            EventHandler handler = SelectRoom;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// The table's close handler: asks the server to leave the room (answered by
        /// okSelectRoom$) and lets the linked remote tile and auto window go.
        /// </summary>
        private void Manager_CloseWindow(object sender, MouseEventArgs e)
        {
            isClosed = true;
            // A turn thread still waiting for a prediction ends with the table.
            IsPlaying = false;
            TransactionMsg("selectRoom$", true);
            OnSelectRoom(EventArgs.Empty);
        }
        #endregion

        #region Log
        /// <summary>
        /// Starts a new hand file in the session folder, named like the folder itself. The History
        /// viewer splits the name on '-' and reads the date from fields 0-5, the room from field 7
        /// and the user from field 8, so the hand's log code, which may hold '-', comes last.
        /// </summary>
        public void CreateLogFile(string logFileCode, int roomNum)
        {
            try
            {
                logFileName = Path.Combine(Game1.LogFolderName, "HoldemLog" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-fff", CultureInfo.InvariantCulture) + "-" + roomNum + "-" + UserInfo.Id + "-" + logFileCode + ".alf");
                File.WriteAllText(logFileName, string.Empty);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Appends one line to the current hand file, encrypted the way the History viewer
        /// decrypts it. Nothing is written before the first hand file exists.
        /// </summary>
        public void SetSaveLog(object sender, StateEventArgs e)
        {
            if (string.IsNullOrEmpty(logFileName))
                return;

            try
            {
                lock (logLock)
                {
                    File.AppendAllText(logFileName, EncryptLog(e.State.ToString()) + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Triple DES (ECB, PKCS7) with the MD5 hash of the log key, as Base64.
        /// </summary>
        private static string EncryptLog(string text)
        {
            using (TripleDES tdes = TripleDES.Create())
            {
                tdes.Key = MD5.HashData(Encoding.UTF8.GetBytes("YOUR_LOG_ENCRYPTION_KEY"));
                tdes.Mode = CipherMode.ECB;
                tdes.Padding = PaddingMode.PKCS7;
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(tdes.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }
        #endregion

        #region Auto
        public void SetAutoFactors(decimal factor1, decimal factor2, decimal[][] myRankFactorArr)
        {
            autoFactor1 = factor1;
            autoFactor2 = factor2;
            this.myRankFactorArr = myRankFactorArr;
        }

        public void CancelAutoFactors()
        {
            acWin.CancelSetAutoFactor(autoFactor1, autoFactor2, myRankFactorArr);
        }

        /// <summary>
        /// HigherProb is the chance that another hand is ahead. On the flop and turn it is lowered
        /// by the user's chances to still make a full house, straight, flush, straight flush or
        /// royal flush (slots 20-24), each times its rank factor (column 0 on the flop, 1 on the
        /// turn), taken together by the chosen method. Below factor1 the box bets, below factor2
        /// it calls, otherwise it folds, or checks when checking is free. With "Split" the bet
        /// grows from the minimum raise to the whole stack as the chance falls from factor1 to 0.
        /// </summary>
        void AutoByProbability()
        {
            decimal higherProb = acWin.HigherProb;
            int cntCenter = centerCardList.Count;

            if (cntCenter == 3 || cntCenter == 4)
            {
                List<decimal> drawList = new List<decimal>();
                for (int r = 0; r < myRankFactorArr.Length; r++)
                {
                    decimal prob = acWin.GetMyRankingProb(20 + r);
                    if (prob > 0)
                    {
                        drawList.Add(prob * myRankFactorArr[r][cntCenter - 3]);
                    }
                }

                if (drawList.Count > 0)
                {
                    string method = acWin.CbSelectCalcMethod;
                    higherProb -= method == "Min" ? drawList.Min() : method == "Max" ? drawList.Max() : drawList.Average();
                }
            }

            if (higherProb < autoFactor1)
            {
                decimal betAmt = cBox.RaiseAmt;
                if (acWin.CbSelectSplit == "Split" && autoFactor1 > 0)
                {
                    betAmt += (cBox.TotalBuyinOfTurn - betAmt) * (autoFactor1 - Math.Max(higherProb, 0)) / autoFactor1;
                }
                cBox.AutoBet(betAmt);
            }
            else if (higherProb < autoFactor2 || callCheck == "Check")
            {
                cBox.AutoCall();
            }
            else
            {
                cBox.AutoFold();
            }
        }
        #endregion

        #region Buttons
        public void BtnStart_MouseClick(object sender, MouseEventArgs e)
        {
            TransactionMsg("participate$" + -1 + "$" + -1, true);
        }

        private void BtnBook_MouseClick(object sender, MouseEventArgs e)
        {
            TransactionMsg("book$", true);
        }

        public void BtnSitOut_MouseClick(object sender, MouseEventArgs e)
        {
            acWin.IsEnabled = false;
            TransactionMsg("sitOut$", true);
        }

        /// <summary>
        /// The check button has already flipped, so checked means the user asks to pause.
        /// </summary>
        private void CBtnPause_MouseClick(object sender, MouseEventArgs e)
        {
            if (cBtnPause.IsChecked)
            {
                TransactionMsg("pause$", true);
            }
            else
            {
                TransactionMsg("cancelPause$", true);
            }
        }

        private void BtnbuyinChagre_MouseClick(object sender, MouseEventArgs e)
        {
            TransactionMsg("buyinCharge$", false);
            btnBuyinCharge.IsEnabled = false;
            Remote.SetBtnBuyinCharge(false);
        }

        public void BtnAuto_MouseClick(object sender, MouseEventArgs e)
        {
            IsAuto = !IsAuto;
        }

        private void BtnAutoSetting_MouseClick(object sender, MouseEventArgs e)
        {
            acWin.IsEnabled = !acWin.IsEnabled;
            acWin.IsActive = true;
            acWin.SortWindow(acWin);
        }

        private void BtnShow_MouseClick(object sender, MouseEventArgs e)
        {
            TransactionMsg("showFold$", false);
            SetShowMuckPnl(false);
        }

        /// <summary>
        /// No Muck button is created and no muck message exists, so mucking only hides the panel.
        /// </summary>
        private void BtnMuck_MouseClick(object sender, MouseEventArgs e)
        {
            SetShowMuckPnl(false);
        }

        private void BtnSize50_MouseClick(object sender, MouseEventArgs e)
        {
            if (Scale3 != new Vector2(1f, 1f) * 0.5f * FirstScale3)
            {
                SetSizeAnimate(5, 0, new Vector2(0.5f, 0.5f) * FirstScale3);

                if (Pos.X + OriginSize.X * destScale.X > Game1.ActivityWidth || Pos.Y + OriginSize.Y * destScale.Y > Game1.ActivityHeight)
                {
                    float? resultX = null, resultY = null;

                    if (Pos.X + OriginSize.X * destScale.X > Game1.ActivityWidth)
                    {
                        resultX = Game1.ActivityWidth - OriginSize.X * destScale.X;
                    }
                    if (Pos.Y + OriginSize.Y * destScale.Y > Game1.ActivityHeight)
                    {
                        resultY = Game1.ActivityHeight - OriginSize.Y * destScale.Y;
                    }

                    DestPos = new Vector2(resultX ?? Pos.X, resultY ?? Pos.Y);
                    SetPosAnimate(5, 0);
                }
            }
        }
        #endregion
    }
}
