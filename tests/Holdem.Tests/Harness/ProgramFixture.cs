using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using Holdem.Controls;
using Microsoft.Xna.Framework;
using Xunit;

namespace Holdem.Tests.Harness
{
    /// <summary>
    /// Starts the program once for the tests of the "Program" collection, as the host does
    /// (in a temporary HOME; MainActivity.OnCreate on a thread of its own, which runs the game
    /// loop), with ScriptedServer on the other end, and logs in to the lobby as "alice".
    /// </summary>
    public sealed class ProgramFixture : IDisposable
    {
        public ScriptedServer Server { get; } = new ScriptedServer();
        public MainActivity Activity { get; private set; }
        public Game1 Game { get; private set; }
        readonly ConcurrentQueue<Action> onGame = new ConcurrentQueue<Action>();
        readonly GameThread gameThread;

        /// <summary>What the client sent while the fixture started it, in order.</summary>
        public string[] StartMessages { get; }

        public ProgramFixture()
        {
            // The host's part of the start, in a home of the tests' own: the documents folder.
            Environment.SetEnvironmentVariable("HOME", Directory.CreateTempSubdirectory("holdem-home").FullName);
            Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create);
            var started = new ManualResetEventSlim();
            new Thread(() =>
            {
                Activity = new MainActivity();
                // OnCreate creates Game1 and runs its loop until the game ends; the fixture
                // reaches the game once it exists.
                new Thread(() =>
                {
                    while ((Game = Get<Game1>(Activity, "g")) == null)
                        Thread.Sleep(10);
                    started.Set();
                }) { IsBackground = true }.Start();
                Activity.PerformCreate(null);
            }) { IsBackground = true }.Start();
            Assert.True(started.Wait(20000), "the program did not start");
            Until(() => Game.IsActive || Get<object>(Game, "masterWin") != null);
            Game.Components.Add(gameThread = new GameThread(Game, onGame));
            // The window takes the whole screen, as a window manager gives it under the start.
            Pointer("windowsize %1 " + Game1.ScreenWidth + " " + Game1.ScreenHeight + " windowmove %1 0 0");

            // The server list came from the version port; the first row is this machine.
            Until(() => Get<Window>(Game, "ssWin").Controls.Count > 0 && Get<System.Collections.IList>(Get<object>(Get<Window>(Game, "ssWin"), "serverEntryContainerPnl"), "Controls").Count > 0);
            OnGame(() => Get<UI.ServerSelectWindow>(Game, "ssWin").ConnectDefaultServer());
            string lgVer = Server.Expect("lgVer$");
            Server.Send("lgOk$#Welcome#True##0:0#True#True");
            Until(() => !Get<Window>(Game, "lgWin").IsLoading);

            OnGame(() =>
            {
                var lgWin = Get<Window>(Game, "lgWin");
                Get<TextBox>(lgWin, "txtId").Text = "alice";
                Get<TextBox>(lgWin, "txtPwd").Text = "pw";
                Click(Get<object>(lgWin, "btnLogin"));
            });
            string login = Server.Expect("login#");
            Server.Send("correct$LC1$http://127.0.0.1:31325/up$http://127.0.0.1:31325/UserPhoto/$http://127.0.0.1:31325/c$http://127.0.0.1:31325/w$http://127.0.0.1:31325/al$10$alice$http://127.0.0.1:31325/cp$False");
            string isOnSelect = Server.Expect("isOnSelect$");
            Server.Send("newMsgCnt$0");
            Server.Send("profile$alice/1000/50/f_1_/noPhoto_-.jpg");
            Server.Send("allRoomList$1#0.01/0.02#1/9#0#False#0##Good Game@");
            Server.Send("allPlayers$alice/#bob/1");
            Until(() => Game1.IsLoaded && !Get<Window>(Game, "rsWin").IsLoading);
            StartMessages = new[] { lgVer, login, isOnSelect };
        }

        /// <summary>Runs the action on the game's thread, between two frames, and waits for it.</summary>
        public void OnGame(Action action)
        {
            Exception error = null;
            var done = new ManualResetEventSlim();
            onGame.Enqueue(() =>
            {
                try { action(); }
                catch (Exception e) { error = e; }
                done.Set();
            });
            Assert.True(done.Wait(10000), "the game loop did not run the action");
            if (error != null)
                throw new Exception("on the game thread", error);
        }

        /// <summary>Runs the action on the game's thread under a culture, as on a device set to it.</summary>
        public void OnGame(string culture, Action action) => OnGame(() =>
        {
            CultureInfo was = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo(culture);
            try { action(); }
            finally { CultureInfo.CurrentCulture = was; }
        });

        /// <summary>
        /// Waits until the condition holds, then until the server message being handled, if
        /// any, is handled to its end.
        /// </summary>
        public void Until(Func<bool> condition, int timeoutMs = 10000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (true)
            {
                try
                {
                    if (condition())
                    {
                        lock (Get<object>(Game, "listenLock")) { }
                        return;
                    }
                }
                catch (NullReferenceException) { }
                if (DateTime.Now > end)
                    throw new TimeoutException("condition not met in time");
                Thread.Sleep(20);
            }
        }

        /// <summary>Clicks a control as its press and release do: raises its MouseClick.</summary>
        public static void Click(object control)
        {
            for (Type t = control.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (m != null)
                {
                    m.Invoke(control, new object[] { new Holdem.Controls.MouseEventArgs() });
                    return;
                }
            }
            throw new ArgumentException(control.GetType() + " has no OnMouseClick");
        }

        /// <summary>
        /// Runs xdotool commands on the game's window (%1) with the X pointer, which the host
        /// makes the touch screen; the window's pixels are the game's units.
        /// </summary>
        public void Pointer(string commands)
        {
            using (Process x = Process.Start("xdotool", "search --pid " + Environment.ProcessId + " --name . " + commands))
            {
                x.WaitForExit();
                Assert.Equal(0, x.ExitCode);
            }
        }

        /// <summary>A press and release at the point, each seen by a frame however slow.</summary>
        public void Tap(Vector2 at)
        {
            Seen(Move(at) + " mousedown 1 sleep 0.2");
            Seen("mouseup 1");
        }

        /// <summary>A press at from, held, a move in four steps to to, and a release there.</summary>
        public void Drag(Vector2 from, Vector2 to)
        {
            Seen(Move(from) + " mousedown 1 sleep 0.3");
            for (int i = 1; i <= 4; i++)
                Seen(Move(from + (to - from) * i / 4f) + " sleep 0.1");
            Seen("sleep 0.1 mouseup 1");
        }

        /// <summary>
        /// Runs the pointer commands, then waits for two frames to be drawn: the game reads the
        /// pointer once a frame, so a slow frame would miss what came and went between two.
        /// </summary>
        void Seen(string commands)
        {
            Pointer(commands);
            int drawn = gameThread.Drawn;
            Until(() => gameThread.Drawn >= drawn + 2);
        }

        static string Move(Vector2 v) => "mousemove --window %1 " + (int)v.X + " " + (int)v.Y;

        /// <summary>Sets a field of obj, public or not, by name.</summary>
        public static void Set(object obj, string name, object value)
        {
            for (Type t = obj.GetType(); ; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    f.SetValue(obj, value);
                    return;
                }
            }
        }

        /// <summary>A field or property of obj, public or not, by name.</summary>
        public static T Get<T>(object obj, string name)
        {
            for (Type t = obj.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly;
                FieldInfo f = t.GetField(name, all);
                if (f != null)
                    return (T)f.GetValue(obj);
                PropertyInfo p = t.GetProperty(name, all);
                if (p != null)
                    return (T)p.GetValue(obj);
            }
            throw new ArgumentException(obj.GetType() + " has no member " + name);
        }

        public void Dispose()
        {
            Server.Dispose();
        }

        /// <summary>Runs the queued test actions from the game's own update, and counts the frames drawn.</summary>
        sealed class GameThread : DrawableGameComponent
        {
            readonly ConcurrentQueue<Action> queue;
            public volatile int Drawn;

            public GameThread(Microsoft.Xna.Framework.Game game, ConcurrentQueue<Action> queue) : base(game)
            {
                this.queue = queue;
            }

            public override void Update(GameTime gameTime)
            {
                while (queue.TryDequeue(out Action a))
                    a();
            }

            public override void Draw(GameTime gameTime) => Drawn++;
        }
    }

    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture>
    {
    }
}
