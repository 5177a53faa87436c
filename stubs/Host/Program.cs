// The host: does what Android does to start the app, and no more: it gives the app its documents
// folder (which Android always has; .NET answers "" for a missing ~/Documents), creates the
// launcher activity and starts it. (The mouse is made the touch screen by the Android stand-in's
// SetContentView, once the game exists.)
static class Program
{
	static void Main()
	{
		System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments, System.Environment.SpecialFolderOption.Create);
		new Holdem.MainActivity().PerformCreate(null);
	}
}
