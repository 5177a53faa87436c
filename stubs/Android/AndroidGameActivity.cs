// Stand-in for MonoGame's Android part: AndroidGameActivity and Game.Activity.
using Android.App;
using Android.OS;

namespace Microsoft.Xna.Framework
{
	public class AndroidGameActivity : Activity
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			Game.Activity = this;
		}
	}

	public static class GameActivityExtension
	{
		static AndroidGameActivity activity;

		extension(Game)
		{
			// The activity the game runs in.
			public static AndroidGameActivity Activity
			{
				get => activity;
				set => activity = value;
			}
		}
	}
}
