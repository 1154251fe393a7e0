/*
 * Runs a list of fastboot commands in order through the shared fastboot wrapper and reports on
 * them through optional callbacks set by the chained Add methods. Each command is announced to the
 * progress callback, executed, and its output mapped to a message by Utils.FB_answer_replace.
 * Failures go to the error callback, and the loop moves on to the next command. A beep and the end
 * callback follow the last command.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Multi_Tool
{
    class Flasher
    {
        private Action startAction;
        private Action endAction;
        private Action<String> progressAction;
        private Action<String> errorAction;

        private Utils utils = new Utils();

        public void Run(List<String> flashCommands)
        {
            // A null list skips everything, including the start and end callbacks and the beep.
            if (flashCommands != null)
            {
                // starting method
                CallStartAction();

                string result;
                foreach (String command in flashCommands)
                {
                    CallProgressAction(command);
                    MT_FASTBOOT.FBUtils fbUtils = App.connHelper.getFbInstance();
                    int exRes = fbUtils.Execute(command);
                    // Only EXECUTE_ERROR counts as a failure to run; the output of a command that
                    // ran is judged afterwards.
                    if (exRes == MT_FASTBOOT.FBUtils.ReturnCodes.EXECUTE_ERROR)
                    {
                        CallErrorAction("Error#2");
                        continue;
                    }
                    result = fbUtils.GetResult();

                    if (result != null)
                    {
                        string ans = utils.FB_answer_replace(result, command);
                        // An unrecognized reply, or one mapped to the locked-bootloader message,
                        // is shown raw before Error#1, so the user sees the exact fastboot text.
                        if ((ans == String.Empty) || (ans == utils.ResToCode("i_FRP_Phone_Finder_or_boot_is_locked")))
                        {
                            CallProgressAction(result);
                            CallErrorAction("Error#1");
                            continue;
                        }
                        else
                        {
                            CallProgressAction(ans);
                        }
                    }
                }
                //end of method
                CallEndAction();

                System.Media.SystemSounds.Beep.Play();
            }
        }

        private void CallStartAction()
        {
            if (startAction != null)
            {
                startAction();
            }
        }

        private void CallProgressAction(String message)
        {
            if (progressAction != null)
            {
                progressAction(message);
            }
        }
        private void CallErrorAction(String message)
        {
            if (errorAction != null)
            {
                errorAction(message);
            }
        }

        private void CallEndAction()
        {
            if (endAction != null)
            {
                endAction();
            }
        }

        /// <summary>
        /// Each Add method replaces any earlier callback of its kind and returns this, as in new
        /// Flasher().AddStartAction(a).AddEndAction(b).Run(list).
        /// </summary>
        public Flasher AddStartAction(Action action)
        {
            this.startAction = action;
            return this;

        }

        public Flasher AddProgressAction(Action<String> action)
        {
            this.progressAction = action;
            return this;

        }

        public Flasher AddErrorAction(Action<String> action)
        {
            this.errorAction = action;
            return this;

        }

        public Flasher AddEndAction(Action action)
        {
            this.endAction = action;
            return this;
        }
    }
}
