/*
 * Dialog that shows a command, its answer and a recognized value, all set through properties
 * before the window loads. OK closes it. The reboot button, unless HideReboot collapsed it, sends
 * a fastboot reboot through App.connHelper and then closes.
 */
using System.Windows;

namespace Multi_Tool
{
    public partial class CmdAnswWindow : Window
    {
        public string InfoType { get; set; }
        public string Cmd { get; set; }
        public string Answer { get; set; }
        public string Recognized { get; set; }
        public bool HideReboot { get; set; }
        public CmdAnswWindow()
        {
            InitializeComponent();
        }

        private void answer_win_ok_btn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Properties are copied into the text blocks only here, so they must be set before the
        /// window is shown; later changes are not displayed.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            cmd_win_textblock.Text = Cmd;
            Answer_win_textblock.Text = Answer;
            recognized_win_textblock.Text = Recognized;
            if (HideReboot)
            {
                answer_win_reboot_btn.Visibility = System.Windows.Visibility.Collapsed;
            }
            win_textblock.Text = InfoType;
        }

        private void answer_win_reboot_btn_Click(object sender, RoutedEventArgs e)
        {
            App.connHelper.executeFastboot("reboot");
            Close();
        }
    }

}
