// Stand-in for Android.App (Xamarin.Android): the activity, its attribute, AlertDialog and the
// activity flags. An activity here has no screen of its own; a dialog talks on the terminal.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public bool MainLauncher { get; set; }
		public string Icon { get; set; }
		public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
	}

	[Flags]
	public enum ActivityFlags
	{
		NewTask = 0x10000000,
	}

	public class Activity : Context
	{
		readonly Dictionary<int, View> views = new Dictionary<int, View>();

		public Resources Resources { get; } = new Resources();
		public Window Window { get; } = new Window();

		// What Android does to start an activity (Activity.performCreate); StartActivity and the
		// host call it.
		public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

		protected virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		// On a device the game's view, put on the screen here, gets the touches, and MonoGame's
		// Android part hands them to the TouchPanel. Here the game draws in its own window and the
		// mouse there stands for the touch screen; DesktopGL makes no touches of the mouse, so a
		// component of the game (made before this call) does it.
		public void SetContentView(View view)
		{
			var game = (Microsoft.Xna.Framework.Game)typeof(Microsoft.Xna.Framework.Game).GetProperty("Instance", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
			game.Components.Add(new MouseTouch(game));
		}

		// Reads Resources/layout/<name>.axml next to the program, the name and the view ids
		// taken from the app's Resource.Layout and Resource.Id constants, and makes its views.
		public void SetContentView(int layoutResID)
		{
			Type[] res = GetType().Assembly.GetTypes().Where(t => t.DeclaringType?.Name == "Resource").ToArray();
			string name = res.First(t => t.Name == "Layout").GetFields().First(f => (int)f.GetValue(null) == layoutResID).Name;
			XNamespace android = "http://schemas.android.com/apk/res/android";
			foreach (XElement e in XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "layout", name + ".axml")).Descendants())
			{
				string id = (string)e.Attribute(android + "id");
				if (id == null)
					continue;
				int value = (int)res.First(t => t.Name == "Id").GetField(id.Substring(id.IndexOf('/') + 1)).GetValue(null);
				views[value] = (View)Activator.CreateInstance(typeof(View).Assembly.GetType("Android.Widget." + e.Name.LocalName), this);
			}
		}

		public T FindViewById<T>(int id) where T : View => views.TryGetValue(id, out View v) ? (T)v : null;

		// Runs the action at once on the calling thread. The game's own calls come from its
		// update (a tapped TextBox), so they run on the game's thread; HoldemUpdater's come from
		// its download thread after the game has closed, when no game loop is left to run them.
		public void RunOnUiThread(Action action) => action();
	}

	// The mouse's left button as the one finger on the touch screen, given each frame to
	// TouchPanel.AddEvent as MonoGame's Android part gives it the view's touches: pressed, moved
	// to where the pointer is now, released. As on a device, the game's own Mouse.GetState() then
	// has no button pressed (MonoGame answers it without a primary window).
	class MouseTouch(Microsoft.Xna.Framework.Game game) : Microsoft.Xna.Framework.GameComponent(game)
	{
		static readonly MethodInfo addEvent = typeof(TouchPanel).GetMethod("AddEvent", BindingFlags.Static | BindingFlags.NonPublic, [typeof(int), typeof(TouchLocationState), typeof(Microsoft.Xna.Framework.Vector2)]);
		// SDL_GetMouseState through MonoGame's SDL binding: the buttons and the pointer in the
		// game's window. (Mouse.GetState asks X for the pointer, which it leaves at the press point
		// while a button is held.)
		static readonly Delegate pointer = (Delegate)typeof(TouchPanel).Assembly.GetType("Sdl+Mouse").GetField("GetState").GetValue(null);
		bool was;

		public override void Initialize() => typeof(Mouse).GetField("PrimaryWindow", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);

		public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
		{
			object[] xy = [0, 0];
			bool down = (Convert.ToInt32(pointer.DynamicInvoke(xy)) & 1) != 0; // 1: the left button
			if (down || was)
				addEvent.Invoke(null, [1, !was ? TouchLocationState.Pressed : down ? TouchLocationState.Moved : TouchLocationState.Released, new Microsoft.Xna.Framework.Vector2((int)xy[0], (int)xy[1])]);
			was = down;
		}
	}

	public class AlertDialog
	{
		static readonly object terminal = new object();
		string title, message, positiveText, negativeText;
		EventHandler<DialogClickEventArgs> positive, negative;
		View view;

		public event EventHandler DismissEvent;

		public class Builder
		{
			public Builder(Context context)
			{
			}

			public AlertDialog Create() => new AlertDialog();
		}

		public void SetTitle(string title) => this.title = title;
		public void SetMessage(string message) => this.message = message;
		public void SetView(View view) => this.view = view;

		public void SetButton(string text, EventHandler<DialogClickEventArgs> handler)
		{
			positiveText = text;
			positive = handler;
		}

		public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler)
		{
			negativeText = text;
			negative = handler;
		}

		// Prints the dialog and waits for one line on standard input: the line (into the EditText,
		// if the view is one) presses the positive button, end of input the negative one; then
		// the dialog closes.
		public void Show()
		{
			string line;
			lock (terminal)
			{
				foreach (string s in new[] { title, message })
					if (s != null)
						Console.WriteLine(s);
				Console.Write("[" + (view is Android.Widget.EditText ? "type a line, Enter: " : "Enter: ") + positiveText
					+ ", end of input: " + (negativeText ?? "close") + "] ");
				line = Console.ReadLine();
				if (line == null)
					Console.WriteLine();
			}
			if (line != null && view is Android.Widget.EditText et)
				et.Text = line;
			(line != null ? positive : negative)?.Invoke(this, new DialogClickEventArgs());
			DismissEvent?.Invoke(this, EventArgs.Empty);
		}
	}
}
