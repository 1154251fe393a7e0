/*
 * Guides the user through sideloading a TWRP file with adb. On load it shows four instruction
 * pictures from the current language's folder. The OK button is enabled only while the checkbox is
 * ticked; it sideloads the path in file through ConnHelper and shows the reply in a command answer
 * window before closing. Two buttons reboot the device into recovery or erecovery without looking
 * at the result.
 */
using MT_Adb;
using MT_FASTBOOT;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Multi_Tool
{
    /// <summary>
    /// Логика взаимодействия для twrpinstr.xaml
    /// </summary>
    public partial class TwrpInstr : Window
    {
        private string culture;
        /// <summary>
        /// Taken from ConnHelper when the window is constructed, so App.connHelper must already
        /// exist.
        /// </summary>
        private ADBUtils ADB = App.connHelper.getAdbInstance();
        private FBUtils FBT = App.connHelper.getFbInstance();

        Utils utils = new Utils();
        /// <summary>
        /// Set by the caller before the OK button is pressed; it is passed to adb as the sideload
        /// path.
        /// </summary>
        public string file;
        public TwrpInstr()
        {
            InitializeComponent();
            // The configured language's name, such as "ru-RU", used as the folder under pic/ for
            // the instruction pictures.
            culture = Multi_Tool.Properties.Settings.Default.DefaultLanguage.Name;
        }
        private void inst_win_ok_btn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            twrpinstr_1.Source = new BitmapImage(new Uri("pack://application:,,,/pic/" + culture + "/TWRP1.jpg"));
            twrpinstr_2.Source = new BitmapImage(new Uri("pack://application:,,,/pic/" + culture + "/TWRP2.jpg"));
            twrpinstr_3.Source = new BitmapImage(new Uri("pack://application:,,,/pic/" + culture + "/TWRP3.jpg"));
            twrpinstr_4.Source = new BitmapImage(new Uri("pack://application:,,,/pic/" + culture + "/TWRP4.jpg"));
        }

        private void twrp_inst_win_ok_btn_Click(object sender, RoutedEventArgs e)
        {
            // file is quoted, so a path with spaces reaches adb as one argument. The call blocks
            // the UI thread until adb exits.
            string res = App.connHelper.executeAdb("sideload \"" + file + "\"");
            // null means the connection check or the adb run failed, and it is shown as a
            // no-connection window.
            if (res != null)
            {

                string ans = utils.ADB_answer_replace(res, "sideload " + file);
                // A recognized reply is shown with its mapped text; any other reply is shown raw
                // under the unprocessable-answer label.
                if (ans != String.Empty)
                {
                    utils.CmdAnswerWindowCreator(utils.ResToCode("i_fb_cmd"), "sideload " + file, ans, utils.ResToCode("i_result_executing_fb_cmd"), utils.ResToCode("i_answer"), true);
                }
                else
                {
                    utils.CmdAnswerWindowCreator(utils.ResToCode("i_fb_cmd"), "sideload " + file, res, utils.ResToCode("i_result_executing_fb_cmd"), utils.ResToCode("i_unprocessable_answer"), true);
                }


            }
            else
            {
                utils.No_conn_win_builder(utils.ResToCode("m_adbconnerror"));
            }

            this.Close();
        }

        private void b_reb2recovery_Click(object sender, RoutedEventArgs e)
        {
            App.connHelper.executeAdb("reboot recovery");
        }

        private void b_reb2erec_Click(object sender, RoutedEventArgs e)
        {
            App.connHelper.executeAdb("reboot erecovery");
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            twrp_inst_win_ok_btn.IsEnabled = true;
        }

        private void CheckBox_Unchecked_1(object sender, RoutedEventArgs e)
        {
            twrp_inst_win_ok_btn.IsEnabled = false;
        }
    }
}
