/*
 * Routes each incoming text message to the table, lobby and dialog windows that show it.
 * ListeningProc picks one handler by the message's leading tag. It splits the rest on '$' and then
 * on '#', '@', '/' or '&' into records and fields. Table messages go to the Manager passed in,
 * lobby lists go to rsWin, and coupon, wallet, mail and deny-list replies go to their window
 * fields. Many handlers write account values into UserInfo and then call UpdateProfile. Lobby
 * updates that arrive while IsLoaded is false are queued on loadContentComplete, and a few
 * handlers write replies to RWConnection.
 */
using System;
using System.Collections.Generic;
using Holdem.Controls;
using Holdem.UI;
using Microsoft.Xna.Framework;

namespace Holdem
{
	public partial class Game1 : Game
	{
		/// <summary>
		/// Handles one message string. The first StartsWith test that matches picks the branch, so
		/// exactly one branch runs, and a message that matches none only touches the depth counter.
		/// msgRoom is used to find a manager in cntSeat$, is passed to CreateLogFile in
		/// startLogCode$, and addresses lobby buttons in okSelectRoom$ and okEnterRoom$. Table
		/// branches use manager without a null check, while the chat branches test it first. Each
		/// tag ends with its separator, so "okMsgBoxListAlready#$" is not caught by the earlier
		/// "okMsgBoxList#$" test.
		/// </summary>
		private void ListeningProc(int msgRoom, string msg, Manager manager)
		{
			// procDepth counts calls still in progress. A nonzero value here means this handler was
			// entered again before the previous call returned, and the box reports it.
			if (procDepth != 0) {
				Manager.MsgBox("ppp");
			}
			// Every path through the chain falls through to the decrement at the end. An exception
			// that leaves a branch uncaught skips it, and procDepth then stays raised.
			procDepth++;
			// recv$ has three fields. Field 1 holds card pairs joined by '#', each written
			// "left/right". Field 2 must parse as an integer, and field 3 is the muck flag.
			// Example: "recv$3/12#1/5$0$False" calls SetHand(3,12,false) and then
			// SetHand(1,5,false). An empty field 1 skips the whole block, so fields 2 and 3 are
			// then not read.
			if (msg.StartsWith("recv$")) {
				string[] split = msg.Split('$');
				if (!string.IsNullOrEmpty(split[1])) {
					string[] arrHands = split[1].Split('#');
					Convert.ToInt32(split[2]);
					bool isMuck = Convert.ToBoolean(split[3]);
					foreach (string strCards in arrHands) {
						string[] arrCards = strCards.Split('/');
						int left = Convert.ToInt32(arrCards[0]);
						int right = Convert.ToInt32(arrCards[1]);
						manager.SetHand(left, right, isMuck);
					}
				}
			} else if (msg.StartsWith("openHand$")) {
				// openHand$ uses the same pair list, but field 2 is a user id looked up with
				// FindPlayer. An unknown id skips the sound, the cards and ShowHand together.
				string[] split = msg.Split('$');

				if (split[1] != "")
				{
					string[] arrHands = split[1].Split('#');
					int userid = Convert.ToInt32(split[2]);

					Player player = manager.FindPlayer(userid);

					if (player != null)
					{
						manager.PlayEffect("card_turn");

						foreach (string strCards in arrHands)
						{
							string[] arrCards = strCards.Split('/');
							int left = Convert.ToInt32(arrCards[0]);
							int right = Convert.ToInt32(arrCards[1]);

							// Pairs go to the SetHand overload that takes a Player, and ShowHand
							// runs once, after the last pair is set.
							manager.SetHand(left, right, player);
						}

						manager.ShowHand(player);
					}
				}
			} else if (msg.StartsWith("hand$")) {
				// hand$ carries no card values, only the muck flag in field 1.
				string[] split = msg.Split('$');
				bool isMuck = Convert.ToBoolean(split[1]);
				// SetHand is called twice with -1 for both values, where recv$ passes parsed
				// pairs.
				for (int i = 0; i < 2; i++) {
					manager.SetHand(-1, -1, isMuck);
				}
			} else if (msg.StartsWith("sitUser$")) {
				// sitUser$ fields, in order, are seat, user id, buy-in, turn-start total, nickname
				// and photo. All six must be present or indexing throws.
				string[] split = msg.Split('$');
				int seat = Convert.ToInt32(split[1]);
				string userid = split[2];
				decimal buyin = Convert.ToDecimal(split[3]);
				decimal turnStartTotal = Convert.ToDecimal(split[4]);
				string nickName = split[5];
				string photo = split[6];

				// The player is placed before the seat checks, the modified-seat mark and the
				// buy-in update that follow it.
				manager.SetPlayer(userid, seat, nickName, photo);
				manager.CheckFullPlayer();
				manager.SetModifiedSeat();
				manager.UpdateBuyin(seat, buyin, turnStartTotal);
				manager.SetGameLog(userid + " join the game", true, Color.Green);
			} else if (msg.StartsWith("usrInfo$")) {
				try {
					// usrInfo$ is a full table snapshot. Field 1 is the players joined by '#',
					// field 2 the center cards, and fields 3 and 4 the playing and pause flags.
					// The whole branch sits in a try, so a malformed snapshot is reported rather
					// than escaping.
					string[] split = msg.Split('$');
					bool isPlaying = Convert.ToBoolean(split[3]);
					bool isPause = Convert.ToBoolean(split[4]);

					// The table is reset before any record is applied, and then rebuilt only from
					// the snapshot's records.
					manager.ResetTable(false, false);

					if (!string.IsNullOrEmpty(split[1])) {
						string[] arrUsrs = split[1].Split('#');

						foreach (string strUsr in arrUsrs) {
							// Each player record has ten '/' parts: id, position, voice, bet, two
							// buy-in amounts, nickname, image, pause flag and forward amount. A
							// record with fewer parts throws into the catch below.
							string[] arrUsr = strUsr.Split('/');
							string sUserID = arrUsr[0];
							int iPosition = Convert.ToInt32(arrUsr[1]);
							string sVoice = arrUsr[2];
							decimal dBet = Convert.ToDecimal(arrUsr[3]);
							decimal dCmpAmt = Convert.ToDecimal(arrUsr[4]);
							decimal dCmpAmtC = Convert.ToDecimal(arrUsr[5]);
							string sNickName = arrUsr[6];
							string sImage = arrUsr[7];
							bool isPausePlayer = Convert.ToBoolean(arrUsr[8]);
							decimal dForwardAmt = Convert.ToDecimal(arrUsr[9]);

							manager.SetPlayer(sUserID, iPosition, sNickName, sImage);
							manager.SetModifiedSeat();
							manager.SetPausePlayer(iPosition, isPausePlayer);
							manager.UpdateBuyin(iPosition, dCmpAmt, dCmpAmtC);
							manager.UpdateTurnStartTotalBuyin(iPosition, dForwardAmt);
							manager.SetIsPlaying(iPosition);

							// The bet is drawn after the seat's player, pause mark, buy-ins and
							// playing mark are set. UpdateStrBet gets false here, where disp$
							// passes true.
							manager.DisplayBet(iPosition, dBet, isPlaying);
							manager.UpdateStrBet(iPosition, sVoice, false);
						}
					}

					// Center cards from the snapshot are set with false, where center$ passes true
					// for the same call.
					if (split[2] != "") {
						string[] arr = split[2].Split('#');

						foreach (string str in arr) {
							string[] tmp = str.Split('/');
							int left = Convert.ToInt32(tmp[0]);
							int right = Convert.ToInt32(tmp[1]);

							manager.SetCenter(left, right, false);
						}
					}

					manager.CheckFullPlayer();

					// Only the first snapshot sets IsGotUserInfo and clears IsLoading; later
					// snapshots leave both as they are.
					if (!manager.IsGotUserInfo) {
						manager.IsGotUserInfo = true;
						manager.IsLoading = false;
					}
				}
				catch (Exception ex) {
					// On failure the exception is shown, then an err$ report is written to
					// RWConnection. The report carries the raw message, the exception text and
					// UserInfo.Id.
					Manager.MsgBox(ex.ToString());
					RWConnection.Write("err$QQ" + msg + "\r\n" + ex + "[" + UserInfo.Id + "]", false);
				}
			} else if (msg.StartsWith("waitUsrInfo$"))
			{
				// waitUsrInfo$ records have six '/' parts: id, position, two buy-in amounts,
				// nickname and image. They set only the player and buy-in, without the pause,
				// playing or bet updates that usrInfo$ makes.
				string[] split = msg.Split('$');

				if (!string.IsNullOrEmpty(split[1])) {
					string[] arrUsrs = split[1].Split('#');

					foreach (string strUsr in arrUsrs) {
						string[] arrUsr = strUsr.Split('/');
						string sUserID = arrUsr[0];
						int iPosition = Convert.ToInt32(arrUsr[1]);
						decimal dCmpAmt = Convert.ToDecimal(arrUsr[2]);
						decimal dCmpAmtC = Convert.ToDecimal(arrUsr[3]);
						string sNickName = arrUsr[4];
						string sImage = arrUsr[5];

						manager.SetPlayer(sUserID, iPosition, sNickName, sImage);
						manager.UpdateBuyin(iPosition, dCmpAmt, dCmpAmtC);
					}
				}

				// CheckFullPlayer runs even when field 1 is empty.
				manager.CheckFullPlayer();
			} else if (msg.StartsWith("bookedUserInfo$")) {
				// bookedUserInfo$ field 1 is a '#' list of seat numbers, and each is passed to
				// BookSeat.
				string[] split = msg.Split('$');

				if (!string.IsNullOrEmpty(split[1])) {
					string[] arrBookSeats = split[1].Split('#');

					foreach (string arrBookSeat in arrBookSeats) {
						int iPosition = Convert.ToInt32(arrBookSeat);

						manager.BookSeat(iPosition);
					}
				}

				manager.CheckFullPlayer();
			} else if (msg.StartsWith("emptySeat$")) {
				string[] split = msg.Split('$');

				if (!string.IsNullOrEmpty(split[1])) {
					// RemoveEmptyEntries lets "2/5/" or "/2/5" remove seats 2 and 5 without ever
					// parsing an empty string.
					string[] arrSeats = split[1].Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

					foreach (string strSeats in arrSeats) {
						manager.RemovePlayer(Convert.ToInt32(strSeats));
					}
				}
			} else if (msg.StartsWith("exitUser$")) {
				// exitUser$ fields are seat, user id, credit, bonus, a "sitOut/bankrupt" pair, a
				// manager flag pair, the ban flag and an optional profit.
				string[] split = msg.Split('$');
				int seat = Convert.ToInt32(split[1]);
				string userid = split[2];

				string[] splitStatus = split[5].Split('/');
				bool isSitOut = Convert.ToBoolean(splitStatus[0]);
				bool isBankrupt = Convert.ToBoolean(splitStatus[1]);
				bool isPlaying = Convert.ToBoolean(splitStatus[1]);

				string[] splitManager = split[6].Split('/');
				bool isMgrSitOut = Convert.ToBoolean(splitManager[0]);
				bool isMgrTextable = Convert.ToBoolean(splitManager[1]);
				bool isBan = Convert.ToBoolean(split[7]);
				decimal profit = 0;
				// Profit is read only when a ninth field exists; otherwise 0 goes to SetProfit.
				if (split.Length > 8)
				{
					profit = Convert.ToDecimal(split[8]);
				}

				// A seat of -1 skips RemovePlayer, but the rest of the branch still runs.
				if (seat != -1) {
					manager.RemovePlayer(seat);
				}

				// Credit, bonus, profile, sit-out and profit change only when the leaving user is
				// the local one. Other exits just clear the seat.
				if (userid == UserInfo.Id) {
					manager.IsLoading = false;

					UserInfo.Credit = Convert.ToDecimal(split[3]);
					UserInfo.Bonus = Convert.ToDecimal(split[4]);
					UpdateProfile();

					if (isSitOut) {
						manager.SitOut();
					}

					manager.SetProfit(profit);
				}

				// SetBankrupt receives the seat even when it is -1, because this test does not
				// look at the seat.
				if (isBankrupt) {
					manager.SetBankrupt(seat);
				}
			} else if (msg.StartsWith("center$")) {
				// center$ field 1 is a '#' list of "left/right" pairs, each set with true. The
				// field must not be empty, since an empty pair cannot be parsed.
				string[] split = msg.Split('$');
				string[] arrRatios = split[1].Split('#');

				foreach (string strRatio in arrRatios) {
					string[] arrRatio = strRatio.Split('/');
					int left = Convert.ToInt32(arrRatio[0]);
					int right = Convert.ToInt32(arrRatio[1]);

					manager.SetCenter(left, right, true);
				}
			} else if (msg.StartsWith("myRank$")) {
				// myRank$ fields are user id, nickname, ranking, the player's cards as an '&'
				// list, then forward cards and additional cards as '#' lists.
				string[] split = msg.Split('$');
				int userID = Convert.ToInt32(split[1]);
				string nickName = split[2];
				int ranking = Convert.ToInt32(split[3]);

				string[] arrRankMyCards = split[4].Split('&');

				List<Card> forwadCards = new List<Card>();
				// An empty forward or additional field gives an empty list. Field 4 has no such
				// check and must hold at least one pair.
				if (!string.IsNullOrEmpty(split[5])) {
					string[] arrForwadCards = split[5].Split('#');

					foreach (string strForwadCard in arrForwadCards) {
						string[] arrForwadCard = strForwadCard.Split('/');
						int forwadCardLeft = Convert.ToInt32(arrForwadCard[0]);
						int forwadCardRight = Convert.ToInt32(arrForwadCard[1]);

						forwadCards.Add(new Card(forwadCardLeft, forwadCardRight));
					}
				}

				List<Card> additionalCards = new List<Card>();
				if (!string.IsNullOrEmpty(split[6])) {
					string[] arrAdditionalCards = split[6].Split('#');

					foreach (string strAdditionalCard in arrAdditionalCards) {
						string[] arrAdditionalCard = strAdditionalCard.Split('/');
						int additionalCardLeft = Convert.ToInt32(arrAdditionalCard[0]);
						int additionalCardRight = Convert.ToInt32(arrAdditionalCard[1]);

						additionalCards.Add(new Card(additionalCardLeft, additionalCardRight));
					}
				}

				List<Card> rankMyCards = new List<Card>();
				foreach (string strCard in arrRankMyCards) {
					string[] arrCard = strCard.Split('/');
					int left = Convert.ToInt32(arrCard[0]);
					int right = Convert.ToInt32(arrCard[1]);

					// Rank cards are built from dicImage, given priority 0.02 and then set. The
					// forward and additional cards use the two-value constructor instead.
					Card card = new Card(dicImage);
					{
						card.Priorty = 0.02f;
					}
					card.SetCard(left, right);

					rankMyCards.Add(card);
				}

				// All three lists reach SetRank in a single call.
				manager.SetRank(userID, nickName, ranking, rankMyCards, forwadCards, additionalCards);
			} else if (msg.StartsWith("turn$")) {
				// turn$ field 1 holds nine '/' values. Field 2 holds phase, time and screen-name
				// time.
				string[] split = msg.Split('$');
				string[] arrTurn = split[1].Split('/');
				string[] arrPhaseAndTime = split[2].Split('/');

				int turn = Convert.ToInt32(arrTurn[0]);
				decimal dCmpAmt = Convert.ToDecimal(arrTurn[1]);
				decimal totalBet = Convert.ToDecimal(arrTurn[2]);
				bool isAllin = Convert.ToBoolean(arrTurn[3]);
				// Index 4 must parse as an integer even though no variable keeps it.
				Convert.ToInt32(arrTurn[4]);
				decimal turnStartSumAmt = Convert.ToDecimal(arrTurn[5]);
				decimal dCmpAmtC = Convert.ToDecimal(arrTurn[6]);

				int phase = Convert.ToInt32(arrPhaseAndTime[0]);
				int time = Convert.ToInt32(arrPhaseAndTime[1]);
				int screenNameTime = Convert.ToInt32(arrPhaseAndTime[2]);

				// The timer starts for every turn message, before any button state is touched.
				manager.StartTimer(phase, time, screenNameTime);

				// A turn-start sum of -1 skips the button setup. The SetTurn and UpdateBuyin calls
				// below still run and receive that -1.
				if (turnStartSumAmt != -1) {
					manager.RaiseAmt = totalBet;

					// Example: with 20 to call, the buttons read Call and Raise and CallAmt
					// becomes 20. With 0 to call they read Check, plus Bet when TurnBetAmt is 0 or
					// Raise when it is not.
					if (dCmpAmt > 0) {
						manager.CallCheck = "Call";
						manager.Raise = "Raise";
					}
					else {
						manager.CallCheck = "Check";

						if (manager.TurnBetAmt == 0) {
							manager.Raise = "Bet";
						} else {
							manager.Raise = "Raise";
						}
					}

					manager.CallAmt = dCmpAmt;

					// RaiseAmt, CallAmt and both labels are all set before SetButton is called.
					manager.SetButton();

					if (isAllin) {
						manager.IsAllin();
					}
				}

				// Indices 7 and 8 are read after the branch, so they are required even when the
				// turn-start sum is -1.
				bool isPb = Convert.ToBoolean(arrTurn[7]);
				manager.PrincipalBet = Convert.ToDecimal(arrTurn[8]);

				manager.SetTurn(turn, isPb);
				manager.UpdateBuyin(turn, turnStartSumAmt, dCmpAmtC);
			} else if (msg.StartsWith("startLogCode$")) {
				// startLogCode$ fields are the log code, the base amount and a '/' list of playing
				// seats.
				string[] split = msg.Split('$');

				// A separator line enters the game log before the code is logged.
				manager.SetGameLog("=========================", false, Color.Black);

				if (!string.IsNullOrEmpty(split[3])) {
					// Seats are marked playing here, before IsPlaying is read below.
					string[] arrPlayingUsrs = split[3].Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);

					foreach (string str in arrPlayingUsrs) {
						int no = Convert.ToInt32(str);

						manager.SetIsPlaying(no);
					}
				}

				string logFileCode = split[1];

				// A log file is created with msgRoom only when this table's IsPlaying is true. The
				// code line is logged either way.
				if (manager.IsPlaying) {
					manager.CreateLogFile(logFileCode, msgRoom);
					manager.SetSaveLog(this, new StateEventArgs(GetDateTime()));
				}

				manager.SetGameLog(logFileCode, true, Color.Black);

				decimal dBaseAmt = Convert.ToDecimal(split[2]);
				// IniBet receives the base amount from field 2, after the log steps.
				manager.IniBet(dBaseAmt);
			} else if (msg.StartsWith("dealer$")) {
				// dealer$ carries a seat and a fix flag, and the muck panel is hidden on each
				// dealer change.
				string[] split = msg.Split('$');

				int seat = Convert.ToInt32(split[1]);
				bool isDealerFix = Convert.ToBoolean(split[2]);

				manager.SetDealer(seat, isDealerFix);
				manager.SetShowMuckPnl(false);
			} else if (msg.StartsWith("sBlind$")) {
				// sBlind$, bBlind$ and pBlind$ each carry only a seat number in field 1.
				string[] split = msg.Split('$');
				int seat = Convert.ToInt32(split[1]);
				manager.SetSBPos(seat);
			} else if (msg.StartsWith("bBlind$")) {
				string[] split = msg.Split('$');
				int seat = Convert.ToInt32(split[1]);
				manager.SetBBPos(seat);
			} else if (msg.StartsWith("pBlind$")) {
				string[] split = msg.Split('$');
				int seat = Convert.ToInt32(split[1]);
				manager.SetPBPos(seat);
			} else if (msg.StartsWith("disp$")) {
				// disp$ field 1 holds seven '/' values: seat, voice file, bet, pot, two buy-in
				// amounts and turn-start total.
				string[] split = msg.Split('$');
				string[] arrStr = split[1].Split('/');

				int no = Convert.ToInt32(arrStr[0]);
				string voicefile = arrStr[1];
				decimal bet = Convert.ToDecimal(arrStr[2]);
				// The pot is replaced with the value from the message, not added to.
				manager.Pot = Convert.ToDecimal(arrStr[3]);
				decimal cmpAmt = Convert.ToDecimal(arrStr[4]);
				decimal cmpAmtC = Convert.ToDecimal(arrStr[5]);
				decimal turnStartTotal = Convert.ToDecimal(arrStr[6]);

				manager.UpdateBuyin(no, cmpAmt, cmpAmtC);
				manager.UpdateTurnStartTotalBuyin(no, turnStartTotal);

				// A bet of -1 leaves the bet display alone, while the buy-in and voice text still
				// update.
				if (bet != -1) {
					manager.DisplayBet(no, bet, false);
				}

				manager.UpdateStrBet(no, voicefile, true);
			} else if (msg.StartsWith("next$")) {
				// next$ fields are total money, total return and a '#' list of players. In each
				// player, the '/' parts 1, 3 and 4 are position and two buy-in amounts, and part 2
				// must still parse as a decimal.
				string[] split = msg.Split('$');

				if (!string.IsNullOrEmpty(split[3])) {
					string[] arrPlayers = split[3].Split('#');

					foreach (string strPlayer in arrPlayers) {
						string[] player = strPlayer.Split('/');

						int position = Convert.ToInt32(player[1]);
						Convert.ToDecimal(player[2]);
						decimal dCmpAmt = Convert.ToDecimal(player[3]);
						decimal cmpAmtC = Convert.ToDecimal(player[4]);

						manager.UpdateBuyin(position, dCmpAmt, cmpAmtC);
					}
				}

				decimal totalMoney = Convert.ToDecimal(split[1]);
				decimal totalReturn = Convert.ToDecimal(split[2]);
				// Bets move to the center before IniTurn, IniBet and SetButton prepare the next
				// round.
				manager.SetMtmToCenter();

				manager.IniTurn();
				// IniBet takes the sum. For example, 150 in total money and 30 returned give 180.
				manager.IniBet(totalMoney + totalReturn);
				manager.SetButton();
			} else if (msg.StartsWith("calcBet$")) {
				// calcBet$ field 1 is "pot#moneys#returns", with each amount list split on '/'.
				// arrBets needs three entries even when both lists are empty.
				string[] split = msg.Split('$');
				string[] arrBets = split[1].Split('#');

				manager.Pot = Convert.ToDecimal(arrBets[0]);

				string strMoneys = arrBets[1];
				string strReturnMoneys = arrBets[2];

				// An empty list skips its display call. Every entry in a non-empty list must parse
				// as a decimal.
				if (!string.IsNullOrEmpty(strMoneys)) {
					string[] arrMoneys = strMoneys.Split('/');
					List<decimal> listMoneys = new List<decimal>();
					foreach (string strMoney in arrMoneys) {
						if (strMoney != null)
							listMoneys.Add(Convert.ToDecimal(strMoney));
					}
					manager.DisplayTableMoney(listMoneys);
				}

				if (!string.IsNullOrEmpty(strReturnMoneys)) {
					string[] arrReturnMoneys = strReturnMoneys.Split('/');
					List<decimal> listReturnMoneys = new List<decimal>();
					foreach (string strMoney in arrReturnMoneys) {
						if (strMoney != null)
							listReturnMoneys.Add(Convert.ToDecimal(strMoney));
					}
					manager.DisplayRemovedUserBetMoney(listReturnMoneys);
				}
			} else if (msg.StartsWith("rankNCard$")) {
				// Any exception in rankNCard$ is caught and dropped. Records handled before a bad
				// one keep their changes, and later records are not read.
				try {
					// Records are joined by '#', and each is "userId/best@cards@top5", with '&'
					// between the "left/right" pairs of the last two parts.
					string[] split = msg.Split('$');

					if (split[1] != "") {
						string[] arrRanks = split[1].Split('#');

						foreach (string strRank in arrRanks) {
							string[] tmp = strRank.Split('@');
							string[] rankUserInfo = tmp[0].Split('/');

							int userID = Convert.ToInt32(rankUserInfo[0]);
							string best = rankUserInfo[1];

							Player player = manager.FindPlayer(userID);

							// User ids with no player at this table are skipped.
							if (player != null) {
								manager.SetLastRank(userID, best);

								// When the card part is empty, the hand is neither set nor shown,
								// but the top-5 cards are still applied.
								if (tmp[1] != "") {
									string[] arrBestCard = tmp[1].Split('&');

									foreach (string strCards in arrBestCard) {
										// Empty pieces from a leading, trailing or doubled '&' are
										// skipped.
										if (strCards != "") {
											string[] arrBestCards = strCards.Split('/');
											int left = Convert.ToInt32(arrBestCards[0]);
											int right = Convert.ToInt32(arrBestCards[1]);

											manager.SetHand(left, right, player);
										}
									}

									manager.ShowHand(player);
								}

								string[] arrRankTop5 = tmp[2].Split('&');

								foreach (string strRankTop5 in arrRankTop5) {
									if (strRankTop5 != "") {
										string[] arrRanktop5 = strRankTop5.Split('/');
										int left = Convert.ToInt32(arrRanktop5[0]);
										int right = Convert.ToInt32(arrRanktop5[1]);

										manager.SetTop5Card(player, left, right);
									}
								}
							}
						}
					}
				} catch (Exception) {
				}
			} else if (msg.StartsWith("chipSplit$")) {
				// chipSplit$ field 1 is "user@pos@amount". SetForwardCard runs before
				// SetTableMoney, and a parse failure is caught and ignored.
				string[] split = msg.Split('$');

				try {
					string[] tmp = split[1].Split('@');
					int user = Convert.ToInt32(tmp[0]);
					int pos = Convert.ToInt32(tmp[1]);
					decimal amt = Convert.ToDecimal(tmp[2]);

					manager.SetForwardCard(user, pos);
					manager.SetTableMoney(pos, user, amt);
				} catch (Exception) {
				}
			} else if (msg.StartsWith("winner$")) {
				// winner$ fields are a '/' list of winner seats, base flag, charge, room-running
				// flag and an optional wallet profit.
				string[] split = msg.Split('$');

				bool isBase = Convert.ToBoolean(split[2]);
				decimal charge = Convert.ToDecimal(split[3]);
				bool isRoomRunning = Convert.ToBoolean(split[4]);
				decimal walletProfit = 0;
				// Without a sixth field, wallet profit stays 0.
				if (split.Length > 5) {
					walletProfit = Convert.ToDecimal(split[5]);
				}

				string[] arrWinners = split[1].Split('/');

				foreach (string strWinner in arrWinners) {
					// Empty entries, such as one after a trailing '/', are skipped.
					if (strWinner != "") {
						int winner = Convert.ToInt32(strWinner);

						manager.SetWinner(winner);
					}
				}

				manager.SetBtnCharge(isBase, charge);

				// The muck panel is shown only when the room is no longer running.
				if (!isRoomRunning) {
					manager.SetShowMuckPnl(true);
				}

				// Every winner message ends with IniTimer and SetProfit.
				manager.IniTimer();
				manager.SetProfit(walletProfit);
			} else if (msg.StartsWith("reset$")) {
				// reset$ carries no fields. Both flags are true here, unlike the false/false reset
				// done for usrInfo$.
				manager.ResetTable(true, true);
			} else if (msg.StartsWith("playturn$")) {
				// playturn$ is answered by writing playturn$ back to RWConnection.
				RWConnection.Write("playturn$", false);
			} else if (msg.StartsWith("roomList$")) {
				try {
					// roomList$ records are joined by '@'. Each has eight '#' fields: number,
					// steak, user count, queue, auto flag, fee, manager id and title.
					string[] split = msg.Split('$');

					string[] arrRooms = split[1].Split('@');

					foreach (string strRoom in arrRooms) {
						if (!string.IsNullOrEmpty(strRoom)) {
							string[] arrRoomInfo = strRoom.Split('#');

							int no = Convert.ToInt32(arrRoomInfo[0]);
							string steak = arrRoomInfo[1];
							string userCnt = arrRoomInfo[2];
							int queue = Convert.ToInt32(arrRoomInfo[3]);
							bool isAuto = Convert.ToBoolean(arrRoomInfo[4]);
							decimal fee = Convert.ToDecimal(arrRoomInfo[5]);
							string managerId = arrRoomInfo[6];
							string title = arrRoomInfo[7];

							// An open table with the same room number also gets the new title and
							// manager id.
							Manager m = managerList.Find(delegate (Manager m1) {
								return m1.RoomNum == no;
							});
							if (m != null)
								m.SetRoomTitle(title, managerId);

							// Before IsLoaded, the update is queued on loadContentComplete.
							// Variables declared inside the loop body are fresh on each pass, so
							// each queued delegate keeps its own room's values.
							if (!IsLoaded) {
								loadContentComplete += delegate {
									rsWin.UpdateRoomInfo(no, steak, userCnt, queue, isAuto, fee, title, managerId);
								};
							} else {
								rsWin.UpdateRoomInfo(no, steak, userCnt, queue, isAuto, fee, title, managerId);
							}
						}
					}
				} catch (Exception) {
				}
			} else if (msg.StartsWith("allRoomList$")) {
				try {
					// allRoomList$ matches roomList$ except that IniRoomInfo is called first,
					// before any record is applied.
					rsWin.IniRoomInfo();
					
					string[] split = msg.Split('$');

					string[] arrRooms = split[1].Split('@');

					foreach (string strRoom in arrRooms) {
						if (!string.IsNullOrEmpty(strRoom)) {
							string[] arrRoomInfo = strRoom.Split('#');

							int no = Convert.ToInt32(arrRoomInfo[0]);
							string steak = arrRoomInfo[1];
							string userCnt = arrRoomInfo[2];
							int queue = Convert.ToInt32(arrRoomInfo[3]);
							bool isAuto = Convert.ToBoolean(arrRoomInfo[4]);
							decimal fee = Convert.ToDecimal(arrRoomInfo[5]);
							string managerId = arrRoomInfo[6];
							string title = arrRoomInfo[7];

							Manager m = managerList.Find(delegate (Manager m1) {
								return m1.RoomNum == no;
							});
							if (m != null)
								m.SetRoomTitle(title, managerId);

							// The same deferral applies as in roomList$, with one delegate queued
							// per room while loading.
							if (!IsLoaded) {
								loadContentComplete += delegate
								{
									rsWin.UpdateRoomInfo(no, steak, userCnt, queue, isAuto, fee, title, managerId);
								};
							} else {
								rsWin.UpdateRoomInfo(no, steak, userCnt, queue, isAuto, fee, title, managerId);
							}
						}
					}
				} catch (Exception) {
				}
			} else if (msg.StartsWith("profile$")) {
				// profile$ field 1 is "id/credit/bonus/voice/photo". All five are stored before
				// UpdateProfile and the lobby photo refresh.
				string[] split = msg.Split('$');
				string[] arrProfile = split[1].Split('/');

				string userID = arrProfile[0];
				decimal credit = Convert.ToDecimal(arrProfile[1]);
				decimal bonus = Convert.ToDecimal(arrProfile[2]);
				UserInfo.Voice = arrProfile[3];

				UserInfo.PhotoName = arrProfile[4];
				UserInfo.Id = userID;
				UserInfo.Credit = credit;
				UserInfo.Bonus = bonus;

				UpdateProfile();
				rsWin.UpdateProfilePhoto();
			} else if (msg.StartsWith("roomRemove$")) {
				string[] split = msg.Split('$');

				int roomNum = Convert.ToInt32(split[1]);

				// Room removal is deferred while content is loading, like room updates.
				if (!IsLoaded) {
					loadContentComplete += delegate {
						rsWin.RemoveRoom(roomNum);
					};
				} else {
					rsWin.RemoveRoom(roomNum);
				}
			} else if (msg.StartsWith("seatFull$")) {
				// seatFull$ and notEnoughCredit$ share this reset of participation, start panel,
				// buy-in window and seat check. They differ in the notice text and in the
				// auto-play handling.
				manager.IsParticipated = false;
				manager.IsPlaying = false;
				manager.SetStartPnl(true);
				manager.SetBuyinWin(false);
				manager.CheckFullPlayer();

				NoticeMsg(Translation.Trans("Seat is full"), 5000, "confirm");
				// In auto-play, the table is flagged to return to the lobby.
				if (MainActivity.IsAutoPlay) {
					manager.IsForcedToLobby = true;
				}
			} else if (msg.StartsWith("notEnoughCredit$")) {
				manager.IsParticipated = false;
				manager.IsPlaying = false;
				manager.SetStartPnl(true);
				manager.SetBuyinWin(false);
				manager.CheckFullPlayer();

				NoticeMsg(Translation.Trans("Not Enough Credit"), 5000, "fail");

				// Auto-play is switched off only when credit plus bonus is below 8. For example, 5
				// credit and 2 bonus give 7, so the flag turns false and "autoMachine$False" is
				// written.
				if (MainActivity.IsAutoPlay && UserInfo.Credit + UserInfo.Bonus < 8.0m) {
					MainActivity.IsAutoPlay = false;
					RWConnection.Write("autoMachine$" + MainActivity.IsAutoPlay, false);
				}
			} else if (msg.StartsWith("requestFold$")) {
				manager.SendFold();
			} else if (msg.StartsWith("okParticipate$")) {
				string[] split = msg.Split('$');

				// okParticipate$ fields are credit, bonus and start buy-in. The profile is
				// refreshed before the table is marked as participating.
				UserInfo.Credit = Convert.ToDecimal(split[1]);
				UserInfo.Bonus = Convert.ToDecimal(split[2]);
				UpdateProfile();
				manager.StartBuyin = Convert.ToDecimal(split[3]);

				manager.IsParticipated = true;
				manager.SetStartPnl(false);
				manager.SetBuyinWin(false);
			} else if (msg.StartsWith("failParticipate$")) {
				manager.SetBuyinWin(false);
				manager.CheckFullPlayer();

				if (MainActivity.IsAutoPlay) {
					manager.IsForcedToLobby = true;
				}
			} else if (msg.StartsWith("okSelectRoom$")) {
				// okSelectRoom$ fields are credit, bonus, optional profit, rental count, forced
				// flag and ban flag. Fields 5 and 6 must be present.
				string[] split = msg.Split('$');
				UserInfo.Credit = Convert.ToDecimal(split[1]);
				UserInfo.Bonus = Convert.ToDecimal(split[2]);
				decimal myProfit = 0;
				if (split.Length > 3) {
					myProfit = Convert.ToDecimal(split[3]);
				}
				UpdateProfile();
				bool isForced = Convert.ToBoolean(split[5]);
				bool isBan = Convert.ToBoolean(split[6]);

				if (isBan) {
					NoticeMsg("(" + Translation.Trans("Room") + " " + manager.RoomNum + ") "
						+ Translation.Trans("You are banned."), 3000, "fail"); 
				}
				if (isForced) {
					manager.ForcedCloseWin();
				}
				// The rental count in field 4 is read only when this table was rented. Rental is
				// offered again only to a manager whose count is above 0.
				if (manager.IsRental) {
					manager.IsRental = false;
					UserInfo.CntAbleRental = Convert.ToInt32(split[4]);
					rsWin.SetRemainingRoomRental(UserInfo.CntAbleRental);
					if (UserInfo.CntAbleRental > 0 && UserInfo.IsManager) {
						rsWin.IsAbleRental = true;
					}
				}

				// The local manager reference is still read below for the room number in the
				// profit line.
				RemoveManager(manager);

				rsWin.SetTabActive(0);
				rsWin.SetBtnRoomExiting(msgRoom, false);
				rsWin.SetBtnEnter(msgRoom, false);
				rsWin.IsLoading = false;

				// The profit line shows a sign, then the absolute value with up to three decimals.
				// For example, -3.5 shows as "- 3.5" and 2 as "+ 2".
				if (rsWin != null && rsWin.IsEnabled && myProfit != 0) {
					rsWin.SetAllChatLog("[" + Translation.Trans("Room") + " " + manager.RoomNum + "] " + Translation.Trans("Your profit")
						+ " : " + (myProfit > 0 ? "+ " : "- ") + Math.Abs(myProfit).ToString("0.###"));
				}
			} else if (msg.StartsWith("failSelectRoom$")) {
			} else if (msg.StartsWith("requestSitOut$")) {
				// requestSitOut$ sets the forced sit-out time to 1000 together with the forced
				// flag.
				manager.IsForcedSitOutTime = 1000;
				manager.IsForcedSitOut = true;
			} else if (msg.StartsWith("failSitOut$")) {
			} else if (msg.StartsWith("cntSeat$")) {
				// cntSeat$ fields are seat count and room number, both passed to CreateGameWindow.
				// The manager variable is then looked up by msgRoom.
				string[] split = msg.Split('$');
				int maxSeat = Convert.ToInt32(split[1]);
				int roomNum = Convert.ToInt32(split[2]);

				CreateGameWindow(roomNum, maxSeat);

				manager = managerList.Find(m => m.RoomNum == msgRoom);
			} else if (msg.StartsWith("okEnterRoom$")) {
				// okEnterRoom$ clears the pending auto room number before parsing anything.
				autoRoomNum = -1;
				string[] split = msg.Split('$');
				// Field 1 is a '/' pair of amounts. Fields 2 to 7 are charge, auto-room flag,
				// rental flag, rental count, title and manager id.
				string[] tmp = split[1].Split('/');

				decimal charge = Convert.ToDecimal(split[2]);
				bool isAutoRoom = Convert.ToBoolean(split[3]);
				manager.IsRental = Convert.ToBoolean(split[4]);
				UserInfo.CntAbleRental = Convert.ToInt32(split[5]);
				rsWin.SetRemainingRoomRental(UserInfo.CntAbleRental);
				string roomTitle = split[6];
				string managerId = split[7];

				manager.SetRoomTitle(roomTitle, managerId);

				// Rental is turned off in the lobby when this room was rented and no count
				// remains.
				if (manager.IsRental && UserInfo.CntAbleRental <= 0) {
					rsWin.IsAbleRental = false;
				}

				decimal bbAmt = Convert.ToDecimal(tmp[0]);
				decimal saAmt = Convert.ToDecimal(tmp[1]);

				rsWin.SetBtnEnter(msgRoom, true);
				rsWin.IsLoading = false;

				manager.SetLogTabWin(true);
				manager.SbAmt = bbAmt;
				manager.BbAmt = saAmt;
				manager.SetAutoChargeRatio(charge);
				manager.UpdateSteak();
				// IsAutoRoom and IsAuto both take the same flag.
				manager.IsAutoRoom = isAutoRoom;
				manager.IsAuto = isAutoRoom;
			} else if (msg.StartsWith("failRoom$")) {
				// failRoom$ also resets the pending auto room. It refreshes the room list in field
				// 1, using the same eight-field records as roomList$.
				autoRoomNum = -1;

				string[] split = msg.Split('$');
				string[] arrRooms = split[1].Split('@');

				// With an empty list the loop is skipped, and IsLoading is then not cleared by
				// this branch.
				if (arrRooms.Length > 0 && arrRooms[0] != "") {
					foreach (string strRoom in arrRooms) {
						string[] arrRoomInfo = strRoom.Split('#');

						int no = Convert.ToInt32(arrRoomInfo[0]);
						string steak = arrRoomInfo[1];
						string userCnt = arrRoomInfo[2];
						int queue = Convert.ToInt32(arrRoomInfo[3]);
						bool isAuto = Convert.ToBoolean(arrRoomInfo[4]);
						decimal fee = Convert.ToDecimal(arrRoomInfo[5]);
						string managerId = arrRoomInfo[6];
						string title = arrRoomInfo[7];

						Manager m = managerList.Find(delegate (Manager m1) {
							return m1.RoomNum == no;
						});

						if (m != null)
							m.SetRoomTitle(title, managerId);

						if (!IsLoaded) {
							loadContentComplete += delegate {
								rsWin.UpdateRoomInfo(no, steak, userCnt, queue, isAuto, fee, title, managerId);
							};
							rsWin.IsLoading = false;
						} else {
							rsWin.UpdateRoomInfo(no, steak, userCnt, queue, isAuto, fee, title, managerId);
							rsWin.IsLoading = false;
						}
					}
				}

				// The failure notice is shown in every case, after any list refresh.
				NoticeMsg(Translation.Trans("Room is already exist."), 5000, "fail");
			} else if (msg.StartsWith("failRoomRental$")) {
				string[] split = msg.Split('$');
				// failRoomRental$ replaces the remaining rental count with field 1.
				int cntAble = Convert.ToInt32(split[1]);
				UserInfo.CntAbleRental = cntAble;

				rsWin.SetRemainingRoomRental(UserInfo.CntAbleRental);

				NoticeMsg(Translation.Trans("Full rent"), 5000, "fail");
				rsWin.IsLoading = false;
			} else if (msg.StartsWith("failRoomFeeRatio$")) {
				string[] split = msg.Split('$');
				decimal roomFeeRatio = Convert.ToDecimal(split[1]);
				// The limit is shown as a percentage; a ratio of 0.125 becomes "12.5".
				NoticeMsg(Translation.Trans("Please set the fee under {0} %.", (roomFeeRatio * 100).ToString("0.###")), 8000, "fail");
				rsWin.IsLoading = false;
			} else if (msg.StartsWith("failEnterRoom$")) {
				autoRoomNum = -1;
				NoticeMsg(Translation.Trans("Fail to enter the room"), 5000, "fail");
				rsWin.IsLoading = false;
			} else if (msg.StartsWith("refresh$")) {
				string[] split = msg.Split('$');
				string[] arrProfile = split[1].Split('/');

				// refresh$ adds to credit and bonus instead of replacing them; 100 credit plus 25
				// gives 125.
				UserInfo.Credit += Convert.ToDecimal(arrProfile[0]);
				UserInfo.Bonus += Convert.ToDecimal(arrProfile[1]);
				UpdateProfile();
			} else if (msg.StartsWith("roomChat$")) {
				// Replace removes every "roomChat$" in the string, not only the leading tag.
				string strMessage = msg.Replace("roomChat$", "");

				if (manager != null) {
					// The body is split on "_i$_" with empty parts dropped. The first piece is the
					// sender id, the second is the comment, and any further pieces are ignored. So
					// "roomChat$abc_i$_hi" logs "abc : hi".
					string[] arrTmp = strMessage.Split(new string[] { "_i$_" }, StringSplitOptions.RemoveEmptyEntries);
					string id = string.Empty;
					string comment = string.Empty;
					for (int i = 0; i < arrTmp.Length; i++) {
						if (i == 0) {
							id = arrTmp[i];
						} else if (i == 1) {
							comment = arrTmp[i];
						}
					}
					manager.SetChatLog(id + " : " + comment);
					manager.UpdatePlayerChat(comment, id);
				}
			} else if (msg.StartsWith("managerChat$")) {
				string strMessage = msg.Replace("managerChat$", "");

				// managerChat$ parses the same way and differs only in calling UpdateManagerChat.
				if (manager != null) {
					string[] arrTmp = strMessage.Split(new string[] { "_i$_" }, StringSplitOptions.RemoveEmptyEntries);
					string id = string.Empty;
					string comment = string.Empty;
					for (int i = 0; i < arrTmp.Length; i++) {
						if (i == 0) {
							id = arrTmp[i];
						} else if (i == 1) {
							comment = arrTmp[i];
						}
					}
					manager.SetChatLog(id + " : " + comment);
					manager.UpdateManagerChat(comment, id);
				}
			} else if (msg.StartsWith("lobbyAllChat$")) {
				string strMessage = msg.Replace("lobbyAllChat$", "");

				// Lobby chat is added only while the lobby window exists and is enabled.
				if (rsWin != null && rsWin.IsEnabled) {
					rsWin.SetAllChatLog(strMessage);
				}
			} else if (msg.StartsWith("roomPlayers$")) {
				// roomPlayers$ clears the room player list first. Field 1 is a '#' list of
				// "id/photo/profit", and field 2 is the tab title.
				rsWin.IniRoomPlayerInfo();

				string[] split = msg.Split('$');
				string[] arrPlayers = split[1].Split('#');
				string roomTitle = split[2];

				// The empty test guards the loop, because splitting an empty field still yields
				// one empty record.
				if (!string.IsNullOrEmpty(split[1])) {
					foreach (string strPlayer in arrPlayers) {
						string[] arrPlayer = strPlayer.Split('/');
						string id = arrPlayer[0];
						int photoNum = Convert.ToInt32(arrPlayer[1]);
						decimal profit = Convert.ToDecimal(arrPlayer[2]);

						rsWin.AddRoomPlayer(photoNum, id, profit);
					}
				}

				rsWin.SetRoomTabText(roomTitle);
			} else if (msg.StartsWith("roomAddPlayer$")) {
				string[] split = msg.Split('$');

				// roomAddPlayer$ and roomUpdatePlayer$ read '/' parts from field 1, while
				// roomRemovePlayer$ uses field 1 as the id itself.
				if (!string.IsNullOrEmpty(split[1])) {
					string[] playerInfo = split[1].Split('/');
					string id = playerInfo[0];
					int photoNum = Convert.ToInt32(playerInfo[1]);
					decimal profit = Convert.ToDecimal(playerInfo[2]);
					
					rsWin.AddRoomPlayer(photoNum, id, profit);
				}
			} else if (msg.StartsWith("roomRemovePlayer$")) {
				string[] split = msg.Split('$');

				if (!string.IsNullOrEmpty(split[1])) {
					string id = split[1];
					
					rsWin.RemoveRoomPlayer(id);
				}
			} else if (msg.StartsWith("roomUpdatePlayer$")) {
				string[] split = msg.Split('$');

				if (!string.IsNullOrEmpty(split[1])) {
					string[] playerInfo = split[1].Split('/');
					string id = playerInfo[0];
					decimal profit = Convert.ToDecimal(playerInfo[1]);

					rsWin.UpdateRoomPlayersInfo(id, profit);
				}
			} else if (msg.StartsWith("allPlayers$")) {
				// allPlayers$ rebuilds the lobby player list. The second part of each '/' record
				// is a '@' list passed to AddAllPlayer.
				rsWin.IniAllPlayerInfo();

				string[] split = msg.Split('$');
				string[] arrPlayers = split[1].Split(new string[] { "#" }, StringSplitOptions.RemoveEmptyEntries);

				if (!string.IsNullOrEmpty(split[1])) {
					foreach (string strPlayer in arrPlayers) {
						string[] arrPlayer = strPlayer.Split('/');
						string id = arrPlayer[0];

						rsWin.AddAllPlayer(id, arrPlayer[1].Split(new char[] { '@' }, StringSplitOptions.RemoveEmptyEntries));
					}

					// IsLoading is cleared only when the list is not empty.
					rsWin.IsLoading = false;
				}
			} else if (msg.StartsWith("lobbyAddPlayer$")) {
				string[] split = msg.Split('$');

				if (!string.IsNullOrEmpty(split[1])) {
					string[] strPlayerInfo = split[1].Split('/');
					string id = strPlayerInfo[0];

					// Lobby adds and removals are queued until loading completes, as room updates
					// are.
					if (!IsLoaded) {
						loadContentComplete += delegate {
							rsWin.AddAllPlayer(id, strPlayerInfo[1].Split(new char[] { '@' }, StringSplitOptions.RemoveEmptyEntries));
						};
					} else {
						rsWin.AddAllPlayer(id, strPlayerInfo[1].Split(new char[] { '@' }, StringSplitOptions.RemoveEmptyEntries));
					}
				}
			} else if (msg.StartsWith("lobbyRemovePlayer$")) {
				string[] split = msg.Split('$');
				
				if (!string.IsNullOrEmpty(split[1])) {
					string id = split[1];

					if (!IsLoaded) {
						loadContentComplete += delegate {
							rsWin.RemoveAllPlayer(id);
						};
					} else {
						rsWin.RemoveAllPlayer(id);
					}
				}
			} else if (msg.StartsWith("lobbyUpdatePlayer$")) {
				string[] split = msg.Split('$');

				if (!string.IsNullOrEmpty(split[1])) {
					string[] strPlayerInfo = split[1].Split('/');
					string id = strPlayerInfo[0];
					string profit = strPlayerInfo[1];
					// The flag comes from field 2 of the message, not from the player record.
					bool isBentable = Convert.ToBoolean(split[2]);

					rsWin.UpdateAllPlayersInfo(id, profit, isBentable);
				}
			} else if (msg.StartsWith("failCoupon$")) {
				// failCoupon$, failCntOver$ and okFailCnt$ all put the count from field 1 into the
				// coupon window. failCntOver$ also disables the window, and okFailCnt$ enables it.
				string[] split = msg.Split('$');
				string cnt = split[1];

				cpnWin.SetLeftCnt(Translation.Trans("left ") + cnt + Translation.Trans(" times"));
				cpnWin.SetResult(Translation.Trans("Wrong coupon code.\r\nPlease check code."));
				cpnWin.IsLoading = false;
			} else if (msg.StartsWith("failCntOver$")) {
				string[] split = msg.Split('$');
				string cnt = split[1];
				string strResult = Translation.Trans("You tried over ") + cnt + Translation.Trans(" times with\r\nwrong codes.\r\nPlease call us or send e-mail.");

				cpnWin.SetLeftCnt("");
				cpnWin.SetResult(strResult);
				cpnWin.SetEnabled(false);
				cpnWin.IsLoading = false;
			} else if (msg.StartsWith("okFailCnt$")) {
				string[] split = msg.Split('$');
				string cnt = split[1];

				cpnWin.SetLeftCnt(Translation.Trans("left ") + cnt + Translation.Trans(" times"));
				cpnWin.SetEnabled(true);
				cpnWin.IsLoading = false;
			} else if (msg.StartsWith("okCoupon$")) {
				string[] split = msg.Split('$');
				string[] strInfo = split[1].Split('/');
				// okCoupon$ field 1 is "credit/bonus", and both are added to the account. Field 2
				// is the count left.
				decimal coupon = Convert.ToDecimal(strInfo[0]);
				UserInfo.Credit += coupon;
				UserInfo.Bonus += Convert.ToDecimal(strInfo[1]);
				UpdateProfile();

				string cnt = split[2];
				cpnWin.SetLeftCnt(Translation.Trans("left ") + cnt + Translation.Trans(" times"));
				cpnWin.SetResult(Translation.Trans("OK. Charge" ) + coupon + " Credit");
				cpnWin.ClearTxtCouopn();
				cpnWin.IsLoading = false;
			} else if (msg.StartsWith("manageResult$")) {
				string[] split = msg.Split('$');

				UserInfo.Credit = Convert.ToDecimal(split[1]);
				manager.ManagerRoomProfit = Convert.ToDecimal(split[2]);
				UserInfo.SatisfiedManager = Convert.ToBoolean(split[3]);
				UserInfo.SatisfiedPercent = Convert.ToDecimal(split[4]);
				// The manageResult$ end time arrives as five '+' fields: year, month, day, hour
				// and minute. Seconds are set to 0.
				string[] arrExitDate = split[5].Split(new char[] { '+' });
				DateTime utcEnd = new DateTime(Convert.ToInt32(arrExitDate[0]), Convert.ToInt32(arrExitDate[1]), Convert.ToInt32(arrExitDate[2]),
					Convert.ToInt32(arrExitDate[3]), Convert.ToInt32(arrExitDate[4]), 0);
				DateTime tmp = Convert.ToDateTime(utcEnd);
				// UtcDiff is subtracted first, then the local offset from UTC is added. With a
				// local offset of +2 hours, the stored time is 2 hours later than after the
				// subtraction.
				tmp = tmp.Subtract(UtcDiff);
				UserInfo.ManagerEndDate = tmp.Add(DateTime.Now.Subtract(DateTime.UtcNow));

				UpdateProfile();
			} else if (msg.StartsWith("buyinCharge$")) {
				string[] split = msg.Split('$');

				// buyinCharge$ fields are a seat number (held in roomNum), credit, bonus, start
				// buy-in and buy-in.
				int roomNum = Convert.ToInt32(split[1]);
				decimal myCredit = Convert.ToDecimal(split[2]);
				decimal myBonus = Convert.ToDecimal(split[3]);
				decimal myStartBuyin = Convert.ToDecimal(split[4]);
				decimal myBuyin = Convert.ToDecimal(split[5]);

				manager.ChargeBuyin(roomNum, myStartBuyin, myBuyin);

				// The account changes only when that number equals the local user's seat.
				if (manager.GetUserSeat(UserInfo.Id) == roomNum) {
					UserInfo.Credit = myCredit;
					UserInfo.Bonus = myBonus;
					UpdateProfile();
				}
			} else if (msg.StartsWith("autoBuyinCharge$")) {
				// Empty entries are removed, so a bare "autoBuyinCharge$" yields one part and is
				// skipped.
				string[] split = msg.Split(new char[]{ '$' }, StringSplitOptions.RemoveEmptyEntries);

				if (split.Length > 1) {
					string[] splitUser = split[1].Split(new char[] { '@' }, StringSplitOptions.RemoveEmptyEntries);
					foreach (string user in splitUser) {
						// Each '@' record is "seat/credit/bonus/startBuyin/buyin" and is handled
						// like buyinCharge$.
						string[] info = user.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
						int roomNum = Convert.ToInt32(info[0]);
						decimal myStartBuyin = Convert.ToDecimal(info[3]);
						decimal myBuyin = Convert.ToDecimal(info[4]);

						manager.ChargeBuyin(roomNum, myStartBuyin, myBuyin);

						if (manager.GetUserSeat(UserInfo.Id) == roomNum) {
							UserInfo.Credit = Convert.ToDecimal(info[1]);
							UserInfo.Bonus = Convert.ToDecimal(info[2]);
							UpdateProfile();
						}
					}
				}
			} else if (msg.StartsWith("okGetMainCredit$")) {
				string[] split = msg.Split('$');

				decimal maxCredit = Convert.ToDecimal(split[1]);
				decimal maxBonus = Convert.ToDecimal(split[2]);

				// okGetMainCredit$ enables the wallet window, with ranges from 0 up to the maximum
				// credit and bonus.
				walWin.IsEnabled = true;
				walWin.SetCreditMinMax(0, maxCredit);
				walWin.SetBonusMinMax(0, maxBonus);
				walWin.IsLoading = false;
			} else if (msg.StartsWith("okSetMainCredit$")) {
				string[] split = msg.Split('$');

				UserInfo.Credit = Convert.ToDecimal(split[1]);
				UserInfo.Bonus = Convert.ToDecimal(split[2]);
				UpdateProfile();

				walWin.IsLoading = false;
			} else if (msg.StartsWith("returnChip$")) {
				string[] split = msg.Split('$');

				// returnChip$ fields are seat, user bet, an amount and the new pot. The pot is set
				// after SetReturnChip.
				int seat = Convert.ToInt32(split[1]);
				decimal userBet = Convert.ToDecimal(split[2]);
				decimal dCmpAmt = Convert.ToDecimal(split[3]);
				decimal dPot = Convert.ToDecimal(split[4]);

				manager.SetReturnChip(seat, userBet, dCmpAmt);
				manager.Pot = dPot;
			} else if (msg.StartsWith("voice$")) {
				string[] split = msg.Split('$');
				int position = Convert.ToInt32(split[1]);
				string strVoice = split[2];

				// Position -1 stores the voice as the local user's setting rather than a seat's.
				if (position != -1) {
					manager.SetPlayerVoice(position, strVoice);
				} else {
					UserInfo.Voice = strVoice;
				}
			} else if (msg.StartsWith("getFrontChip$")) {
				string[] split = msg.Split('$');

				// getFrontChip$ stores the sit-out flag before SetPlayerGetFrontChip runs.
				manager.IsSitOut = Convert.ToBoolean(split[1]);

				manager.SetPlayerGetFrontChip();
			} else if (msg.StartsWith("requestEnterRoom$")) {
				string[] split = msg.Split('$');
				int roomNum = Convert.ToInt32(split[1]);

				// requestEnterRoom$ and requestCreateRoom$ both store the room number in
				// autoRoomNum. okEnterRoom$, failRoom$ and failEnterRoom$ set it back to -1.
				autoRoomNum = roomNum;
			} else if (msg.StartsWith("requestCreateRoom$")) {
				string[] split = msg.Split('$');
				int roomNum = Convert.ToInt32(split[1]);

				autoRoomNum = roomNum;
			} else if (msg.StartsWith("requestOutRoom$")) {
				// Every open table is flagged to return to the lobby.
				managerList.ForEach((m) => {
					m.IsForcedToLobby = true;
				});
			} else if (msg.StartsWith("booking$")) {
				string[] split = msg.Split('$');
				int pos = Convert.ToInt32(split[1]);

				manager.BookSeat(pos);
			} else if (msg.StartsWith("cancelBook$")) {
				string[] split = msg.Split('$');
				int pos = Convert.ToInt32(split[1]);

				manager.CancelBookingSeat(pos);
				manager.CheckFullPlayer();
			} else if (msg.StartsWith("requestParticipate$")) {
				string[] split = msg.Split('$');
				int pos = Convert.ToInt32(split[1]);

				// requestParticipate$ stores the seat from field 1 in IsOpenSeatBuyinWin.
				manager.IsOpenSeatBuyinWin = pos;
			} else if (msg.StartsWith("okBookSeat$")) {
			} else if (msg.StartsWith("failBookSeat$")) {
				manager.SetBuyinWin(false);
				NoticeMsg(Translation.Trans("Fail to book"), 2000, "fail");
			} else if (msg.StartsWith("okCancelBook$")) {
				manager.SetBuyinWin(false);
			} else if (msg.StartsWith("okAddBookList$")) {
				manager.SetStartPnl(false);
				NoticeMsg(Translation.Trans("Success to book"), 2000, "confirm");
			} else if (msg.StartsWith("requestCancelBook$")) {
				manager.IsForcedCancelBuyinWin = true;
			} else if (msg.StartsWith("failBookAdd$")) {
				manager.CheckFullPlayer();
			} else if (msg.StartsWith("okAllowDeniedPhoto$")) {
				// The allowed photo is applied to every table. An error here is shown in a message
				// box together with the tag.
				try {
					string[] split = msg.Split('$');
					string pId = split[1];
					string pPhoto = split[2];

					managerList.ForEach((m) => {
						m.SetCancelDenyUser(pId, pPhoto, true);
					});
				} catch (Exception ex) {
					Manager.MsgBox("error = okAllowDeniedPhoto$ -- " + ex);
				}
			} else if (msg.StartsWith("failAllowDeniedPhoto$")) {
				string[] split = msg.Split('$');
				string pId = split[1];
				string pPhoto = split[2];

				managerList.ForEach((m) => {
					m.SetCancelDenyUser(pId, pPhoto, false);
				});
			} else if (msg.StartsWith("okReportPhoto$")) {
				string[] split = msg.Split('$');
				string pId = split[1];

				// okReportPhoto$ and okDenyUserPhoto$ add the id to the photo deny list and tell
				// each table with true and 0. The fail branches pass false and the result code
				// from field 2.
				duePhotoWin.AddDeniedList(pId);

				managerList.ForEach((m) => {
					m.SetReportPhoto(pId, true, 0);
				});
			} else if (msg.StartsWith("failReportPhoto$")) {
				string[] split = msg.Split('$');
				string pId = split[1];
				int result = Convert.ToInt32(split[2]);

				managerList.ForEach((m) => {
					m.SetReportPhoto(pId, false, result);
				});
			} else if (msg.StartsWith("okDenyUserPhoto$")) {
				string[] split = msg.Split('$');
				string pId = split[1];

				duePhotoWin.AddDeniedList(pId);

				managerList.ForEach((m) => {
					m.SetDenyUserPhoto(pId, true, 0);
				});
			} else if (msg.StartsWith("failDenyUserPhoto$")) {
				string[] split = msg.Split('$');
				string pId = split[1];
				int result = Convert.ToInt32(split[2]);

				managerList.ForEach((m) => {
					m.SetDenyUserPhoto(pId, false, result);
				});
			} else if (msg.StartsWith("okClearPhotoDenyListRoom$")) {
				string[] split = msg.Split('$');

				if (!string.IsNullOrEmpty(split[1])) {
					// okClearPhotoDenyListRoom$ field 1 is a '#' list of "id/photo" pairs.
					// Dictionary.Add throws on a repeated id.
					string[] arrDeniedUser = split[1].Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
					Dictionary<string, string> dicDenied = new Dictionary<string, string>();
					foreach (string strInfo in arrDeniedUser) {
						if (!string.IsNullOrEmpty(strInfo)) {
							string[] arrInfo = strInfo.Split(new char[] { '/' });

							dicDenied.Add(arrInfo[0], arrInfo[1]);
						}
					}

					managerList.ForEach((m) => {
						m.SetCancelDenyUser(dicDenied);
					});
				}

				// The notice and the IsLoading reset run whether or not field 1 had entries.
				opWin.NoticeResult(Translation.Trans("OK, Allowed"), 3000, "confirm");
				opWin.IsLoading = false;
			} else if (msg.StartsWith("okClearPhotoDenyListLobby$")) {
				opWin.NoticeResult(Translation.Trans("OK, Allowed"), 3000, "confirm");
				opWin.IsLoading = false;
			} else if (msg.StartsWith("failClearPhotoDenyList$")) {
				opWin.NoticeResult(Translation.Trans("Failed to allow photo"), 3000, "fail");
				opWin.IsLoading = false;
			} else if (msg.StartsWith("okReportMsg$")) {
				string[] split = msg.Split('$');
				string pId = split[1];

				dueMsgWin.AddDeniedList(pId);

				mevWin.NoticeResult(Translation.Trans("OK, Reported"), 3000, "confirm");

				// Setting IsActive to false and then true passes the window through both changes,
				// even if it was already active.
				dueMsgWin.IsActive = false;
				dueMsgWin.IsActive = true;
			} else if (msg.StartsWith("failReportMsg$")) {
				string[] split = msg.Split('$');
				string pId = split[1];
				int result = Convert.ToInt32(split[2]);

				string str = string.Empty;
				str = Translation.Trans("OK, Reported") + " (" + pId + ") " + Translation.Trans("Photo");
				// Results 1 and 2 append an explanation; any other result leaves only the first
				// line.
				if (result == 1) {
					str += "\r\n";
					str += Translation.Trans("But, not be saved to List") + "\r\n";
					str += Translation.Trans("(It has been already saved in List)");
				} else if (result == 2) {
					str += "\r\n";
					str += Translation.Trans("But, not be saved to List") + "\r\n";
					str += Translation.Trans("(The Max Count of List is 30)");
				}

				if (!string.IsNullOrEmpty(str)) {
					mevWin.NoticeResult(str, 3000, "fail");
				}
			} else if (msg.StartsWith("okDenyMsgUser$")) {
				string[] split = msg.Split('$');
				string pId = split[1];

				dueMsgWin.AddDeniedList(pId);

				mevWin.NoticeResult(Translation.Trans("OK, Denied"), 3000, "confirm");

				dueMsgWin.IsActive = false;
				dueMsgWin.IsActive = true;
			} else if (msg.StartsWith("failDenyMsgUser$")) {
				string[] split = msg.Split('$');
				string pId = split[1];
				int result = Convert.ToInt32(split[2]);

				string str = string.Empty;
				str = Translation.Trans("It is not saved to List") + " (" + pId + ") " + Translation.Trans("Photo");
				// As with reports, results 1 and 2 add a reason, and other codes show the base
				// text alone.
				if (result == 1) {
					str += Translation.Trans("(It has been already saved in List)");
				}
				else if (result == 2) {
					str += Translation.Trans("(The Max Count of List is 30)");
				}

				if (!string.IsNullOrEmpty(str)) {
					mevWin.NoticeResult(str, 3000, "fail");
				}
			} else if (msg.StartsWith("newMsg#_")) {
				// newMsg#_ splits on "#_". Field 1 is a count, and field 2 holds message details
				// split on "#@"; these feed both the new message box and the notice.
				string[] split = msg.Split(new string[] { "#_" }, StringSplitOptions.None);
				int num = Convert.ToInt32(split[1]);
				string content = split[2];

				string[] infoMsg = content.Split(new string[] { "#@" }, StringSplitOptions.None);

				AddNewMsgBox(infoMsg);

				tb.NoticeNewMsg(num, infoMsg);
			} else if (msg.StartsWith("newMsgCnt$")) {
				string[] split = msg.Split('$');
				int cnt = Convert.ToInt32(split[1]);

				// newMsgCnt$ passes only a count, with null details.
				tb.NoticeNewMsg(cnt, null);
			} else if (msg.StartsWith("failSendBonus$")) {
				sbWin.IsLoading = false;
				sbWin.NoticeResult(Translation.Trans("Fail"), 2000, "fail");
			} else if (msg.StartsWith("okSendBonus$")) {
				string[] split = msg.Split('$');
				UserInfo.Credit = Convert.ToDecimal(split[1]);

				sbWin.IsLoading = false;
				sbWin.NoticeResult(Translation.Trans("Success"), 2000, "confirm");
				UpdateProfile();
			} else if (msg.StartsWith("offerBonus#_")) {
				string[] split = msg.Split(new string[] { "#_" }, StringSplitOptions.None);
				// offerBonus#_ replaces the bonus with field 1 and passes field 2 as the
				// difference, along with the sender and message.
				UserInfo.Bonus = Convert.ToDecimal(split[1]);
				decimal diff = Convert.ToDecimal(split[2]);

				string sender = split[3];

				string message = split[4];

				CreateGetBonusWin(sender, message, diff);

				UpdateProfile();
			} else if (msg.StartsWith("okSendMsg#_")) {
				string[] split = msg.Split(new string[] { "#_" }, StringSplitOptions.None);
				// okSendMsg#_ adds the sent message locally, then clears loading and disables the
				// send window.
				string infoSendmsg = split[1];

				string[] infoMsg = infoSendmsg.Split(new string[] { "#@" }, StringSplitOptions.None);

				AddNewMsgBox(infoMsg);

				msWin.IsLoading = false;
				msWin.IsEnabled = false;
			} else if (msg.StartsWith("failRejectedMsg$")) {
				string[] split = msg.Split('$');
				string id = split[1];

				msWin.NoticeResult(id + " " + Translation.Trans("rejected message"), 3000, "fail");
				msWin.IsLoading = false;
			} else if (msg.StartsWith("failSendMsg#_")) {
				msWin.NoticeResult(Translation.Trans("Send a message failed"), 3000, "fail");
				msWin.IsLoading = false;
			} else if (msg.StartsWith("okMsgBoxList#$")) {
				// The whole split array goes to SetMsgEntryWin, so index 0 holds "okMsgBoxList"
				// and the entries start at index 1.
				string[] split = msg.Split(new string[] { "#$" }, StringSplitOptions.None);

				SetMsgEntryWin(split);

				mevWin.IsLoading = false;
			} else if (msg.StartsWith("okMsgBoxListAlready#$")) {
				mevWin.IsLoading = false;
			} else if (msg.StartsWith("okMoreLoadMsgBox#$")) {
				string[] split = msg.Split(new string[] { "#$" }, StringSplitOptions.None);

				SetMsgEntryWin(split);

				mevWin.IsLoading = false;
			} else if (msg.StartsWith("okMoreLoadMsgBoxEnd#$")) {
				// The end message disables further loading before the notice is shown.
				mevWin.SetDisEnabledMoreRead();
				mevWin.NoticeResult(Translation.Trans("Loaded all messages"), 3000, "confirm");
				mevWin.IsLoading = false;
			} else if (msg.StartsWith("okDeleteMsg$")) {
				string[] split = msg.Split('$');
				string msgNum = split[1];

				mevWin.RemoveMsgBox(msgNum);
				mevWin.IsLoading = false;
			} else if (msg.StartsWith("failDeleteMsg$")) {
				mevWin.NoticeResult(Translation.Trans("Fail to delete message"), 3000, "fail");
				mevWin.IsLoading = false;
			} else if (msg.StartsWith("okDeniedMsgUserList$")) {
				string[] split = msg.Split('$');

				// Deny-list ids are separated by '/', with empty entries removed.
				string[] arrId = split[1].Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
				foreach (string strId in arrId) {
					dueMsgWin.AddDeniedList(strId);
				}

				dueMsgWin.IsActive = false;
				dueMsgWin.IsActive = true;

				dueMsgWin.IsLoading = false;
			} else if (msg.StartsWith("okDeniedMsgUserListAlready$")) {
				dueMsgWin.IsLoading = false;
			} else if (msg.StartsWith("okAllowDeniedMsgList$")) {
				string[] split = msg.Split('$');

				string[] arrId = split[1].Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
				foreach (string strId in arrId) {
					dueMsgWin.RemoveDeniedList(strId);
				}

				dueMsgWin.IsLoading = false;
			} else if (msg.StartsWith("failAllowDeniedMsgList$")) {
				dueMsgWin.IsLoading = false;
				dueMsgWin.NoticeResult(Translation.Trans("Failed to allow Id"), 3000, "fail");
			} else if (msg.StartsWith("okDeniedPhotoUserList$")) {
				string[] split = msg.Split('$');

				string[] arrId = split[1].Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
				foreach (string strId in arrId) {
					duePhotoWin.AddDeniedList(strId);
				}

				duePhotoWin.IsActive = false;
				duePhotoWin.IsActive = true;

				duePhotoWin.IsLoading = false;
			} else if (msg.StartsWith("okDeniedPhotoUserListAlready$")) {
				duePhotoWin.IsLoading = false;
			} else if (msg.StartsWith("okAllowDeniedPhotoListRoom$")) {
				string[] split = msg.Split('$');

				string[] arrId = split[1].Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
				foreach (string strId in arrId) {
					duePhotoWin.RemoveDeniedList(strId);
				}

				duePhotoWin.IsLoading = false;

				// okAllowDeniedPhotoListRoom$ field 2 holds optional "id/photo" pairs. They are
				// applied to every table, as in okClearPhotoDenyListRoom$.
				if (!string.IsNullOrEmpty(split[2])) {
					string[] arrDeniedUser = split[2].Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
					Dictionary<string, string> dicDenied = new Dictionary<string, string>();
					foreach (string strInfo in arrDeniedUser) {
						if (!string.IsNullOrEmpty(strInfo)) {
							string[] arrInfo = strInfo.Split(new char[] { '/' });

							dicDenied.Add(arrInfo[0], arrInfo[1]);
						}
					}

					managerList.ForEach((m) => {
						m.SetCancelDenyUser(dicDenied);
					});
				}

				duePhotoWin.NoticeResult(Translation.Trans("OK, Allowed"), 3000, "confirm");
			} else if (msg.StartsWith("okAllowDeniedPhotoListLobby$")) {
				string[] split = msg.Split('$');

				string[] arrId = split[1].Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
				foreach (string strId in arrId) {
					duePhotoWin.RemoveDeniedList(strId);
				}

				duePhotoWin.IsLoading = false;
			} else if (msg.StartsWith("failAllowDeniedPhotoList$")) {
				duePhotoWin.IsLoading = false;
				duePhotoWin.NoticeResult(Translation.Trans("Failed to allow photo"), 3000, "fail");
			} else if (msg.StartsWith("okPause$")) {
				string[] split = msg.Split('$');
				// okPause$ and reconPause$ both pass field 1 to SetPauseStartTime.
				int pTime = Convert.ToInt32(split[1]);

				manager.SetPauseStartTime(pTime);
			} else if (msg.StartsWith("failPause$")) {

			} else if (msg.StartsWith("okCancelPause$")) {
				manager.IsPause = false;
			} else if (msg.StartsWith("pauseUser$")) {
				string[] split = msg.Split('$');
				int pos = Convert.ToInt32(split[1]);

				// pauseUser$ and cancelPauseUser$ set or clear the pause mark of the seat in field
				// 1.
				manager.SetPausePlayer(pos, true);
			} else if (msg.StartsWith("cancelPauseUser$")) {
				string[] split = msg.Split('$');
				int pos = Convert.ToInt32(split[1]);

				manager.SetPausePlayer(pos, false);
			} else if (msg.StartsWith("reconPause$")) {
				string[] split = msg.Split('$');
				int pauseTime = Convert.ToInt32(split[1]);
				manager.SetPauseStartTime(pauseTime);
			} else if (msg.StartsWith("okGetDailyBonus$")) {
				string[] split = msg.Split('$');

				decimal bonus = Convert.ToDecimal(split[1]);
				// The daily bonus is added to the current bonus, and the notice shows the amount.
				UserInfo.Bonus += bonus;
				UpdateProfile();

				NoticeMsg(Translation.Trans("Daily") + " " + Translation.Trans("Bonus") + " +" + bonus, 3000, "confirm");
			} else if (msg.StartsWith("failGetDailyBonus$")) {
				string[] split = msg.Split('$');
				// Field 1 fills {0}, the bonus amount, and field 2 fills {1}, the limit, even
				// though {1} appears first in the text.
				NoticeMsg(Translation.Trans("If you have less than {1} bonus, you can receive bonus (+ {0}) once each day.", split[1],
					split[2]), 3000, "fail");
			} else if (msg.StartsWith("okSetRoomTitle$")) {
				string[] split = msg.Split('$');

				manager.NoticeResult(Translation.Trans("Title has been modified."), 3000, "confirm");
			} else if (msg.StartsWith("okBanUser$")) {
				string[] split = msg.Split('$');

				string pid = split[1];
				bool isManager = Convert.ToBoolean(split[2]);

				// The ban notice is shown only when the target is not a manager.
				if (!isManager) {
					manager.NoticeResult(Translation.Trans("{0} will be banned after this game.", pid), 3000, "confirm");
				}
			}
			// Returns procDepth to its value on entry, so a call made after this one returns finds
			// 0.
			procDepth--;
		}
		
	}
}
