/*
 * xUnit tests for the adb and fastboot wrappers and for ConnHelper, all driven against a shared
 * PhoneFixture whose mode and serial the tests set. They check the return codes of Execute, what
 * GetResult and GetSN report, and how ConnState follows the phone's mode. An adb "reboot
 * bootloader" is how a test moves the phone into fastboot mode.
 */
using MT_Adb;
using MT_FASTBOOT;
using Xunit;

namespace Multi_Tool.Tests
{
    /// <summary>
    /// The rules and error paths of the adb and fastboot wrappers that every job runs through.
    /// </summary>
    [Collection("phone")]
    public class WrapperTests
    {
        private readonly PhoneFixture phone;

        public WrapperTests(PhoneFixture phone)
        {
            this.phone = phone;
            // xUnit builds a new instance for each test, so Reset runs before every test and mode
            // or serial changes don't leak between tests.
            phone.Reset();
        }

        [Fact]
        public void ExecuteRefusesAMissingToolAndAnEmptyCommand()
        {
            // A missing tool path gives -2, while an empty or null command gives -1, so callers
            // can tell the two failures apart.
            Assert.Equal(-2, new ADBUtils("./Tools/none.exe").Execute("get-state"));
            Assert.Equal(-2, new FBUtils("./Tools/none.exe").Execute("devices"));
            Assert.Equal(-1, new ADBUtils().Execute(""));
            Assert.Equal(-1, new FBUtils().Execute(null));
        }

        [Fact]
        public void EmptyAdbOutputIsKeptAsError()
        {
            ADBUtils adb = new ADBUtils();
            // Execute reports success (1), yet GetResult is "error", because empty output is
            // stored as that string.
            Assert.Equal(1, adb.Execute("shell pm grant by4a.setedit22 android.permission.WRITE_SECURE_SETTINGS"));
            Assert.Equal("error", adb.GetResult());
        }

        [Fact]
        public void ConnStateSeesOnlyThePhonesCurrentTool()
        {
            ADBUtils adb = new ADBUtils();
            FBUtils fb = new FBUtils();
            Assert.Equal(1, adb.ConnState());
            Assert.Equal(0, fb.ConnState());
            // After this reboot the phone is in fastboot mode, so the two ConnState results swap.
            adb.Execute("reboot bootloader");
            Assert.Equal(0, adb.ConnState());
            Assert.Equal(1, fb.ConnState());
        }

        [Fact]
        public void GetSNGivesTheWholeSerialAndErrorWithoutAdb()
        {
            Assert.Equal("error", new ADBUtils("./Tools/none.exe").GetSN());
            ADBUtils adb = new ADBUtils();
            FBUtils fb = new FBUtils();
            adb.ConnState();
            phone.SetState("serial", "ABCDEFGH0123456789");
            string serial = adb.GetSN();
            Assert.Equal(phone.State("serial"), serial);
            adb.Execute("reboot bootloader");
            // Once the phone is in fastboot, adb reports "error", while fastboot returns the same
            // full serial that adb read.
            Assert.Equal("error", adb.GetSN());
            fb.ConnState();
            Assert.Equal(serial, fb.GetSN());
        }

        [Fact]
        public void FastbootReadsStdoutForDevicesAndStderrOtherwise()
        {
            FBUtils fb = new FBUtils();
            new ADBUtils().Execute("reboot bootloader");
            Assert.Equal(1, fb.Execute("devices"));
            // The exact match includes the tab and the trailing CRLF.
            Assert.Equal(phone.State("serial") + "\tfastboot\r\n", fb.GetResult());
            Assert.Equal(1, fb.Execute("oem lock-state info"));
            Assert.Contains("USER LockState: LOCKED\r\n", fb.GetResult());
        }

        [Fact]
        public void ExecuteGivesNullWithoutAPhone()
        {
            ConnHelper conn = new ConnHelper();
            conn.executeAdb("get-state");
            phone.SetState("mode", "none");
            // With mode "none", ConnHelper returns null instead of an error string.
            Assert.Null(conn.executeAdb("get-state"));
            Assert.Null(conn.executeFastboot("oem lock-state info"));
            phone.SetState("mode", "fastboot");
            // An empty command also yields null, even with a phone in fastboot mode.
            Assert.Null(conn.executeFastboot(""));
        }
    }
}
