/*
 * A notice window that shows a label with a message above a row of buttons passed in by the
 * caller, and grows to fit the text. Setting Msg measures the text with the label's font, resizes
 * the window and spreads the buttons across its width. NoticeMsg enables the window, sets the text
 * and plays a sound effect. LoadContent assigns the font that Msg measures with, so Msg should be
 * set only after it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Holdem.Controls;
using Holdem.Collections;

namespace Holdem.UI
{
    internal class DialogWindow : Window
    {
        #region Constructor(생성자)
        public DialogWindow(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont,
            Hashtable htEffect, MainButton[] btnArr)
            : base(dicImage, dicFont, htEffect)
        {
            HasComboBox = false;

            lblMsg = new Label(dicImage, dicFont);
            lblMsg.Location = new Vector2(5, 5);

            this.btnArr = btnArr;

            Controls.Add(lblMsg);
            Controls.AddRange(this.btnArr);
        }
        #endregion

        #region Property
        public string Msg
        {
            get { return msg; }
            set
            {
                msg = value;
                if (lblMsg != null && btnArr != null)
                {
                    lblMsg.Text = msg;
                    lblMsg.Size = new Vector2((int)lblMsg.Font.MeasureString(lblMsg.Text).X,
                        (int)lblMsg.Font.MeasureString(lblMsg.Text).Y);

                    // Width is 300 plus however far the label exceeds 290, and height is 100 plus
                    // its excess over 50; a 350x30 label gives a 360x100 window.
                    Size = new Vector2(300 + (lblMsg.OriginSize.X > 290 ? lblMsg.OriginSize.X - 290 : 0),
                        100 + (lblMsg.OriginSize.Y > 50 ? lblMsg.OriginSize.Y - 50 : 0));

                    for (int i = 0; i < btnArr.Length; i++)
                    {
                        // Each button gets an equal slot and is centred in it: with width 300, two
                        // 100-wide buttons go at x 25 and 175, each shifted by its Center.X. The
                        // row sits at y 60 for the base height and moves lower as the window
                        // grows.
                        float width = OriginSize.X / btnArr.Length;
                        btnArr[i].Location = new Vector2((width - btnArr[i].OriginSize.X) / 2 + i * width + btnArr[i].Center.X, 50 + (OriginSize.Y > 100 ? OriginSize.Y - 100 : 10));
                    }
                }
            }
        }
        #endregion

        #region Method
        public void NoticeMsg(string msg, string effect = "dialog")
        {
            IsEnabled = true;
            Msg = msg;
            PlayEffect(effect);
        }
        #endregion

        #region 등록정보: 그리기 & 로드
        private string msg;

        private readonly Label lblMsg;
        private readonly MainButton[] btnArr;
        #endregion

        public override void LoadContent()
        {
            base.LoadContent();

            lblMsg.Font = dicFont["arial11"];
            lblMsg.Size = new Vector2((int)lblMsg.Font.MeasureString(lblMsg.Text).X,
                        (int)lblMsg.Font.MeasureString(lblMsg.Text).Y);

            // Buttons are scaled to 0.8 before the Msg assignment below lays them out.
            btnArr.ToList().ForEach(b => { b.Scale2 = new Vector2(.8f, .8f); });

            Msg = "Test msg aaaaaaaaaaaaa\r\naaeeeeeee\r\neeeeee\r\neeeeeeeeeee";
        }
    }
}
