// Stand-in for Android.Net.Uri, Android.Util (Log, DisplayMetrics) and Android.Runtime
// (Xamarin.Android).
using System;

namespace Android.Net
{
	public class Uri
	{
		readonly string text;

		Uri(string text) => this.text = text;

		public static Uri Parse(string uriString) => new Uri(uriString);
		public static Uri FromFile(Java.IO.File file) => new Uri(new System.Uri(System.IO.Path.GetFullPath(file.Path)).AbsoluteUri);

		public override string ToString() => text;
	}
}

namespace Android.Util
{
	public static class Log
	{
		public static int Info(string tag, string msg) => Print("I", tag, msg);
		public static int Error(string tag, string msg) => Print("E", tag, msg);

		/// <summary>
		/// Writes "priority/tag: msg" to standard output and returns that line's length, whereas
		/// Android's Log writes to the system log.
		/// </summary>
		static int Print(string priority, string tag, string msg)
		{
			string line = priority + "/" + tag + ": " + msg;
			Console.WriteLine(line);
			return line.Length;
		}
	}

	public class DisplayMetrics
	{
		public int WidthPixels { get; set; }
		public int HeightPixels { get; set; }
	}
}

namespace Android.Runtime
{
	public static class ResourceIdManager
	{
		// The ids of Resource.designer.cs are final here; nothing to update.
		public static void UpdateIdValues()
		{
		}
	}
}
