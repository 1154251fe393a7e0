using System.IO;
using MT_FASTBOOT;
using Xunit;

namespace Multi_Tool.Tests
{
    /// <summary>
    /// One test a job, sent through ConnHelper the way the windows send it.
    /// </summary>
    [Collection("phone")]
    public class JobTests
    {
        private readonly PhoneFixture phone;
        private readonly ConnHelper conn = new ConnHelper();

        public JobTests(PhoneFixture phone)
        {
            this.phone = phone;
            phone.Reset();
        }

        [Fact]
        public void SettingsTweakPutsReadsAndDeletesAsTweakerSendsThem()
        {
            Assert.Equal("null", conn.executeAdb("shell settings get system user_rotation").Trim());
            conn.executeAdb("shell settings put system user_rotation '2'");
            Assert.Equal("2", conn.executeAdb("shell settings get system user_rotation").Trim());
            conn.executeAdb("shell settings delete system user_rotation");
            Assert.Equal("null", conn.executeAdb("shell settings get system user_rotation").Trim());
        }

        [Fact]
        public void SideloadSendsTheZipFromRecovery()
        {
            File.WriteAllText("my update.zip", "zip");
            conn.executeAdb("reboot recovery");
            Assert.Contains("[100%] /storage/emulated/0/my update.zip", conn.executeAdb("sideload \"" + Path.GetFullPath("my update.zip") + "\""));
        }

        [Fact]
        public void FlashWritesEverySystemChunkThroughTheSharedFastbootWrapper()
        {
            conn.executeAdb("reboot bootloader");
            conn.executeFastboot("oem unlock " + phone.State("code"));
            phone.SetState("maxdl", "1000");
            File.WriteAllBytes("system.img", new byte[4500]);
            FBUtils fbUtils = conn.getFbInstance();
            Assert.Equal(1, fbUtils.Execute("flash system \"" + Path.GetFullPath("system.img") + "\""));
            Assert.Contains("writing 'system' 5/5...\r\nOKAY", fbUtils.GetResult());
        }

        [Fact]
        public void UnlockLockStateAndRelockChangeTheBootloader()
        {
            conn.executeAdb("reboot bootloader");
            string code = phone.State("code");
            Assert.Contains("USER LockState: LOCKED", conn.executeFastboot("oem lock-state info"));
            string unlock = conn.executeFastboot("oem unlock " + code);
            Assert.Contains("The device will reboot and do factory reset", unlock);
            Assert.Contains("OKAY", unlock);
            Assert.Contains("USER LockState: UNLOCKED", conn.executeFastboot("oem lock-state info"));
            Assert.Contains("already fastboot unlocked", conn.executeFastboot("oem unlock " + code));
            Assert.Contains("The device will reboot and do factory reset", conn.executeFastboot("oem relock " + code));
            Assert.Contains("USER LockState: RELOCKED", conn.executeFastboot("oem lock-state info"));
        }

        [Fact]
        public void DeviceStateFollowsThePolledTool()
        {
            conn.Start();
            try
            {
                Assert.True(PhoneFixture.WaitFor(() => conn.getConnection() == 1));
                conn.useFastboot(true);
                Assert.True(PhoneFixture.WaitFor(() => conn.getConnection() == 0));
                conn.executeAdb("reboot bootloader");
                Assert.True(PhoneFixture.WaitFor(() => conn.getConnection() == 1));
            }
            finally
            {
                conn.Stop();
            }
        }
    }
}
