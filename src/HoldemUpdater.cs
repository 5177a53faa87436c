/*
 * Downloads the game's APK and hands it to the Android package installer. OnCreate shows a
 * progress bar and a label, then a background thread streams the file from Game1.UpdateUrl into
 * the external Download folder in 1024-byte chunks. After each chunk it posts progress to the UI
 * thread. When the stream ends, the file is closed and an ActionView intent with the APK MIME type
 * opens the installer. Errors are swallowed, and the finally block closes the stream and asks the
 * process to close its main window whether or not the download worked.
 */
using System;
using System.IO;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.IO;

namespace Holdem
{
    [Activity(Label = "holdem updater")]
    public class HoldemUpdater : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.HoldemUpdater);
            var progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar1);
            var tv = FindViewById<TextView>(Resource.Id.textView1);
            var tvWarn = FindViewById<TextView>(Resource.Id.textView2);
            tvWarn.Text = "";
            tv.Text = "Downloading...";
            // Network and file I/O run on this thread so the activity's UI stays responsive while
            // the file streams.
            new Thread(() =>
            {
                FileOutputStream outputStream = null;
                try
                {
                    Game1.NewVersion.Remove(Game1.NewVersion.Length - 1);

                    Java.Net.URL url = new Java.Net.URL(Game1.UpdateUrl + "com.elrotix.holdem.apk");

                    Java.Net.HttpURLConnection c = (Java.Net.HttpURLConnection)url.OpenConnection();

                    Java.IO.File extStorageDirectory = Android.OS.Environment.ExternalStorageDirectory;
                    string path = System.IO.Path.Combine(extStorageDirectory.Path, "Download", "com.elrotix.holdem.apk");
                    var file = new Java.IO.File(path);
                    outputStream = new FileOutputStream(file);

                    Log.Info("DOWNLOAD", "saving...");
                    using Stream input = c.InputStream;
                    // ContentLength is -1 when the server sends no length, which leaves order at 0
                    // and shows the total as a negative byte count.
                    int totalSize = c.ContentLength;
                    progressBar.Progress = 0;
                    progressBar.Max = totalSize;
                    string[] sizes = { "B", "KB", "MB", "GB" };
                    int order = 0;
                    int size = totalSize;
                    // Picks the display unit once, from the total: 5,242,880 bytes divides twice
                    // to 5, giving order 2 and "MB". Order stops at 3 (GB).
                    while (size >= 1024 && order + 1 < sizes.Length)
                    {
                        order++;
                        size = size / 1024;
                    }
                    int downloadedSize = 0; //Keep track of bytes read    

                    byte[] buffer = new byte[1024];
                    int bufferLength = 0; //Read length will be stored here during each iteration

                    //Loop through each buffer read and keep on adding to fileoutput stream
                    while ((bufferLength = input.Read(buffer, 0, 1024)) > 0)
                    {
                        outputStream.Write(buffer, 0, bufferLength);
                        downloadedSize += bufferLength;
                        // The lambda reads downloadedSize when it runs, not when it is posted, so
                        // a queued update may show a later count.
                        RunOnUiThread(() =>
                         {
                             progressBar.Progress = downloadedSize;
                             // Both figures use the total's unit, so 1,572,864 bytes at order 2
                             // prints "1.5 MB".
                             tv.Text = "Downloading... " + string.Format("{0:0.##} {1}",
                                downloadedSize / Math.Pow(1024, order), sizes[order])
                                + " / " + string.Format("{0:0.##} {1}",
                                 totalSize / Math.Pow(1024, order), sizes[order]);
                             Log.Error("DOWNLOAD", "saving...");
                         });
                    }

                    // Closed before the installer starts, so the APK is fully written.
                    outputStream.Close();

                    Log.Error("DOWNLOAD", "end");
                    Log.Error("DOWNLOAD", "InstallAPK Method Called");
                    var intent = new Intent(Intent.ActionView);
                    intent.SetDataAndType(Android.Net.Uri.FromFile(new Java.IO.File(path)),
                        "application/vnd.android.package-archive");
                    intent.SetFlags(ActivityFlags.NewTask);
                    StartActivity(intent);
                }
                catch (Exception)
                {
                }
                finally
                {
                    outputStream?.Close();
                    System.Diagnostics.Process.GetCurrentProcess().CloseMainWindow();
                }
            }).Start();
        }
    }
}
