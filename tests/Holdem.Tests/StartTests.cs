/*
 * Checks the start of the shared program and its reconnect handling against the scripted server.
 * The first test reads the messages recorded while the fixture started the program, and the user
 * state the login reply left behind. The second drops the connection and makes the reconnect fail,
 * then restores on the game thread the exit state the failure set. It then makes a reconnect
 * succeed, so later tests still find a running, connected program.
 */
using System.Collections.Generic;
using System.Threading;
using Holdem.Controls;
using Holdem.Tests.Harness;
using Holdem.UI;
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
            // The version check is sent first and the login second; the platform field reads
            // android.
            Assert.StartsWith("lgVer$" + Game1.Version + "$android$", p.StartMessages[0]);
            Assert.Equal("login#alice#pw", p.StartMessages[1]);
            Assert.Equal("LC1", UserInfo.LoginCode);
            Assert.Equal("alice", UserInfo.Id);
            Assert.Equal(31324, UserInfo.Port);
            Window lobby = ProgramFixture.Get<Window>(p.Game, "rsWin");
            Assert.True(lobby.IsEnabled);
        }

        [Fact]
        public void X9_ADroppedConnectionReconnectsAndAFailedReconnectEndsTheGame()
        {
            // A drop makes the program send reconnect with the user id and the login code from
            // startup.
            p.Server.Drop();
            Assert.Equal("reconnect$alice$LC1", p.Server.Expect("reconnect$"));
            bool ended = false;
            object tables = ProgramFixture.Get<object>(p.Game, "managerList");
            p.OnGame(() =>
            {
                // The tests share one running program: the teardown is kept off the tables, and
                // in this frame, before the game loop acts on it, what the exit changed goes back.
                ProgramFixture.Set(p.Game, "managerList", new List<Manager>());
                p.Server.Send("failRecon$");
                // The failed reconnect must end the listener thread within 10 seconds before the
                // exit flag is read.
                Assert.True(ProgramFixture.Get<Thread>(p.Game, "getThread").Join(10000), "the listener did not end");
                ended = ProgramFixture.Get<bool>(p.Game, "_shouldExit");
                foreach (string flag in new[] { "_shouldExit", "_suppressDraw", "isExiting" })
                    ProgramFixture.Set(p.Game, flag, false);
                Game1.IsForcedExit = false;
                ProgramFixture.Set(p.Game, "managerList", tables);
            });
            Assert.True(ended);

            // A reconnect that the server accepts goes on with the session.
            p.Game.Connect();
            Assert.Equal("reconnect$alice$LC1", p.Server.Expect("reconnect$"));
            p.Server.Send("okReconnect$");
            // Waits until the connection is up and the reconnect flag is cleared; the count
            // message then shows that incoming messages are handled again.
            p.Until(() => !RWConnection.IsDiscon && !ProgramFixture.Get<bool>(p.Game, "isReconnecting"));
            p.Server.Send("newMsgCnt$0");
            p.Until(() => StartContextMenu.CntNewMsg == 0);
        }
    }
}
