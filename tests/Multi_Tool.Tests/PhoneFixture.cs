using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Multi_Tool.Tests
{
    /// <summary>
    /// A working directory whose Tools folder holds the phone stand-in as adb.exe and
    /// fastboot.exe, where ConnHelper looks for them.
    /// </summary>
    public class PhoneFixture : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "mt-tests-" + Guid.NewGuid().ToString("N"));

        public PhoneFixture()
        {
            string stub = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Stub.exe");
            Directory.CreateDirectory(Path.Combine(dir, "Tools"));
            File.Copy(stub, Path.Combine(dir, "Tools", "adb.exe"));
            File.Copy(stub, Path.Combine(dir, "Tools", "fastboot.exe"));
            Environment.CurrentDirectory = dir;
            // Mono starts a .NET exe only when it is marked executable.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                Process.Start("chmod", "+x Tools/adb.exe Tools/fastboot.exe").WaitForExit();
        }

        /// <summary>
        /// A new phone: Android running, bootloader locked, a new serial and unlock code.
        /// </summary>
        public void Reset()
        {
            if (Directory.Exists("Tools/phone"))
                Directory.Delete("Tools/phone", true);
        }

        public string State(string name)
        {
            return File.ReadAllText(Path.Combine("Tools/phone", name)).Trim();
        }

        public void SetState(string name, string value)
        {
            File.WriteAllText(Path.Combine("Tools/phone", name), value);
        }

        public static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(100);
            return condition();
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = Path.GetTempPath();
            Directory.Delete(dir, true);
        }
    }

    [CollectionDefinition("phone")]
    public class PhoneCollection : ICollectionFixture<PhoneFixture>
    {
    }
}
