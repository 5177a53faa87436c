namespace Holdem.UI.Text
{
    /// <summary>
    /// "text".Trans(): Translation.Trans as a string extension.
    /// </summary>
    static class StringExtension
    {
        public static string Trans(this string msg)
        {
            return Translation.Trans(msg);
        }
    }
}
