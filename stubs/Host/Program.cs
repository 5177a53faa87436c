// The host: does what Android does to start the app, and no more: it creates the launcher
// activity and starts it. (The mouse is made the touch screen by the Android stand-in's
// SetContentView, once the game exists.)
static class Program
{
	static void Main()
	{
		new Holdem.MainActivity().PerformCreate(null);
	}
}
