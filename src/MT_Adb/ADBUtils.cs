/*
 * Wraps an adb executable and runs one command at a time through it, keeping the last captured
 * standard output for GetResult. Execute calls Init before each command to point the shared
 * ProcessStartInfo at the executable, then starts the single reused Process with the command as
 * its arguments and blocks while reading all of its output. ConnState and GetSN are built on
 * Execute and read lastResult afterwards. Results are integer codes in which positive values mean
 * success and negative values mean failure, which is why callers test "> 0".
 */
using System;
using System.Diagnostics;
using System.IO;

namespace MT_Adb
{
    public class ADBUtils
    {
        private static class ReturnCodes
        {
            public const int COMMAND_SUCCESS = 1;
            public const int INIT_SUCCESS = 2;

            public const int EMPTY_COMMAND = -1;
            public const int EXECUTE_ERROR = -2;
            public const int ADB_PATH_CANT_EXIST = -3;
        }
        private string adbLocation;
        private Process process;
        private ProcessStartInfo startInfo;
        /// <summary>
        /// The last command's standard output, or "error" when that output was empty; null until a
        /// command has run and left unchanged by failed or empty commands.
        /// </summary>
        private string lastResult;
        private bool initDone = false;
        private int cstate = 0;
        private string devsn = "";
        public ADBUtils(string adbLocation = "./Tools/adb.exe")
        {
            this.adbLocation = adbLocation;
            this.process = new Process();
            this.startInfo = new ProcessStartInfo();
        }

        public int Init(bool CreateNoWindow = true, bool UseShellExecute = false, bool RedirectStandardOutput = true, bool RedirectStandardError = false)
        {
            this.startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            this.startInfo.CreateNoWindow = CreateNoWindow;
            this.startInfo.UseShellExecute = UseShellExecute;
            this.startInfo.RedirectStandardOutput = RedirectStandardOutput;
            this.startInfo.RedirectStandardError = RedirectStandardError;
            try
            {
                if (File.Exists(this.adbLocation))
                {
                    this.startInfo.FileName = this.adbLocation;
                    return ReturnCodes.INIT_SUCCESS;
                }
                else
                {
                    return ReturnCodes.ADB_PATH_CANT_EXIST;
                }
            }
            catch (Exception)
            {
                return ReturnCodes.ADB_PATH_CANT_EXIST;
            }
        }

        public int Execute(string command)
        {
            // initDone is never set, so the executable's existence is rechecked before every
            // command.
            if (!this.initDone)
            {
                if (this.Init(true, false, true, false) != ReturnCodes.INIT_SUCCESS)
                {
                    return ReturnCodes.EXECUTE_ERROR;
                }
            }
            // A null or empty command returns EMPTY_COMMAND before any process starts.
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
                    // ReadToEnd blocks until adb closes its output, so a long-running command
                    // holds the caller for its full length.
                    string std_res = this.process.StandardOutput.ReadToEnd();
                    // Empty output is stored as "error" so that ConnState treats a silent reply as
                    // not connected; the return code is still COMMAND_SUCCESS.
                    if (std_res.Equals(""))
                    {
                        this.lastResult = "error";
                    }
                    else
                    {
                        this.lastResult = std_res;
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
        /// Returns 1 when the get-state reply lacks "error", and 0 when adb cannot run or replies
        /// "error" or nothing. It returns -1 when the reply announces that the daemon is being
        /// started; that check runs last, so it overrides a 1.
        /// </summary>
        public int ConnState()
        {
            this.cstate = 0;

            if (Execute("get-state") > 0)
            {
                string res = GetResult();

                if (!res.Contains("error"))
                {
                    this.cstate = 1;
                }
                if (res.Contains("daemon not running. starting it now on port"))
                {
                    this.cstate = -1;
                }
            }

            return this.cstate;
        }

        /// <summary>
        /// Runs get-serialno on every call and caches the serial in devsn.
        /// </summary>
        public string GetSN()
        {
            // When adb cannot run, the serial is "error", as for a reply with no output.
            string res = Execute("get-serialno") > 0 ? GetResult() : "error";
            try
            {
                // The first line, or the trimmed whole reply when it has no line end. An "error"
                // reply from Execute becomes the serial "error".
                this.devsn = res.Substring(0, res.IndexOf('\n')).Trim();
            }
            catch
            {
                this.devsn = res.Trim();
            }
            return devsn;
        }
    }
}
