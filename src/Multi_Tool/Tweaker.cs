/*
 * Window of device-settings tweaks. Each button handler passes a settings namespace, key and value
 * to one of two shared routines that run adb shell settings commands through App.connHelper. A
 * routine checks the connection and reads the current value. It then asks the user to confirm in a
 * dialog whose choice lands in the result field, writes or deletes the key, reads it back to
 * report the new value, and can reboot the device afterwards. Two other handlers grant
 * WRITE_SECURE_SETTINGS to fixed packages through a separate adb instance.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MT_Adb;


namespace Multi_Tool
{
    public partial class Tweaker : Window
    {
        readonly Utils utils = new Utils();
        /// <summary>
        /// Field initializers run before the constructor, so App.connHelper must already exist when
        /// this window is created; both instances are taken from it at that moment.
        /// </summary>
        readonly MT_Adb.ADBUtils ADB = App.connHelper.getAdbInstance();
        readonly MT_FASTBOOT.FBUtils FBT = App.connHelper.getFbInstance();        
        public Tweaker()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Set only by MessageWarn and MessageWarnDel. The command methods read it right afterwards,
        /// when the current value was read, to decide whether to write.
        /// </summary>
        private MessageBoxResult result;
        /// <summary>
        /// Last index picked in the rotation combo box. It stays 0 until a selection is made and
        /// becomes -1 if the selection is cleared.
        /// </summary>
        private int value;
        /// <summary>
        /// Set by the rotation combo box and the player text box. Each Apply button sends its own
        /// control's value instead.
        /// </summary>
        private string argument;
        private string fbline1;
        private string fbline2;
        /// <summary>
        /// Shown whenever an adb read in the routines below returns null.
        /// </summary>
        public void MessageError()
        {
            MessageBox.Show(utils.ResToCode("m_mb_errortotal"));
        }
        /// <summary>
        /// Builds text of the current value followed by the proposed value and a question mark; for
        /// current "1" and new "0" it asks about changing 1 to 0. Cancel, or closing the box,
        /// stores Cancel in result, which blocks the write.
        /// </summary>
        public void MessageWarn(string content1, string content2)
        {
            result = MessageBox.Show(utils.ResToCode("m_mb_curvalis") + " " + content1 + utils.ResToCode("m_mb_chvalparto") + " " + content2 + " ?",
                utils.ResToCode("m_mb_chasetpar"), MessageBoxButton.OKCancel);
        }
        /// <summary>
        /// Same confirmation as MessageWarn for a deletion: it shows the current value followed by
        /// the localized deletion prompt.
        /// </summary>
        public void MessageWarnDel(string content1, string content2)
        {
            result = MessageBox.Show(utils.ResToCode("m_mb_curvalis") + " " + content1 + utils.ResToCode("m_mb_DelParamFrpmBase"),
                utils.ResToCode("m_mb_DelParam"), MessageBoxButton.OKCancel);
        }
        /// <summary>
        /// Reports the value read back after the change, so the user sees what the device stored
        /// rather than what was sent.
        /// </summary>
        public void MessageCompl(string content3)
        {
            MessageBox.Show(utils.ResToCode("m_mb_valchangedto") + " " + content3, utils.ResToCode("m_mb_parsetchanged"));
        }
        /// <summary>
        /// Wraps the value in single quotes for the device shell, closing and reopening the quote
        /// around each embedded quote: it's becomes 'it'\''s'. Spaces then reach settings as part
        /// of one argument. Null or empty text is returned unchanged, so an empty value leaves
        /// nothing after the key name.
        /// </summary>
        private static string ShellQuote(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            return "'" + text.Replace("'", "'\\''") + "'";
        }
        /// <summary>
        /// Only a connection status of exactly 1 proceeds; any other status opens the no-connection
        /// window. Basename and parametre go into the command unquoted, so they must be single
        /// shell words, as they are in the handlers below.
        /// </summary>
        public void CommandPutGenerate(string basename, string parametre, string value, bool reboot)
        {
            if (App.connHelper.checkADBConnection() == 1)
            {
                var cmd = App.connHelper.executeAdb("shell settings get " + basename + " " + parametre);
                if (cmd != null)
                    MessageWarn(cmd, value);
                else MessageError();    
                // MessageWarn only ran if cmd was non-null. Testing cmd here stops a result left
                // over from an earlier call from authorizing a write when this read failed.
                if (cmd != null && result == MessageBoxResult.OK)
                {
                    App.connHelper.executeAdb("shell settings put " + basename + " " + parametre + " " + ShellQuote(value));
                    // This read confirms what the device stored. The reboot below still runs even
                    // if this read returned null.
                    cmd = App.connHelper.executeAdb("shell settings get " + basename + " " + parametre);
                    if (cmd != null)
                        MessageCompl(cmd);
                    else MessageError();
                    // The reboot is sent only after a confirmed write; a cancelled dialog skips
                    // both.
                    if (reboot)
                    {
                        App.connHelper.executeAdb("reboot");                    
                    }
                }
            }
            else utils.No_conn_win_builder(utils.ResToCode("m_adbconnerror"));
        }
        /// <summary>
        /// Counterpart of CommandPutGenerate that removes the key instead of writing it. The same
        /// connection check, confirmation guard and optional reboot apply.
        /// </summary>
        public void CommandDelGenerate(string basename, string parametre, bool reboot)
        {
            if (App.connHelper.checkADBConnection() == 1)
            {
                string cmd = App.connHelper.executeAdb("shell settings get " + basename + " " + parametre);
                if (cmd != null)
                    MessageWarnDel(cmd, "Delete");
                else MessageError();
                if (cmd != null && result == MessageBoxResult.OK)
                {
                    App.connHelper.executeAdb("shell settings delete " + basename + " " + parametre);
                    // Reports whatever the device returns for the key after deletion.
                    string testcmd = App.connHelper.executeAdb("shell settings get " + basename + " " + parametre);
                    if (testcmd != null)
                        MessageCompl(testcmd);
                    else MessageError();
                    if (reboot)
                    {
                        App.connHelper.executeAdb("reboot");
                    }
                }
            }
            else utils.No_conn_win_builder(utils.ResToCode("m_adbconnerror"));
        }
        private void bbtnHide_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("system", "hide_virtual_key", "1", false);
        }
        private void bbtnHideOff_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("system", "hide_virtual_key", "0", false);
        }
        /// <summary>
        /// Values run opposite to the button names: this handler writes 0 and bnavPanOff writes 1.
        /// Both request a reboot.
        /// </summary>
        private void bnavPan_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("global", "navigationbar_is_min", "0", true);
        }
        private void bnavPanOff_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("global", "navigationbar_is_min", "1", true);
        }
        private void bspeedSB_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("system", "show_network_speed_enabled", "1", false);
        }
        private void bspeedSBOff_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("system", "show_network_speed_enabled", "0", false);
        }
        private void bGStyle_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("system", "hw_networkmode_gstyle", "1", true);
        }
        private void bGStyleOff_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("system", "hw_networkmode_gstyle", "0", true);
        }
        private void bNetTyp_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("system", "isShowNetworkType", "1", true);
        }
        private void bNetTypOff_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("system", "isShowNetworkType", "0", true);
        }
        /// <summary>
        /// Here the plain handler writes "false" and the Off handler "true"; theme_no_online below
        /// follows the same pattern.
        /// </summary>
        private void bFontM_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("system", "hw_hide_font_style", "false", false);
        }
        private void bFontMOff_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("system", "hw_hide_font_style", "true", false);
        }
        private void b2line_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("system", "app_name_two_lines", "true", true);
        }
        private void b2lineOff_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("system", "app_name_two_lines", "false", true);
        }
        private void bOnlTh_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("system", "theme_no_online", "false", false);
        }
        private void bOnlThOff_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("system", "theme_no_online", "true", false);
        }
        private void bMHideApps_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("system", "hw_launcher_hide_apps", "true", false);
        }
        private void bMHideAppsOff_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("system", "hw_launcher_hide_apps", "false", false);
        }
        /// <summary>
        /// SelectedIndex is stored directly, so item order in the combo box decides the value:
        /// picking the third item stores 2, later sent as user_rotation 2.
        /// </summary>
        private void cornerBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            value = comboBox.SelectedIndex;
            argument = value.ToString();
        }
        /// <summary>
        /// Sends value, not argument, so the number is the index from the last selection change, or
        /// 0 if none was made.
        /// </summary>
        private void bCornS_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("system", "user_rotation", value.ToString(), false);
        }
        private void playerTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            argument = playerTextBox.Text;
        }
        /// <summary>
        /// Reads the text box at click time rather than the argument field; ShellQuote keeps text
        /// with spaces as one argument.
        /// </summary>
        private void bMusLock_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("system", "white_music_for_keyguard", playerTextBox.Text, false);
        }
        /// <summary>
        /// Grants through a fresh ADBUtils on ./Tools/adb.exe, resolved against the working
        /// directory, instead of through connHelper. A return above 0 counts as success. When the
        /// connection check fails, nothing is shown.
        /// </summary>
        private void bRights_Click(object sender, RoutedEventArgs e)
        {
            if (App.connHelper.checkADBConnection() == 1)
            {
                ADBUtils myADB = new ADBUtils("./Tools/adb.exe");
                if (myADB.Execute("shell pm grant " + "com.belnobex.solrelix.emuitweaker" +" android.permission.WRITE_SECURE_SETTINGS") > 0)
                {
                    MessageBox.Show(utils.ResToCode("m_mb_rightsaregranted2app") + " com.belnobex.solrelix.emuitweaker", utils.ResToCode("m_mb_perm2changsettdatabase"));
                }
                else MessageError();
            }
        }
        /// <summary>
        /// Same grant as bRights_Click for the by4a.setedit22 package.
        /// </summary>
        private void bRights_sde_Click(object sender, RoutedEventArgs e)
        {
            if (App.connHelper.checkADBConnection() == 1)
            {
                ADBUtils myADB = new ADBUtils("./Tools/adb.exe");
                if (myADB.Execute("shell pm grant " + "by4a.setedit22" + " android.permission.WRITE_SECURE_SETTINGS") > 0)
                {
                    MessageBox.Show(utils.ResToCode("m_mb_rightsaregranted2app") + " by4a.setedit22", utils.ResToCode("m_mb_perm2changsettdatabase"));
                }
                else MessageError();
            }
        }
        private void bFpShowNON_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("secure", "fp_show_notification", "1", false);
        }
        private void bFpShowNOFF_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("secure", "fp_show_notification", "0", false);
        }
        private void bPercBatNON_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("system", "battery_percent_switch_in", "1", false);
        }
        private void bPercBatOFF_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("system", "battery_percent_switch_in", "0", false);
        }
        private void bOperStBarON_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("system", "hw_status_bar_operators", "1", false);
        }
        private void bOperStBarOFF_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("system", "hw_status_bar_operators", "0", false);
        }
        private void bCamSndON_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("system", "play_camera_sound", "1", false);
        }
        private void bCamSndOFF_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("system", "play_camera_sound", "0", false);
        }
        /// <summary>
        /// Writes a comma-separated list; the Off variant differs only by leaving out 12. Both
        /// reboot.
        /// </summary>
        private void bFullNetDiap_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("system", "hw_networkmode_preference", "9,3,11,12,2,1", true);
        }
        private void bFullNetDiap_off_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("system", "hw_networkmode_preference", "9,3,11,2,1", true);
        }
        /// <summary>
        /// Enabling deletes hw_add_4g_only while disabling writes 250, so this pair uses both
        /// routines; both reboot.
        /// </summary>
        private void bOnly4GNetMode_Click(object sender, RoutedEventArgs e)
        {
            CommandDelGenerate("system", "hw_add_4g_only", true);
        }
        private void bOnly4GNetMode_off_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("system", "hw_add_4g_only", "250", true);
        }
        private void OnlThWOHWid_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("system", "hw_theme_support_hwid", "true", true);
        }
        private void OnlThWOHWid_off_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("system", "hw_theme_support_hwid", "false", true);
        }
        /// <summary>
        /// Two separate calls, each with its own read and confirmation, so the user can accept one
        /// and cancel the other.
        /// </summary>
        private void SeparGBandAosp_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("secure", "enabled_input_methods", "com.google.android.inputmethod.latin/com.android.inputmethod.latin.LatinIME", false);
            CommandPutGenerate("secure", "default_input_method", "com.google.android.inputmethod.latin/com.android.inputmethod.latin.LatinIME", false);
        }
        /// <summary>
        /// Only the second deletion asks for a reboot, so the device restarts only if that deletion
        /// is confirmed.
        /// </summary>
        private void SeparGBandAosp_off_Click(object sender, RoutedEventArgs e)
        {
            CommandDelGenerate("secure", "enabled_input_methods", false);
            CommandDelGenerate("secure", "default_input_method", true);
        }
        private void bDevSett_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("global", "development_settings_enabled", "1", false);
        }
        private void bDevSettOFF_Click(object sender, RoutedEventArgs e)
        {
            CommandPutGenerate("global", "development_settings_enabled", "0", false);
        }
    }
}
