/*
 * Window that displays a block of log text and hides when closed instead of closing.
 */
using System.Windows;
using System.Windows.Controls;

namespace telverio.helper.UI
{
    /// <summary>
    /// Interaction logic for LogWindow.xaml
    /// </summary>
    public partial class LogWindow : Window
    {
        public LogWindow()
        {
            InitializeComponent();
            // Cancelling the close and hiding keeps this instance usable, so it can be shown
            // again.
            Closing += (s, e) =>
            {
                e.Cancel = true;
                Hide();
            };
        }

        public void SetLogs(string logs)
        {
            // Each call replaces the whole text.
            LogsViewer.Text = logs;
        }

    }
}
