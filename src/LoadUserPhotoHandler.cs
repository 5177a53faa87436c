/*
 * Delegate for an event that carries only its sender, no arguments.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Graphics;

namespace Holdem
{
    delegate void LoadUserPhotoHandler(object sender);
}
