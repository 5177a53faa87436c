// Stand-in for Android.OS (Xamarin.Android): Bundle, Build and Environment of the machine the
// program runs on.
using System.IO;

namespace Android.OS
{
	public class Bundle
	{
	}

	public static class Build
	{
		// The machine's name stands for the device serial.
		public static string Serial => System.Environment.MachineName;

		public static class VERSION
		{
			// The operating system's version stands for the SDK level.
			public static string SdkInt => System.Environment.OSVersion.VersionString;
		}
	}

	public static class Environment
	{
		// The shared storage: ~/sdcard, with its Download folder as on a device.
		public static Java.IO.File ExternalStorageDirectory
		{
			get
			{
				string home = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile, System.Environment.SpecialFolderOption.DoNotVerify);
				string root = Path.Combine(home, "sdcard");
				Directory.CreateDirectory(Path.Combine(root, "Download"));
				return new Java.IO.File(root);
			}
		}
	}
}
