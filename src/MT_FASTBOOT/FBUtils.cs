/*
 * Wraps a fastboot executable in the same way as the adb wrapper: each Execute rechecks the
 * executable through Init, then starts the one reused Process with the command as its arguments
 * and stores its text in lastResult. Unlike the adb wrapper, it redirects both streams. It keeps
 * standard output only for commands containing "devices" and standard error for all others.
 * ConnState runs "devices", sets the connection state and caches the serial that GetSN returns, so
 * GetSN reflects only the most recent ConnState call.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;

namespace MT_FASTBOOT
{
    public class FBUtils
    {
        /// <summary>
        /// Public so that callers such as the flasher can compare Execute results by name; positive
        /// values mean success and negative values failure.
        /// </summary>
        public static class ReturnCodes
        {
            public const int COMMAND_SUCCESS = 1;
            public const int INIT_SUCCESS = 2;

            public const int EMPTY_COMMAND = -1;
            public const int EXECUTE_ERROR = -2;
            public const int FB_PATH_CANT_EXIST = -3;
        }

        private string fbLocation;
        private Process process;
        private ProcessStartInfo startInfo;
        private string lastResult;
        private bool initDone = false;
        /// <summary>
        /// Serial from the last ConnState that got output. It is empty until then and keeps its old
        /// value when later replies are empty.
        /// </summary>
        private string devsn = "";
        private int cstate = 0;
        public FBUtils(string FBLocation = "./Tools/fastboot.exe")
        {
            this.fbLocation = FBLocation;
            this.process = new Process();
            this.startInfo = new ProcessStartInfo();
        }

        public int Init(bool CreateNoWindow = true, bool UseShellExecute = false, bool RedirectStandardOutput = true, bool RedirectStandardError = true)
        {
            this.startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            this.startInfo.CreateNoWindow = CreateNoWindow;
            this.startInfo.UseShellExecute = UseShellExecute;
            this.startInfo.RedirectStandardOutput = RedirectStandardOutput;
            this.startInfo.RedirectStandardError = RedirectStandardError;
            try
            {
                if (File.Exists(this.fbLocation))
                {
                    this.startInfo.FileName = this.fbLocation;
                    return ReturnCodes.INIT_SUCCESS;
                }
                else
                {
                    return ReturnCodes.FB_PATH_CANT_EXIST;
                }
            }
            catch (Exception)
            {
                return ReturnCodes.FB_PATH_CANT_EXIST;
            }
        }

        public int Execute(string command)
        {
            // initDone is never set, so the executable's existence is rechecked before every
            // command.
            if (!this.initDone)
            {
                if (this.Init(true, false, true, true) != ReturnCodes.INIT_SUCCESS)
                {
                    return ReturnCodes.EXECUTE_ERROR;
                }
            }
            if (command == null || command.Equals(""))
            {
                return ReturnCodes.EMPTY_COMMAND;
            }
            else
            {
                try
                {
                    this.startInfo.Arguments = command;
                    this.process.StartInfo = this.startInfo;
                    this.process.Start();
                    // This is a substring match, so any command text containing "devices" is read
                    // from standard output.
                    if (command.Contains("devices"))
                    {
                        this.lastResult = this.process.StandardOutput.ReadToEnd();
                    }
                    else
                    {
                        this.lastResult = this.process.StandardError.ReadToEnd();
                    }
                    return ReturnCodes.COMMAND_SUCCESS;
                }
                catch (Exception)
                {
                     return ReturnCodes.EXECUTE_ERROR;
                }
            }
        }

        public string GetResult()
        {
            return this.lastResult;
        }
        /// <summary>
        /// Returns -1 when "devices" cannot run and 0 when it runs but prints nothing. It returns 1
        /// for any output, and then also updates devsn.
        /// </summary>
        public int ConnState()
        {
            this.cstate = 0;

            if (Execute("devices") > 0)
            {

                string res = GetResult();
                if (res != "")
                {

                    try
                    {
                        // Takes what comes before the first tab as the serial, e.g.
                        // "ABCDEF0123456789\tfastboot" gives "ABCDEF0123456789". Output with no
                        // tab throws, and the trimmed whole reply is used instead.
                        this.devsn = res.Substring(0, res.IndexOf('\t'));
                        this.cstate = 1;
                    }
                    catch
                    {
                        this.devsn = res.Trim();
                        this.cstate = 1;
                    }
                }
            }
            else
            {
                this.cstate = -1;
            }
            return this.cstate;
        }
        /// <summary>
        /// Returns the cached serial without running fastboot; ConnState must run first to refresh
        /// it.
        /// </summary>
        public string GetSN()
        {
            return devsn;
        }
    }
}
