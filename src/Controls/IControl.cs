/*
 * Declares the mouse and plain event delegate types and the properties every control exposes for
 * naming, parenting, placement, scale, text, image, color and enabled or visible state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Holdem.Controls
{
    delegate void MouseEventHandler(object sender, MouseEventArgs e);
    delegate void VoidEventHandler(object sender);

    interface IControl
    {
        string Name { get; set; }
        IControl Parent { get; set; }
        Vector2 Location { get; set; }
        Vector2 Pos { get; set; }
        Vector2 Center { get; set; }
        Rectangle Rect { get; set; }
        Vector2 Size { get; set; }
        Vector2 Scale3 { get; set; }
        string Text { get; set; }
        Texture2D Image { get; set; }
        Color BackColor { get; set; }
        bool IsEnabled { get; set; }
        bool IsVisible { get; set; }
    }
}
