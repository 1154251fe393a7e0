/*
 * Checks for files and downloads them over HTTP with WebClient. Each public method first tests for
 * a network interface. Without one, it shows a message, closes the main window through the
 * dispatcher and aborts the calling thread, so nothing after that runs. FilesChecker lists which
 * names from a remote comma-separated index are missing locally. The two download methods save
 * files under a folder after LocalPath has confirmed that the name stays inside it. lastResult
 * becomes "ok" only after a download call returns without an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows;

namespace MT_files_downloader
{
    class FileCHDWL
    {
        private string lastResult;
        public List<string> FilesChecker(string filepath, string folder)
        {
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                MessageBox.Show("no internet connection");
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Application.Current.MainWindow.Close();
                });
                Thread.CurrentThread.Abort();
            }
            WebClient client = new WebClient();
            List<string> result = new List<string>();
            // The index is split on commas as is, so spaces or line ends around names stay part of
            // each name. folder is joined by plain concatenation and needs its trailing separator.
            foreach (string file in client.DownloadString(filepath).Split(',')) {
                if (!File.Exists(folder + file))
                {
                    result.Add(file);
                }
            }


            return result;
        }
        public void FilesDownloader(string flspath, string flname, string folder)
        {
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                MessageBox.Show("no internet connection");
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Application.Current.MainWindow.Close();
                });
                Thread.CurrentThread.Abort();
            }
            WebClient client = new WebClient();
            client.DownloadFile(flspath, LocalPath(folder, flname));
            lastResult = "ok";
        }
        public void FileDownloader(string flpath, string flname, string fileto)
        {
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                MessageBox.Show("no internet connection");
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Application.Current.MainWindow.Close();
                });
                Thread.CurrentThread.Abort();
            }

            if (!File.Exists(flpath + flname))
            {
                WebClient client = new WebClient();
                client.DownloadFile(flpath + flname, LocalPath(fileto, flname));
            }
            lastResult = "ok";
        }
        /// <summary>
        /// Resolves folder+name and requires it to lie under folder's own directory. For folder
        /// "Tools/" the base is the full path of "Tools", so name "a.img" passes and "../a.img"
        /// throws ArgumentException. The unresolved folder+name is returned.
        /// </summary>
        private static string LocalPath(string folder, string name)
        {
            string baseDir = Path.GetDirectoryName(Path.GetFullPath(folder + "_"));
            string fullPath = Path.GetFullPath(folder + name);
            string prefix = baseDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("File name points outside the target folder: " + name);
            }
            return folder + name;
        }
        public string GetResult()
        {
            return lastResult;
        }
    }
}
