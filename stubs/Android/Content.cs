// Stand-in for Android.Content (Xamarin.Android): Context, Intent, the clipboard and dialog click
// arguments; Android.Content.PM.ConfigChanges and Android.Content.Res.Resources.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Util;
using System.Runtime.InteropServices;

namespace Android.Content
{
	public abstract class Context
	{
		public const string ClipboardService = "clipboard";
		static readonly ClipboardManager clipboard = new ClipboardManager();

		public object GetSystemService(string name) => name == ClipboardService ? clipboard : null;

		// An activity intent creates the activity and runs its OnCreate; ACTION_VIEW prints the
		// address that a browser or the package installer would open.
		public void StartActivity(Intent intent)
		{
			if (intent.ActivityType != null)
				((Activity)Activator.CreateInstance(intent.ActivityType)).PerformCreate(null);
			else if (intent.Action == Intent.ActionView)
				Console.WriteLine("Open " + intent.Data + (intent.Type != null ? " (" + intent.Type + ")" : ""));
		}
	}

	public class Intent
	{
		public const string ActionView = "android.intent.action.VIEW";
		readonly Dictionary<string, string> extras = new Dictionary<string, string>();

		internal Type ActivityType { get; }
		internal string Action { get; }
		internal Android.Net.Uri Data { get; private set; }
		internal string Type { get; private set; }
		internal ActivityFlags Flags { get; private set; }

		public Intent(Context packageContext, Type type) => ActivityType = type;
		public Intent(string action) => Action = action;

		public Intent(string action, Android.Net.Uri uri)
		{
			Action = action;
			Data = uri;
		}

		public void PutExtra(string name, string value) => extras[name] = value;

		public void SetDataAndType(Android.Net.Uri data, string type)
		{
			Data = data;
			Type = type;
		}

		public void SetFlags(ActivityFlags flags) => Flags = flags;
	}

	public class ClipboardManager
	{
		public ClipData PrimaryClip { get; set; }
	}

	public class ClipData
	{
		readonly string label, text;

		ClipData(string label, string text)
		{
			this.label = label;
			this.text = text;
		}

		public static ClipData NewPlainText(string label, string text) => new ClipData(label, text);

		public override string ToString() => text;
	}

	public class DialogClickEventArgs : EventArgs
	{
	}
}

namespace Android.Content.PM
{
	[Flags]
	public enum ConfigChanges
	{
		Keyboard = 0x10,
		KeyboardHidden = 0x20,
		Orientation = 0x80,
	}
}

namespace Android.Content.Res
{
	public class Resources
	{
		// The screen the game runs on: SDL's current mode of display 0, asked before the game
		// starts SDL for itself (MonoGame's GraphicsAdapter needs the game's window). Video stays
		// initialized for the game to share: an X connection opened again at once after one is
		// closed is now and then refused, and SDL then falls back to a 1024x768 offscreen display.
		public DisplayMetrics DisplayMetrics
		{
			get
			{
				SDL_Init(SdlInitVideo);
				int result = SDL_GetCurrentDisplayMode(0, out SdlDisplayMode mode);
				if (result < 0)
					throw new InvalidOperationException(Marshal.PtrToStringUTF8(SDL_GetError()));
				return new DisplayMetrics { WidthPixels = mode.W, HeightPixels = mode.H };
			}
		}

		const uint SdlInitVideo = 0x20;
		const string Sdl = "libSDL2-2.0.so.0";

		[StructLayout(LayoutKind.Sequential)]
		struct SdlDisplayMode
		{
			public uint Format;
			public int W, H, RefreshRate;
			public IntPtr DriverData;
		}

		[DllImport(Sdl)] static extern int SDL_Init(uint flags);
		[DllImport(Sdl)] static extern int SDL_GetCurrentDisplayMode(int displayIndex, out SdlDisplayMode mode);
		[DllImport(Sdl)] static extern IntPtr SDL_GetError();
	}
}
