/*
 * Checks the wallet, refresh and option windows against a scripted server. Each test opens a
 * window by its Start entry index, reads the request strings the client sends with Server.Expect,
 * feeds replies with Server.Send and waits on the game with Until. Balances and mute are shared
 * program state, so each test ends with a reply or toggle that returns them to their starting
 * values.
 */
using Holdem.Controls;
using Holdem.Tests.Harness;
using Holdem.UI;
using Microsoft.Xna.Framework;
using Xunit;
using static Holdem.Tests.Harness.ProgramFixture;

namespace Holdem.Tests
{
    [Collection("Program")]
    public class WalletTests
    {
        readonly ProgramFixture p;

        public WalletTests(ProgramFixture p)
        {
            this.p = p;
        }

        [Fact]
        public void WalletOpensOnTheRangesAndOkSendsTheHoldemShare()
        {
            var wallet = Get<WalletWindow>(p.Game, "walWin");
            decimal credit = UserInfo.Credit, bonus = UserInfo.Bonus;
            // Earlier traffic is dropped, so the next two Expect calls see only what opening the
            // wallet sends: refresh first, then getMainCredit.
            p.Server.Clear();
            Bar.StartEntry(p, 0);
            Assert.Equal("refresh$", p.Server.Expect(""));
            Assert.Equal("getMainCredit$", p.Server.Expect(""));
            Assert.True(wallet.IsLoading);

            // No bonus: the bonus row is off and the window shorter.
            p.Server.Send("okGetMainCredit$5$0");
            p.Until(() => wallet.IsEnabled && !wallet.IsLoading);
            Assert.False(Get<Control>(wallet, "slBonus").IsEnabled);
            Assert.Equal(new Vector2(350, 260), wallet.OriginSize);
            // A nonzero bonus of 2 turns on the bonus row and grows the height from 260 to 350.
            p.Server.Send("okGetMainCredit$5$2");
            p.Until(() => Get<Control>(wallet, "slBonus").IsEnabled);
            Assert.Equal(new Vector2(350, 350), wallet.OriginSize);

            p.OnGame(() => Click(Get<object>(wallet, "btnOk")));
            // OK sends the split the window was loaded with, 5 and 2, then disables the window and
            // waits in the loading state for the reply.
            Assert.Equal("setMainCredit$5$2", p.Server.Expect("setMainCredit$"));
            Assert.False(wallet.IsEnabled);
            Assert.True(wallet.IsLoading);
            // The reply carries whole balances, and UserInfo must take them as given: credit + 3
            // and bonus + 1.
            p.Server.Send("okSetMainCredit$" + (credit + 3) + "$" + (bonus + 1));
            p.Until(() => !wallet.IsLoading);
            Assert.Equal(credit + 3, UserInfo.Credit);
            Assert.Equal(bonus + 1, UserInfo.Bonus);

            // The starting balances are sent back so later tests see them unchanged.
            p.Server.Send("okSetMainCredit$" + credit + "$" + bonus);
            p.Until(() => UserInfo.Credit == credit);
        }

        [Fact]
        public void OkSendsTheSplitWithAPointOnACommaCulture()
        {
            var wallet = Get<WalletWindow>(p.Game, "walWin");
            Bar.StartEntry(p, 0);
            p.Server.Send("okGetMainCredit$5.5$0.5");
            p.Until(() => wallet.IsEnabled && !wallet.IsLoading);
            p.Server.Clear();
            // The click runs under de-DE, where the decimal separator is a comma, yet the request
            // must still carry "5.5" and "0.5".
            p.OnGame("de-DE", () => Click(Get<object>(wallet, "btnOk")));
            Assert.Equal("setMainCredit$5.5$0.5", p.Server.Expect("setMainCredit$"));
            p.Server.Send("okSetMainCredit$" + UserInfo.Credit + "$" + UserInfo.Bonus);
            p.Until(() => !wallet.IsLoading);
        }

        [Fact]
        public void RefreshAddsTheRepliedDeltasToTheLobbyBalances()
        {
            Control lobbyCredit = Get<Control>(Get<Window>(p.Game, "rsWin"), "lBtnCredit");
            decimal credit = UserInfo.Credit, bonus = UserInfo.Bonus;
            p.Server.Clear();
            Bar.StartEntry(p, 3);
            Assert.Equal("refresh$", p.Server.Expect(""));

            // "2/1" is added to the current credit and bonus rather than replacing them.
            p.Server.Send("refresh$2/1");
            p.Until(() => UserInfo.Credit == credit + 2);
            Assert.Equal(bonus + 1, UserInfo.Bonus);
            // The lobby label shows credit formatted with "0.###"; for example, credit 10 becomes
            // 12 and the label ends in " 12".
            p.Until(() => Get<string>(lobbyCredit, "Text").EndsWith(" " + (credit + 2).ToString("0.###")));

            // Negative deltas undo the change, restoring the starting balances.
            p.Server.Send("refresh$-2/-1");
            p.Until(() => UserInfo.Credit == credit && UserInfo.Bonus == bonus);
        }

        [Fact]
        public void MuteTakesEffectOnOkAndCancelRevertsIt()
        {
            var option = Get<OptionWindow>(p.Game, "opWin");
            var mute = Get<CheckBox>(option, "chkMute");
            bool was = MainActivity.IsMute;
            // Toggle opens options, flips the mute box and closes the window with the named
            // button.
            void Toggle(string button)
            {
                Bar.StartEntry(p, 6);
                Assert.True(option.IsEnabled);
                p.OnGame(() => Click(mute));
                p.OnGame(() => Click(Get<object>(option, button)));
                Assert.False(option.IsEnabled);
            }

            Toggle("btnOk");
            Assert.Equal(!was, MainActivity.IsMute);
            // After Cancel, IsMute keeps the value OK saved and the box shows it again, so the
            // click is discarded.
            Toggle("btnCancel");
            Assert.Equal(!was, MainActivity.IsMute);
            Assert.Equal(!was, mute.IsChecked);
            // A second OK toggle returns mute to its starting value.
            Toggle("btnOk");
            Assert.Equal(was, MainActivity.IsMute);
        }
    }
}
