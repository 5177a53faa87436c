using Holdem.Controls;
using Holdem.Tests.Harness;
using Xunit;

namespace Holdem.Tests
{
    [Collection("Program")]
    public class StartTests
    {
        readonly ProgramFixture p;

        public StartTests(ProgramFixture p)
        {
            this.p = p;
        }

        [Fact]
        public void StartPicksTheServerLogsInAndOpensTheLobby()
        {
            Assert.StartsWith("lgVer$" + Game1.Version + "$android$", p.StartMessages[0]);
            Assert.Equal("login#alice#pw", p.StartMessages[1]);
            Assert.Equal("LC1", UserInfo.LoginCode);
            Assert.Equal("alice", UserInfo.Id);
            Assert.Equal(31324, UserInfo.Port);
            Window lobby = ProgramFixture.Get<Window>(p.Game, "rsWin");
            Assert.True(lobby.IsEnabled);
        }
    }
}
