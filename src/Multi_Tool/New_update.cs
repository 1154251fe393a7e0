/*
 * Window that announces an available update. It fills its text from localized strings and NewVER,
 * and its button launches updater_mt.exe and then kills the current process.
 */
using System;
using System.Windows;
using System.Diagnostics;


namespace Multi_Tool
{
    public partial class New_update : Window
    {
        public string NewVER { get; set; }

        public New_update()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {


            // If Process.Start throws, for example when the updater is missing, Kill is skipped
            // and the exception is swallowed, so the app keeps running.
            try
            {

                Process.Start("updater_mt.exe");
                Process.GetCurrentProcess().Kill();
            }
            catch (Exception) { }

        }

        /// <summary>
        /// Activated fires each time the window gains focus, so the text is rebuilt on every
        /// activation.
        /// </summary>
        private void Window_Activated(object sender, EventArgs e)
        {
            Utils utils = new Utils();
            TextBlock1.Text = utils.ResToCode("t_newupdatfound") + " " + NewVER + Environment.NewLine + utils.ResToCode("t_appwillupdetenrestat");
        }
    }
}
