/*
 * Drives the one running program shared by the "Program" collection. Game-thread work goes through
 * p.OnGame, server traffic through p.Server, and dialogs read Console.In and print to Console.Out.
 * Terminal swaps the console streams around an action, and Printed reads the captured text while
 * the game thread may still be writing. Each test puts back what it changes (box texts, event
 * handlers, windows, game fields) so that later tests see the program as it was.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Holdem.Controls;
using Holdem.Tests.Harness;
using Holdem.UI;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Holdem.Tests
{
    /// <summary>
    /// The jobs MainActivity joins to the game: text input, web pages, the update download, the
    /// clipboard, message boxes and the screen size. Dialogs talk on standard input and output.
    /// </summary>
    [Collection("Program")]
    public class ActivityTests
    {
        readonly ProgramFixture p;
        /// <summary>
        /// Replaced on every Terminal call, so a read sees only the latest run's output.
        /// </summary>
        StringWriter printed;

        public ActivityTests(ProgramFixture p)
        {
            this.p = p;
        }

        /// <summary>Runs action with input as standard input and keeps what is printed meanwhile.</summary>
        void Terminal(TextReader input, Action action)
        {
            TextReader stdin = Console.In;
            TextWriter stdout = Console.Out;
            printed = new StringWriter();
            Console.SetIn(input);
            Console.SetOut(printed);
            try
            {
                action();
            }
            finally
            {
                Console.SetIn(stdin);
                Console.SetOut(stdout);
            }
        }

        // Console.Out writes under a lock on itself, so the text is read under the same lock.
        bool Printed(string text)
        {
            lock (Console.Out)
                return printed.ToString().Contains(text);
        }

        string Tap(TextBox box, string typed)
        {
            // The click runs on the game thread with typed as standard input. The dialog's
            // printout is returned.
            Terminal(new StringReader(typed), () => p.OnGame(() => ProgramFixture.Click(box)));
            return printed.ToString();
        }

        [Fact]
        public void TappingATextBoxTypesTheLineReadByTheInputDialog()
        {
            TextBox chat = ProgramFixture.Get<TextBox>(ProgramFixture.Get<Window>(p.Game, "rsWin"), "txtAllChatInput");
            Assert.Contains("Text Input", Tap(chat, "hola amigos\n"));
            Assert.Equal("hola amigos", chat.Text);
            // End of input cancels: the box keeps its text.
            Tap(chat, "");
            Assert.Equal("hola amigos", chat.Text);
            // Besides printable ASCII only the Spanish letters are kept; others become spaces.
            Tap(chat, "ñandú\t한x\n");
            // Traced: the tab and '한' each become a space, giving "ñandú" + "  " + "x". The
            // trailing newline only ends the line.
            Assert.Equal("ñandú  x", chat.Text);
            p.OnGame(() => chat.Text = "");
        }

        [Fact]
        public void TheInputDialogTakesItsTitleAndLengthFromTheBox()
        {
            Window lgWin = ProgramFixture.Get<Window>(p.Game, "lgWin");
            TextBox id = ProgramFixture.Get<TextBox>(lgWin, "txtId"), pwd = ProgramFixture.Get<TextBox>(lgWin, "txtPwd");
            TextBox bonus = ProgramFixture.Get<TextBox>(ProgramFixture.Get<Window>(p.Game, "sbWin"), "txtBonus");
            string oldId = id.Text, oldPwd = pwd.Text, oldBonus = bonus.Text;
            try
            {
                Assert.Contains("ID", Tap(id, "abcdefghijklmnopqrst\n"));
                // MaxChar 15 cuts the 20 letters to the first 15.
                Assert.Equal("abcdefghijklmno", id.Text);
                Assert.Contains(Translation.Trans("Password"), Tap(pwd, "secret\n"));
                Assert.Equal("secret", pwd.Text);
                // The shown text is one '*' per typed character, so six for "secret".
                Assert.Equal("******", ProgramFixture.Get<string>(pwd, "subShowText"));
                Assert.Contains("Number Input", Tap(bonus, "1234567\n"));
                // Seven digits are cut to the box's five.
                Assert.Equal("12345", bonus.Text);
            }
            finally
            {
                p.OnGame(() =>
                {
                    id.Text = oldId;
                    pwd.Text = oldPwd;
                    bonus.Text = oldBonus;
                });
            }
        }

        [Fact]
        public void SignUpAndCashierOpenTheirWebPages()
        {
            Window lgWin = ProgramFixture.Get<Window>(p.Game, "lgWin"), cshWin = ProgramFixture.Get<Window>(p.Game, "cshWin");
            Terminal(new StringReader(""), () => p.OnGame(() =>
            {
                ProgramFixture.Click(ProgramFixture.Get<object>(lgWin, "lBtnSignUp"));
                ProgramFixture.Click(ProgramFixture.Get<object>(cshWin, "btnBitcoin"));
            }));
            Assert.Contains("Open http://games.example/CreateUser.aspx?lang=" + Game1.EnvLanguage + Environment.NewLine, printed.ToString());
            // The cashier button opens a URL that carries the user id, the game kind, LC1, the
            // server name and a Target page.
            Assert.Contains("Open http://127.0.0.1:31325/al?Id=alice&Kind=Holdem&LCode=LC1&ServName=" + UserInfo.ServerName
                + "&Target=http://127.0.0.1:31325/c" + Environment.NewLine, printed.ToString());
        }

        [Theory]
        [InlineData("1.38a", "\n", true)]
        [InlineData("1.38g", "\n", false)]
        [InlineData("1.38a", null, false)]
        public void TheUpdatePromptDownloadsTheNewVersionOnlyWhenAccepted(string version, string answer, bool downloads)
        {
            byte[] apk = new byte[3000];
            // Seed 7 fixes the bytes, so the downloaded file can be compared byte for byte.
            new Random(7).NextBytes(apk);
            // Binding to port 0 gets a free port. The probe is stopped so that HttpListener can
            // take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using var web = new HttpListener();
            web.Prefixes.Add("http://127.0.0.1:" + port + "/");
            web.Start();
            // Serves until the listener is disposed at the end of the test. GetContext then
            // throws, and the empty catch ends the thread.
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext c = web.GetContext();
                        // Only the package path returns the bytes. Any other path gets 404.
                        if (c.Request.Url.AbsolutePath == "/upd/com.elrotix.holdem.apk")
                            c.Response.OutputStream.Write(apk, 0, apk.Length);
                        else
                            c.Response.StatusCode = 404;
                        c.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();

            bool raised = false;
            Action updateVersion = () => raised = true;
            p.Game.UpdateVersion += updateVersion;
            try
            {
                Terminal(new UpdateAnswer(p, answer), () =>
                {
                    p.Server.Clear();
                    // The message carries the version and a base URL ending in "/upd/". The served
                    // path shows the game adds the file name itself.
                    p.Server.Send("lgNoMatchVersion$#" + version + "$http://127.0.0.1:" + port + "/upd/#True#");
                    // Accepted or not, the game closes after the prompt.
                    p.Server.Expect("exit$");
                    if (downloads)
                        p.Until(() => Printed(" (application/vnd.android.package-archive)"));
                });
            }
            finally
            {
                p.Game.UpdateVersion -= updateVersion;
            }
            Assert.Contains("Update Dialog" + Environment.NewLine + "Update " + version, printed.ToString());
            Assert.Equal(downloads, raised);
            if (downloads)
            {
                // Takes the URI from the "Open <uri> (<mime>)" line and checks that the file sits
                // in a folder named Download and holds the served bytes.
                string file = new Uri(Regex.Match(printed.ToString(), @"Open (\S+) \(application/vnd\.android\.package-archive\)").Groups[1].Value).LocalPath;
                Assert.Equal("Download", Path.GetFileName(Path.GetDirectoryName(file)));
                Assert.Equal(apk, File.ReadAllBytes(file));
                // Deleted so that repeated runs leave no files behind.
                File.Delete(file);
            }
        }

        /// <summary>
        /// The answer to the update prompt. The prompt closes the game either way, and the tests
        /// share one running program: when the prompt reads its answer, this keeps the keep-alive
        /// timer and the tables out of the teardown's reach and, at the end of that frame, puts
        /// back what the teardown and the exit changed.
        /// </summary>
        sealed class UpdateAnswer : TextReader
        {
            readonly ProgramFixture p;
            readonly string line;

            public UpdateAnswer(ProgramFixture p, string answer)
            {
                this.p = p;
                // "\n" becomes "", an accepted empty line, while null stays null as end of input.
                line = answer?.TrimEnd('\n');
            }

            public override string ReadLine()
            {
                // Saved before they are cleared, so the queued action can put them back.
                object timer = ProgramFixture.Get<object>(p.Game, "timer1"), tables = ProgramFixture.Get<object>(p.Game, "managerList");
                Set("timer1", null);
                Set("managerList", new List<Manager>());
                // Runs on the game thread at the end of the frame, after the exit work has set its
                // flags.
                ProgramFixture.Get<ConcurrentQueue<Action>>(p, "onGame").Enqueue(() =>
                {
                    foreach (string flag in new[] { "IsExit", "isTempExit", "isUpdate", "isDismissUpdate", "isExiting", "isTempExiting", "_shouldExit", "_suppressDraw" })
                        Set(flag, false);
                    Set("timer1", timer);
                    Set("managerList", tables);
                });
                return line;
            }

            void Set(string name, object value) => ProgramFixture.Set(p.Game, name, value);
        }

        [Fact]
        public void CopyInTheLogViewerPutsTheLogOnTheClipboard()
        {
            LogContentViewer viewer = null;
            p.OnGame(() =>
            {
                // Built inside OnGame with the game's own textures and fonts, then opened under
                // masterWin.
                viewer = new LogContentViewer(ProgramFixture.Get<Dictionary<string, Texture2D>>(p.Game, "dicImage"), ProgramFixture.Get<Dictionary<string, SpriteFont>>(p.Game, "dicFont"));
                ProgramFixture.Get<Window>(p.Game, "masterWin").CreateWindow(viewer);
                viewer.SetContent(new[] { "Hand G0001", "alice calls 0.01" });
                ProgramFixture.Click(ProgramFixture.Get<object>(viewer, "btnCopy"));
            });
            try
            {
                // Every line, the last included, is followed by "\r\n".
                Assert.Equal("Hand G0001\r\nalice calls 0.01\r\n", MainActivity.myClipboard.PrimaryClip.ToString());
                Assert.Contains(viewer.SortedWindowList, w => w is MessageWindow m && m.Msg == Translation.Trans("Copied to clipboard."));
            }
            finally
            {
                // The viewer is disposed even if an assertion fails, so it does not stay open for
                // later tests.
                p.OnGame(() => viewer.DisposeWindow());
            }
        }

        [Fact]
        public void AFaultyServerMessageIsShownInAMessageBoxAndReportedToTheServer()
        {
            string err = null;
            // The newline on standard input answers the message box that shows the fault.
            Terminal(new StringReader("\n"), () =>
            {
                p.Server.Clear();
                p.Server.Send("usrInfo$$$maybe$False");
                err = p.Server.Expect("err$");
            });
            // The report is "err$QQ" plus the raw message, a line break and the exception text,
            // ending with the user name in brackets.
            Assert.StartsWith("err$QQusrInfo$$$maybe$False\r\nSystem.FormatException", err);
            Assert.EndsWith("[alice]", err);
            Assert.Contains("System.FormatException", printed.ToString());
        }

        [Fact]
        public void TheGameTakesTheScreenSizeFromTheActivity()
        {
            DisplayMode screen = null;
            p.OnGame(() => screen = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode);
            // Width is the longer side and height the shorter, whatever the mode's orientation.
            Assert.Equal(Math.Max(screen.Width, screen.Height), Game1.ScreenWidth);
            Assert.Equal(Math.Min(screen.Width, screen.Height), Game1.ScreenHeight);
        }
    }
}
