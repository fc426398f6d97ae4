/*
 * Static helpers that build a MessageBoxWindow with the given text and title, keep it above other
 * windows, and show it modally, so each call blocks until the user closes it.
 */
namespace DB.CustomControls
{
    public static class MsgBox
    {
        /// <summary>
        /// Uses the fixed title "Uwaga" when no title is given.
        /// </summary>
        public static void Show(string text)
        {
            var msgWindow = new MessageBoxWindow
            {
                Title = "Uwaga",
                Message = {Text =text},
                Topmost = true
            };
            msgWindow.ShowDialog();
        }
        public static void Show(string text, string title)
        {
            var msgWindow = new MessageBoxWindow
            {
                Title = title,
                Message = { Text = text },
                Topmost = true
            };
            msgWindow.ShowDialog();
        }
        public static void Show(string text, string title, MsgBoxIcon ico)
        {
            var msgWindow = new MessageBoxWindow
            {
                Title = title,
                Message = { Text = text },
                Topmost = true
            };
            msgWindow.ShowDialog();
        }
    }
}
