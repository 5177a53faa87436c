/*
 * Android entry activity that hosts Game1. OnCreate records landscape screen dimensions, creates
 * the game and installs its view as content. It connects the static events of the game and TextBox
 * to Android dialogs, the updater activity and the browser, then starts the game loop with g.Run.
 * The static flags act as global settings read elsewhere, such as IsAndroid, IsMobile and
 * IsAutoPlay in Game1.Draw. Key presses on the game view drive a double-Back-to-quit rule and feed
 * released characters to InboundCharEvent.
 */
using System;
using System.Diagnostics;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Microsoft.Xna.Framework;
using System.Net.Sockets;
using System.IO;
using Android.Net;
using Holdem.Controls;

namespace Holdem
{
    [Activity(Label = "holdem", MainLauncher = true, Icon = "@drawable/Icon",
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden
        | Android.Content.PM.ConfigChanges.Orientation)]

    public class MainActivity : AndroidGameActivity
    {
        public static bool IsAndroid = true;
        public static bool IsMobile = true;
        public static bool IsFullScreen = true;
        public static bool IsTest = false;
        public static bool IsTestAddress = false;
        public static bool IsAutoMachine = false;
        public static bool IsAutoPlayString = false;
        public static bool IsAutoPlay = false;
        public static bool IsAutoPlayDelay = false;
        public static bool IsMute = false;
        public static bool IsAutoOpenWallet = true;
        public static bool IsAutoWalletCharge = false;
        public static bool IsAutoLobby = false;
        public static bool IsAutoCharge = false;
        public static bool IsSitDelay = false;
        public static int ScreenWidth;
        public static int ScreenHeight;
        public static ClipboardManager myClipboard;

        Game1 g;
        bool isProc = false;
        DateTime backKeyPressedTime = DateTime.Now;
        static int cnt = 0;

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                var dpW = Resources.DisplayMetrics.WidthPixels;
                var dpH = Resources.DisplayMetrics.HeightPixels;

                // The larger side is always taken as width, so a 1080x2340 portrait reading still
                // yields 2340 by 1080.
                MainActivity.ScreenWidth = dpW > dpH ? dpW : dpH;
                MainActivity.ScreenHeight = dpW > dpH ? dpH : dpW;

                base.OnCreate(bundle);
                Window.SetFlags(WindowManagerFlags.KeepScreenOn, WindowManagerFlags.KeepScreenOn);
                g = new Game1();
                Game1.OpenWebPage += OpenWebPage;

                // The game exposes its Android view through its service container, and that view
                // becomes the activity's content.
                var view = (View)g.Services.GetService(typeof(View));
                SetContentView(view);
                view?.KeyPress += Activity_KeyPress;
                // Game1 raises UpdateVersion to hand over to the HoldemUpdater download screen.
                g.UpdateVersion += () =>
                    {
                        var intent = new Intent(this, typeof(HoldemUpdater));
                        intent.PutExtra("", "");
                        StartActivity(intent);
                    };
                Game1.OpenMsgBox += MsgBox;
                Game1.OpenMsgBox2 += MsgBox2;
                TextBox.OpenInputDialog += TextBox_OpenInputDialog;
                myClipboard = (ClipboardManager)GetSystemService(Context.ClipboardService);
                g.Run();
            }
            catch (Exception ex)
            {
                // A startup failure is shown as the full exception text in a dialog.
                AlertDialog al = new AlertDialog.Builder(this).Create();
                al.SetMessage(ex.ToString());
                al.SetTitle("Alert Dialog");
                al.SetButton("OK", delegate
                {
                });
                al.Show();
            }
        }

        private void TextBox_OpenInputDialog(object sender, Holdem.Controls.StateEventArgs e)
        {
            try
            {
                // Android views must be created on the UI thread, so the whole dialog is built
                // inside RunOnUiThread.
                RunOnUiThread(() =>
                {
                    Holdem.Controls.TextBox tbSender = sender as Holdem.Controls.TextBox;
                    EditText et = new EditText(Microsoft.Xna.Framework.Game.Activity);
                    // The length filter enforces the TextBox's MaxChar while the user types.
                    et.SetFilters(new Android.Text.IInputFilter[] { new Android.Text.InputFilterLengthFilter(tbSender.MaxChar) });
                    et.Text = tbSender.Text;
                    if (tbSender.IsNumber)
                    {
                        et.InputType = Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberFlagDecimal;
                    }
                    // This check runs after IsNumber, so a box flagged as both ends up with a
                    // password text field.
                    if (tbSender.IsPassword)
                    {
                        et.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword;
                    }
                    // Puts the caret after the preset text.
                    et.SetSelection(et.Text.Length);
                    et.RequestFocus();
                    AlertDialog ad = new AlertDialog.Builder(Microsoft.Xna.Framework.Game.Activity).Create();//생성
                    ad.SetTitle("Text Input");
                    // Title priority: number boxes always read "Number Input"; otherwise the box's
                    // Name is used if set, else "Text Input".
                    if (tbSender.IsNumber)
                    {
                        ad.SetTitle("Number Input");
                    }
                    else if (!string.IsNullOrEmpty(tbSender.Name))
                    {
                        ad.SetTitle(tbSender.Name);
                    }

                    ad.SetView(et as View);

                    ad.SetButton2(Translation.Trans("Cancel"), delegate //오른버튼
                    {
                    });
                    ad.SetButton(Translation.Trans("OK"), delegate //왼버튼
                    {
                        // Only OK writes back, through SetTypedText; Cancel leaves the TextBox
                        // unchanged.
                        tbSender.SetTypedText(et.Text, null);
                    });
                    ad.Show();
                });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows msg with a single OK button that only dismisses the dialog.
        /// </summary>
        private void MsgBox(string msg, int delay)
        {
            AlertDialog al = new AlertDialog.Builder(this).Create();
            al.SetMessage(msg);
            al.SetButton("OK", delegate
            {
            });
            al.Show();
        }
        /// <summary>
        /// Works like MsgBox, but the caller chooses the button label.
        /// </summary>
        private void MsgBox2(string msg, string btnMsg)
        {
            AlertDialog al = new AlertDialog.Builder(this).Create();
            al.SetMessage(msg);
            al.SetButton(btnMsg, delegate
            {
            });
            al.Show();
        }
        void Activity_KeyPress(object sender, View.KeyEventArgs e)
        {
            if (e.Event.Action == KeyEventActions.Down)
            {
                if (e.KeyCode == Keycode.Back)
                {
                    // Two Back presses less than 1000 ms apart quit. A press at 0 ms arms the
                    // timer and one at 600 ms quits, while one at 1200 ms just re-arms it. The
                    // timer starts at construction, so a Back press within a second of launch also
                    // quits.
                    if (backKeyPressedTime.AddMilliseconds(1000) > DateTime.Now)
                    {
                        g.QuitGame();
                        return;
                    }
                    backKeyPressedTime = DateTime.Now;
                }
            }
            else
            {
                // Non-Down events land here, but only key-up raises InboundCharEvent, passing the
                // key's Unicode value as a char.
                var k = (char)e.Event.UnicodeChar;
                if (e.Event.Action == KeyEventActions.Up)
                {
                    InboundCharEvent?.Invoke(k);
                }
            }

        }
        public void OpenWebPage(string url)
        {
            // ActionView lets the system choose which app handles the parsed URI.
            Android.Net.Uri uri = Android.Net.Uri.Parse(url);
            Intent intent = new Intent(Intent.ActionView, uri);
            StartActivity(intent);
        }
        public static event Action<char> InboundCharEvent;
        public static event Action<Keycode> InboundKeyCodeEvent;
    }
}
