/*
 * Holds UI helpers shared by the windows. It looks up localized strings from application
 * resources, builds the no-connection and command-answer windows, maps raw fastboot, adb and
 * property replies to messages, and writes text files. The mappers scan the input for known
 * phrases and return a message, or a default when nothing matches, which callers use to tell
 * recognized replies from unrecognized ones.
 */
using Multi_Tool;
using Multi_Tool.Properties;
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Management;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;

class Utils
{
    /// <summary>
    /// Returns null when the key is not in the resources; a value that is not a string makes the
    /// cast throw.
    /// </summary>
    public string ResToCode(string resString)
    {
        return  (string)Application.Current.Resources[resString];
    }
    public string FirstCharToUpper(string input)
    {
        string str = ResToCode(input);
        // For a resource holding "bootloader" the result is "Bootloader"; a missing key or an
        // empty string throws.
        if (String.IsNullOrEmpty(str))
            throw new ArgumentException("ARGH!");
        return str.First().ToString().ToUpper() + str.Substring(1);
    }
    /// <summary>
    /// The window is modeless and owned by the main window, so it stays above that window and
    /// closes with it.
    /// </summary>
    public void No_conn_win_builder(string Win_tit)
    {
        NoConn Win = new NoConn
        {
            ShowInTaskbar = false,
            Owner = Application.Current.MainWindow,
            Title = Win_tit
        };
        Win.Show();
    }

    public void CmdAnswerWindowCreator(string info, string cmd, string answer, string title, string recognized, bool HideReboot)
    {

        CmdAnswWindow Win = new CmdAnswWindow
        {
            ShowInTaskbar = false,
            Owner = Application.Current.MainWindow,
            Title = title,
            Recognized = recognized,
            Cmd = cmd,
            Answer = answer,
            HideReboot = HideReboot,
            InfoType = info
        };
        Win.Show();
    }

    /// <summary>
    /// The checks run in order and each match overwrites the previous one, so the last matching
    /// phrase wins. A reply with both "rebooting" and "USER LockState: UNLOCKED" yields
    /// i_bootlisunlocked. It returns an empty string when nothing matches.
    /// </summary>
    public string FB_answer_replace(string input, string cmd)
    {
        string g_answer = String.Empty;
        if (input.Contains("rebooting"))
            g_answer = ResToCode("i_rebooting");

        if (input.Contains("already fastboot unlocked"))
            g_answer = ResToCode("i_allreadyunld");

        if (input.Contains("USER LockState: LOCKED"))
            g_answer = ResToCode("i_bootlislocked");

        if (input.Contains("USER LockState: RELOCKED"))
            g_answer = ResToCode("i_bootlisrelocked");

        if (input.Contains("USER LockState: UNLOCKED"))
            g_answer = ResToCode("i_bootlisunlocked");

        if (input.Contains("root type is risk"))
            g_answer = ResToCode("i_cantlock");

        // The same reply maps to unlock or relock success depending on whether cmd contains
        // "unlock" or "relock".
        if (input.Contains("The device will reboot and do factory reset") && input.Contains("OKAY") && cmd.Contains("unlock"))
            g_answer = ResToCode("i_unlock_ok");

        if (input.Contains("The device will reboot and do factory reset") && input.Contains("OKAY") && cmd.Contains("relock"))
            g_answer = ResToCode("i_relock_ok");

        if (input.Contains("remote: You choose not to unlock the phone"))
            g_answer = ResToCode("i_unlock_no");

        if (input.Contains("remote: You choose not to lock the phone"))
            g_answer = ResToCode("i_relock_no");

        // Flash results need exactly "\r\n" between the writing line and OKAY; a reply with other
        // line ends is not recognized.
        if (input.Contains("writing 'boot'...\r\nOKAY"))
            g_answer = ResToCode("i_boot_ok");

        if (input.Contains("writing 'recovery'...\r\nOKAY"))
            g_answer = ResToCode("i_recovery_ok");

        if (input.Contains("writing 'recovery2'...\r\nOKAY"))
            g_answer = ResToCode("i_recovery2_ok");

        if (input.Contains("writing 'cust'...\r\nOKAY"))
            g_answer = ResToCode("i_cust_ok");

        if (input.Contains("writing 'system' 5/5...\r\nOKAY"))
            g_answer = ResToCode("i_system_ok");

        if (input.Contains("writing 'system' 4/4...\r\nOKAY"))
            g_answer = ResToCode("i_system_ok");

        if (input.Contains("writing 'system' 3/3...\r\nOKAY"))
            g_answer = ResToCode("i_system_ok");

        if (input.Contains("writing 'system' 6/6...\r\nOKAY"))
            g_answer = ResToCode("i_system_ok");

        if (input.Contains("writing 'system' 7/7...\r\nOKAY"))
            g_answer = ResToCode("i_system_ok");

        if (input.Contains("FAILED (remote: partition error)"))
            g_answer = ResToCode("i_partition_error");

        if (input.Contains("FAILED (remote: Command not allowed)"))
            g_answer = ResToCode("i_FRP_Phone_Finder_or_boot_is_locked");

        if (input.Contains("FAILED (remote: stat not match)"))
            g_answer = ResToCode("i_FRP_Phone_Finder_or_boot_is_locked");

        return g_answer;
    }

    public string ADB_answer_replace(string input, string cmd)
    {
        string g_answer = String.Empty;
        // Only a finished push to /storage/emulated/0/ is recognized, and the result is a fixed
        // literal rather than a resource lookup.
        if (input.Contains("[100%] /storage/emulated/0/"))
            g_answer = "Отправлено";

        return g_answer;
    }

    /// <summary>
    /// Strips leading '[' characters and surrounding whitespace, then maps "1" to Unlocked, "0" to
    /// Locked, GREEN to Locked and ORANGE to Unlocked; any "dd" wins because it is checked last.
    /// For example, "[ORANGE]" becomes "ORANGE]", which gives Unlocked. The default is the string
    /// "null".
    /// </summary>
    public string Prop_answer_replace(string input, string cmd)
    {
        string g_answer = "null";
        input = input.TrimStart(new char[] { '[' }).Trim();
        if (input.Equals("1"))
            g_answer = "Unlocked";

        if (input.Equals("0"))
            g_answer = "Locked";

        if (input.Contains("GREEN"))
            g_answer = "Locked";

        if (input.Contains("ORANGE"))
            g_answer = "Unlocked";

        if (input.Contains("dd"))
            g_answer = ResToCode("i_FRP_Phone_Finder_or_boot_is_locked");

        return g_answer;
    }
    /// <summary>
    /// When true, the file is replaced with the UTF-8 bytes of stream, and GetBytes adds no byte
    /// order mark. When false, one line "time: text" is appended with a newline, and the file is
    /// created if it is missing.
    /// </summary>
    public void FileWriter(bool ToFileCreate, string stream, string filepath)
    {
        if (ToFileCreate == true)
        {
            using (FileStream fs = File.Create(filepath))
            {
                Byte[] title = new UTF8Encoding(true).GetBytes(stream);
                fs.Write(title, 0, title.Length);
            }
        }
        else
        {
            stream = string.Format("{0}: {1}{2}", System.DateTime.Now.ToString(), stream, System.Environment.NewLine);
            File.AppendAllText(filepath, stream, Encoding.UTF8);
        }
    }
}
