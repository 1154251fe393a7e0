/*
 * Owns one adb and one fastboot wrapper and serializes command execution through them. Start
 * creates a timer that probes either adb or fastboot every second, chosen by useFastboot, and
 * stores the result for getConnection. executeAdb and executeFastboot take a flag with
 * Interlocked.Exchange and re-check the connection. They then run the command and return its
 * output, or null on any failure, releasing the flag in finally.
 */
using MT_Adb;
using MT_FASTBOOT;
using System;
using System.Threading;

namespace Multi_Tool
{
    public class ConnHelper
    {
        private const int UPDATE_INTERVAL = 1000;
        private System.Timers.Timer updateTimer;
        private bool useFB = false;
        private ADBUtils adbUtils;
        private FBUtils fbUtils;
        private bool timeStarted = false;
        /// <summary>
        /// 0 when free and 1 while an execute method holds it; it is set to 1 with
        /// Interlocked.Exchange and reset to 0 by a plain write.
        /// </summary>
        private int executeInProgress = 0;
        /// <summary>
        /// -1 until the first timer tick, then the latest state from the probed wrapper's
        /// ConnState.
        /// </summary>
        private int deviceConnectState = -1;

        public ConnHelper()
        {
            adbUtils = new ADBUtils("./Tools/adb.exe");
            fbUtils = new FBUtils("./Tools/fastboot.exe");
        }
        /// <summary>
        /// Returns a reference to the field itself; callers that store it in a plain variable keep
        /// only the object reference.
        /// </summary>
        public ref ADBUtils getAdbInstance()
        {
            return ref adbUtils;
        }
        public ref FBUtils getFbInstance()
        {
            return ref fbUtils;
        }
        /// <summary>
        /// Repeated calls while running do nothing; Elapsed runs on a thread-pool thread, not the
        /// UI thread.
        /// </summary>
        public void Start()
        {
            if (!timeStarted)
            {
                updateTimer = new System.Timers.Timer(UPDATE_INTERVAL);
                updateTimer.Elapsed += checkConnectionTimer;
                updateTimer.Enabled = true;
                timeStarted = true;
            }
        }
        public void Stop()
        {
            if (timeStarted)
            {
                updateTimer.Enabled = false;
                updateTimer.Stop();
                timeStarted = false;
            }
        }
        private void checkConnectionTimer(System.Object source, System.Timers.ElapsedEventArgs e)
        {
            if (useFB)
            {
                deviceConnectState = checkFBConnection();
            }
            else
            {
                deviceConnectState = checkADBConnection();
            }
        }
        public string executeAdb(string command)
        {
            try
            {
                // Retries every 500 ms until the flag was 0, so concurrent callers run one at a
                // time, and a waiting caller can block here for another caller's whole command.
                while (Interlocked.Exchange(ref executeInProgress, 1) == 1)
                {
                    Thread.Sleep(500);
                }

                // Runs adb get-state before the command, so each call starts two adb processes.
                // Any state other than 1 returns null without running the command.
                if (checkADBConnection() == 1)
                {
                    if (adbUtils.Execute(command) == 1)
                    {
                        return adbUtils.GetResult();
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception er)
            {
                Console.WriteLine(er.Message);
                return null;
            }
            finally
            {
                executeInProgress = 0;
            }
        }
        public string executeFastboot(string command)
        {
            try
            {
                while (Interlocked.Exchange(ref executeInProgress, 1) == 1)
                {
                    Thread.Sleep(500);
                }

                // A null command throws here and is caught, returning null.
                if (checkFBConnection() == 1 && command.Length > 0)
                {
                    if (fbUtils.Execute(command) == FBUtils.ReturnCodes.COMMAND_SUCCESS)
                    {
                        return fbUtils.GetResult();
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception er)
            {
                Console.WriteLine(er.Message);
                return null;
            }
            finally
            {
                executeInProgress = 0;
            }
        }
        public int checkADBConnection()
        {
            return adbUtils.ConnState();
        }
        public int checkFBConnection()
        {
            return fbUtils.ConnState();
        }

        public void useFastboot(bool b)
        {
            useFB = b;
        }
        public int getConnection()
        {
            return deviceConnectState;
        }
    }
}
