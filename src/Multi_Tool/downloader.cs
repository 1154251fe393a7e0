/*
 * Downloads one file into a folder through WebClient, showing progress on a WPF ProgressBar and
 * status on a TextBlock. It can then unpack the file as a zip and start a named program in that
 * folder. Download stores its arguments in fields because the completion handler, which runs
 * later, reads them to decide whether to extract and run. If the target file already exists,
 * nothing is fetched or extracted: the program may be started and the callback fires at once. A
 * second Download call on the same instance overwrites that stored state.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;

namespace Multi_Tool
{
    class Downloader
    {
        private bool extractAfterDownload;
        private bool tryRunAfterDownload;
        private string runFileName;

        private Utils utils = new Utils();

        private string downloadDir;
        private Uri downloadLink;
        private ProgressBar progressBar;

        private TextBlock textBlock;

        /// <summary>
        /// Optional callback, invoked when the download completes, fails, or is skipped because the
        /// file already exists.
        /// </summary>
        private Action IsFinished;
        /// <summary>
        /// The ref parameters only pass the controls in; the method never reassigns them.
        /// </summary>
        public void Download(Uri downloadLink, string downloadDir, ref ProgressBar progressBar, bool extractAfterDownload, bool tryRunAfterDownload,
            string runFileName, ref TextBlock textBlock, Action IsFinished)
        {
            this.downloadLink = downloadLink;
            this.downloadDir = downloadDir;
            this.progressBar = progressBar;
            this.textBlock = textBlock;
            this.extractAfterDownload = extractAfterDownload;
            this.tryRunAfterDownload = tryRunAfterDownload;
            this.runFileName = runFileName;

            this.IsFinished = IsFinished;

            Directory.CreateDirectory(downloadDir);

            Console.WriteLine(downloadDir + "/" + this.GetUriFilename());

            // An existing file counts as a finished download. A failed download must therefore
            // delete its partial file.
            if (!File.Exists(downloadDir + "/" + this.GetUriFilename()))
            {
                using (WebClient Client = new WebClient())
                {
                    if (!NetworkInterface.GetIsNetworkAvailable())
                    {
                        MessageBox.Show("нет подключения");
                        Application.Current.MainWindow.Close();
                    }
                    Client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(this.download_ProgressChanged);
                    Client.DownloadFileCompleted += new AsyncCompletedEventHandler(this.download_Completed);
                    textBlock.Text = string.Format("{0} {1}", utils.ResToCode("m_dowloading"), this.GetUriFilename());
                    // Returns at once, and the handlers below run later. WebClient raises them
                    // through the caller's synchronization context, so when Download is called
                    // from the UI thread they can update the controls directly.
                    Client.DownloadFileAsync(downloadLink, downloadDir + "/" + this.GetUriFilename());

                }
            }
            else
            {
                if (this.tryRunAfterDownload)
                {
                    this.RunAdterDownload();
                }
                this.IsFinished?.Invoke();
            }
        }

        void download_ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            try
            {
                this.progressBar.Value = e.ProgressPercentage;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        void download_Completed(object sender, AsyncCompletedEventArgs e)
        {
            // A failed download leaves a partial file, which would block the next try.
            if (e.Error != null)
            {
                File.Delete(this.downloadDir + "/" + this.GetUriFilename());
                progressBar.Value = 0;
                textBlock.Text = string.Format("{0} {1}: {2}", utils.ResToCode("m_dowloading"), this.GetUriFilename(), e.Error.Message);
                this.IsFinished?.Invoke();
                return;
            }
            textBlock.Text = string.Format("{0} {1} {2}", utils.ResToCode("m_dowloading"), this.GetUriFilename(), utils.ResToCode("m_complete"));

            if (this.extractAfterDownload)
            {
                this.ExtractDownloadedFile();
            }
            // Running needs a file name. With null, only the extraction happens.
            if (this.tryRunAfterDownload && this.runFileName != null)
            {
                this.RunAdterDownload();
            }

            this.IsFinished?.Invoke();
        }

        private void ExtractDownloadedFile()
        {
            if (File.Exists(this.downloadDir + "/" + this.GetUriFilename()))
            {
                this.textBlock.Text = string.Format("{0} {1}", utils.ResToCode("m_unpacking"), this.GetUriFilename());

                try
                {
                    // ExtractToDirectory throws IOException when an entry already exists in the
                    // folder. That error is only written to the console, and the status still
                    // reports completion.
                    ZipFile.ExtractToDirectory(this.downloadDir + "/" + this.GetUriFilename(), this.downloadDir);
                }
                catch (IOException ex)
                {
                    Console.WriteLine(ex.Message);
                }

                this.textBlock.Text = string.Format("{0} {1} {2}", utils.ResToCode("m_unpacking"), this.GetUriFilename(), utils.ResToCode("m_complete"));
            }
        }

        private void RunAdterDownload()
        {
            Process process = new Process();
            ProcessStartInfo startInfo = new ProcessStartInfo();
            // The working directory is the download folder, so the started program runs from the
            // folder it was unpacked into.
            startInfo.WorkingDirectory = this.downloadDir + "\\";
            startInfo.FileName = this.downloadDir + "\\" + this.runFileName;
            startInfo.WindowStyle = ProcessWindowStyle.Normal;
            process.StartInfo = startInfo;
            try
            {
                process.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Canceled");
            }
            // Dispose releases only this Process object; the started program keeps running.
            process.Dispose();
            progressBar.Value = 0;
        }

        private string GetUriFilename()
        {
            // For a link ending in /files/tool.zip this returns tool.zip. LocalPath excludes any
            // query string, so a query never becomes part of the name.
            return Path.GetFileName(this.downloadLink.LocalPath);
        }
    }
}
