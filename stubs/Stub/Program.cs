// Stand-ins for what lies outside Multi_Tool: one program whose role comes from its own file
// name. As adb.exe or fastboot.exe it plays a phone on USB, answering the commands Multi_Tool
// sends in the shape Multi_Tool reads; the phone's state lives in files in a folder "phone"
// beside the program, made on first use. As DriverSetup.exe it stands in for the USB driver
// installer, as updater_mt.exe for the updater that the update notice starts. Run as
// "serve <port>" it is the program's server (Server.cs).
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
            if (args.Length == 2 && args[0] == "serve")
                return new Server(self).Serve(int.Parse(args[1]));
            if (role == "driversetup")
            {
                Console.WriteLine("Stand-in for the USB driver installer: nothing is installed.");
                return 0;
            }
            if (role == "updater_mt")
            {
                Console.WriteLine("Stand-in for the updater: nothing is updated.");
                return 0;
            }
            Phone phone = new Phone(Path.Combine(Path.GetDirectoryName(self), "phone"));
            if (role == "adb")
                return phone.Adb(args);
            if (role == "fastboot")
                return phone.Fastboot(args);
            Console.Error.WriteLine("Run me as adb.exe, fastboot.exe, DriverSetup.exe or updater_mt.exe, or with: serve <port>");
            return 1;
        }
    }
}
