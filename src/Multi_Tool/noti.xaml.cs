/*
 * Shows the unlock code, serial number and local key path that the caller sets through UNK, SN and
 * FILE before showing the window. The text is built from localized strings looked up through
 * Utils, and the second line appears only when FILE is not empty.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Shell;

namespace Multi_Tool
{
    /// <summary>
    /// Логика взаимодействия для noti.xaml
    /// </summary>
    public partial class Noti : Window
    {
        public String SN { get; set; }
        public String UNK { get; set; }
        public String FILE { get; set; }
        public Noti()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Runs each time the window is activated, so values changed while it is open show on the
        /// next activation.
        /// </summary>
        private void Window_Activated(object sender, EventArgs e)
        {
            Utils utils = new Utils();
            NoteTextBlock.Text = String.Format("{0} '{1}' {2} {3} '{4}' ", utils.ResToCode("i_YourUnlockCode"), UNK,utils.ResToCode("i_HBSuccessfullyAdded2TeamMTCloud"), utils.ResToCode("i_ItCorresponds2UrSN"), SN, FILE);
            if (!String.IsNullOrEmpty(FILE))
            {
                NoteTextBlock2.Text = String.Format("{0}: '{1}'", utils.ResToCode("i_AlsoUrKeyIsStoredLocallyPath"), FILE);
            }
        }
    }
}
