/*
 * Modal message window that closes on OK and grows its height to fit the message text.
 */
using System.Windows;
using System.Windows.Controls;

namespace DB.CustomControls
{
    /// <summary>
    /// Logika interakcji dla klasy MessageBoxWindow.xaml
    /// </summary>
    public partial class MessageBoxWindow
    {
        public MessageBoxWindow()
        {
            InitializeComponent();
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Message_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Adds a fixed 120 to the text's height, so a 200-high message gives a 320-high
            // window.
            this.Height = Message.ActualHeight + 120;
        }
    }
}
