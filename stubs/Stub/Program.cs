// Stand-in for the phone and its tools: one program whose role comes from its own file name.
// As adb.exe or fastboot.exe it plays a phone on USB, answering the commands Multi_Tool sends
// in the shape Multi_Tool reads. The phone's state lives in files in a folder "phone" beside
// the program, made on first use.
using System;
using System.IO;
using System.Reflection;

namespace Stub
{
    static class Program
    {
        static int Main(string[] args)
        {
            string self = Assembly.GetEntryAssembly().Location;
            string role = Path.GetFileNameWithoutExtension(self).ToLowerInvariant();
            Phone phone = new Phone(Path.Combine(Path.GetDirectoryName(self), "phone"));
            if (role == "adb")
                return phone.Adb(args);
            if (role == "fastboot")
                return phone.Fastboot(args);
            Console.Error.WriteLine("Run me as adb.exe or fastboot.exe.");
            return 1;
        }
    }
}
