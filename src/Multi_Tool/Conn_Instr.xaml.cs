/*
 * Shows connection instructions, with four pictures chosen by the saved default language, and lets
 * the user fetch and start a driver installer. The driver button hands the whole job to
 * Downloader. Downloader saves the archive under ./Drivers, unpacks it and starts DriverSetup.exe.
 * The local progress and completion handlers and Runner follow a similar path against a fixed
 * ./Drivers/Drivers.zip name.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Windows;
using System.Windows.Media.Imaging;
using Multi_Tool.Properties;

namespace Multi_Tool
{
    public partial class ConnInstr : Window
    {
        /// <summary>
        /// Read once in the constructor, so changing the language while this window is open does
        /// not change its pictures.
        /// </summary>
        private string culture;
        public ConnInstr()
        {
            InitializeComponent();
            culture = Settings.Default.DefaultLanguage.Name;

        }

        private void inst_win_ok_btn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            instr_1.Source = new BitmapImage(new Uri(string.Format("{0}{1}{2}", "pack://application:,,,/pic/", culture, "/im-1.png")));
            instr_2.Source = new BitmapImage(new Uri(string.Format("{0}{1}{2}", "pack://application:,,,/pic/", culture, "/im-2.png")));
            instr_3.Source = new BitmapImage(new Uri(string.Format("{0}{1}{2}", "pack://application:,,,/pic/", culture, "/im-3.png")));
            instr_4.Source = new BitmapImage(new Uri(string.Format("{0}{1}{2}", "pack://application:,,,/pic/", culture, "/im-4.png")));
        }

        private void inst_win_driver_btn_Click(object sender, RoutedEventArgs e)
        {
            // The archive is saved in ./Drivers under the last segment of the URL path, then
            // extracted there, and DriverSetup.exe is started. No callback is passed for the end.
            new Downloader().Download(new Uri(Settings.Default.ServerUrl + "oth/DRV/Huawei_Driver.zip"), "./Drivers", ref download_progress_bar, true, true, "DriverSetup.exe", ref download_status_textblock, null);
        }

        void download_ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            try
            {
                download_progress_bar.Value = e.ProgressPercentage;

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

        }
        void download_Completed(object sender, AsyncCompletedEventArgs e)
        {

            // The bar is reset so that a later try starts from zero.
            if (e.Error != null)
            {
                File.Delete("./Drivers/Drivers.zip");
                download_progress_bar.Value = 0;
                MessageBox.Show(e.Error.ToString());
                return;
            }
            Runner();

        }

        void Runner()
        {
            try
            {
                // Extraction is skipped once DriverSetup.exe exists, because ExtractToDirectory
                // throws when a file it would write is already there.
                if (File.Exists("./Drivers/DriverSetup.exe") == false) ZipFile.ExtractToDirectory("./Drivers/Drivers.zip", "./Drivers");
                Process.Start(@".\Drivers\DriverSetup.exe");
            }
            catch (Exception ex)
            {
                download_progress_bar.Value = 0;
                MessageBox.Show(ex.ToString());
            }

        }

    }
}
