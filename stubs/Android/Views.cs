// Stand-in for Android.Views (Xamarin.Android): View and its key events, Keycode, the window and
// its flags. No View exists on the desktop, so key events are never raised.
using System;
using Android.Content;

namespace Android.Views
{
	public class View
	{
		public View(Context context)
		{
		}

		public event EventHandler<KeyEventArgs> KeyPress;

		public class KeyEventArgs : EventArgs
		{
			public KeyEvent Event { get; }
			public Keycode KeyCode { get; }
		}
	}

	public class KeyEvent
	{
		public KeyEventActions Action { get; }
		public int UnicodeChar { get; }
	}

	public enum KeyEventActions
	{
		Down = 0,
		Up = 1,
	}

	public enum Keycode
	{
		Back = 4,
		DpadUp = 19,
		DpadDown = 20,
		DpadLeft = 21,
		DpadRight = 22,
		Space = 62,
		Enter = 66,
		Del = 67,
	}

	[Flags]
	public enum WindowManagerFlags
	{
		KeepScreenOn = 0x80,
	}

	// SDL keeps the screen on while the game's window is open, so the flags are only kept.
	public class Window
	{
		WindowManagerFlags flags;

		public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => this.flags = (this.flags & ~mask) | (flags & mask);
	}
}
