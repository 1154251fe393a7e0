/*
 * Warns that no connection is available. The learn button opens the instructions window, owned by
 * the main window and kept out of the taskbar, then closes this warning.
 */
using System.Windows;

namespace Multi_Tool
{
    public partial class NoConn : Window
    {
        public NoConn()
        {
            InitializeComponent();
        }
        private void answer_win_ok_btn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void warn_win_learn_btn_Click(object sender, RoutedEventArgs e)
        {
            ConnInstr instr = new ConnInstr()
            {
                ShowInTaskbar = false,
                Owner = Application.Current.MainWindow,
            };
            instr.Show();
            Close();
        }
    }
}
