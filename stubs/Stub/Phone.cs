// Stand-in for the phone on USB, seen through adb.exe and fastboot.exe. Modes: android,
// recovery, fastboot, none (unplugged). Errors go where the real tools put them: adb on stderr
// with nothing on stdout, fastboot everything on stderr but "devices", with CRLF line ends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Stub
{
    class Phone
    {
        private static readonly string[] Partitions = { "boot", "recovery", "recovery2", "cust", "system" };
        private readonly string dir;
        private static readonly Random random = new Random();

        public Phone(string dir)
        {
            this.dir = dir;
            Directory.CreateDirectory(Path.Combine(dir, "settings"));
            Init("mode", "android");
            Init("lock", "LOCKED");
            Init("serial", RandomText("ABCDEFGHJKLMNPQRSTUVWXYZ0123456789"));
            Init("code", RandomText("0123456789"));
            Init("maxdl", "536870912");
        }

        private void Init(string name, string value)
        {
            if (!File.Exists(Path.Combine(dir, name)))
                Set(name, value);
        }

        private string Get(string name)
        {
            return File.ReadAllText(Path.Combine(dir, name)).Trim();
        }

        private void Set(string name, string value)
        {
            File.WriteAllText(Path.Combine(dir, name), value);
        }

        private string Mode { get { return Get("mode"); } set { Set("mode", value); } }
        private string Lock { get { return Get("lock"); } set { Set("lock", value); } }
        private string Serial { get { return Get("serial"); } }
        private string Code { get { return Get("code"); } }
        private long MaxDownload { get { return long.Parse(Get("maxdl")); } }

        private static string RandomText(string chars)
        {
            return new string(Enumerable.Range(0, 16).Select(i => chars[random.Next(chars.Length)]).ToArray());
        }

        public int Adb(string[] args)
        {
            string mode = Mode;
            if (mode != "android" && mode != "recovery")
                return AdbError("error: no devices/emulators found");
            switch (args.Length > 0 ? args[0] : "")
            {
                case "get-state":
                    Console.WriteLine(mode == "android" ? "device" : "recovery");
                    return 0;
                case "get-serialno":
                    Console.WriteLine(Serial);
                    return 0;
                case "shell":
                    return Shell(ShellWords(string.Join(" ", args.Skip(1))));
                case "reboot":
                    string target = args.Length > 1 ? args[1] : "";
                    Mode = target == "bootloader" ? "fastboot" : target.EndsWith("recovery") ? "recovery" : "android";
                    return 0;
                case "sideload":
                    return Sideload(args.Length > 1 ? args[1] : "");
                default:
                    return AdbError("adb: unknown command " + string.Join(" ", args));
            }
        }

        private static int AdbError(string message)
        {
            Console.Error.WriteLine(message);
            return 1;
        }

        private int Shell(List<string> words)
        {
            string command = string.Join(" ", words.Take(2));
            if (command == "pm grant" && words.Count == 4)
                return 0;
            if (words.Count < 4 || words[0] != "settings")
                return AdbError("/system/bin/sh: unknown command: " + string.Join(" ", words));
            string path = Path.Combine(dir, "settings", words[2] + "." + words[3]);
            switch (words[1])
            {
                case "get":
                    Console.WriteLine(File.Exists(path) ? File.ReadAllText(path) : "null");
                    return 0;
                case "put":
                    File.WriteAllText(path, string.Join(" ", words.Skip(4)));
                    return 0;
                case "delete":
                    Console.WriteLine("Deleted {0} rows", File.Exists(path) ? 1 : 0);
                    File.Delete(path);
                    return 0;
                default:
                    return AdbError("settings: unknown command " + words[1]);
            }
        }

        /// <summary>
        /// Splits a command line as the phone's shell does: single quotes keep everything, double
        /// quotes keep all but backslash escapes, a backslash outside quotes keeps the next char.
        /// </summary>
        private static List<string> ShellWords(string line)
        {
            List<string> words = new List<string>();
            StringBuilder word = null;
            char quote = '\0';
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quote == '\0' && char.IsWhiteSpace(c))
                {
                    if (word != null)
                        words.Add(word.ToString());
                    word = null;
                    continue;
                }
                word = word ?? new StringBuilder();
                if (c == quote)
                    quote = '\0';
                else if (quote == '\0' && (c == '\'' || c == '"'))
                    quote = c;
                else if (c == '\\' && quote != '\'' && i + 1 < line.Length)
                    word.Append(line[++i]);
                else
                    word.Append(c);
            }
            if (word != null)
                words.Add(word.ToString());
            return words;
        }

        private int Sideload(string file)
        {
            if (Mode != "recovery")
                return AdbError("adb: sideload connection failed: closed");
            if (!File.Exists(file))
                return AdbError("adb: failed to read '" + file + "': No such file or directory");
            long length = new FileInfo(file).Length;
            string target = "/storage/emulated/0/" + Path.GetFileName(file);
            Console.WriteLine("[ 50%] {0}", target);
            Console.WriteLine("[100%] {0}", target);
            Console.WriteLine("{0}: 1 file pushed. ({1} bytes)", file, length);
            return 0;
        }

        public int Fastboot(string[] args)
        {
            bool inFastboot = Mode == "fastboot";
            if (args.Length > 0 && args[0] == "devices")
            {
                if (inFastboot)
                    Console.Out.Write(Serial + "\tfastboot\r\n");
                return 0;
            }
            if (!inFastboot)
                return FbLine("< waiting for any device >");
            string command = string.Join(" ", args);
            if (args.Length == 3 && args[0] == "flash")
                return Flash(args[1], args[2]);
            if (args.Length == 3 && args[0] == "oem" && (args[1] == "unlock" || args[1] == "relock"))
                return ChangeLock(args[1] == "unlock", args[2]);
            if (command == "oem lock-state info")
                return FbLine("(bootloader) USER LockState: " + Lock, "OKAY [  0.010s]", "finished. total time: 0.010s");
            if (command == "reboot")
            {
                Mode = "android";
                return FbLine("rebooting...", "", "finished. total time: 0.050s");
            }
            return FbLine("FAILED (remote: unknown command)");
        }

        private static int FbLine(params string[] lines)
        {
            Console.Error.Write(string.Join("", lines.Select(l => l + "\r\n")));
            return lines.Any(l => l.StartsWith("FAILED")) ? 1 : 0;
        }

        private int Flash(string partition, string file)
        {
            if (!File.Exists(file))
                return FbLine("error: cannot load '" + file + "'");
            long length = new FileInfo(file).Length;
            long max = MaxDownload;
            long chunks = partition == "system" ? (length + max - 1) / max : 1;
            List<string> lines = new List<string> { "target reported max download size of " + max + " bytes" };
            for (long i = 1; i <= Math.Max(chunks, 1); i++)
            {
                string part = chunks > 1 ? "'" + partition + "' " + i + "/" + chunks : "'" + partition + "'";
                lines.Add("sending " + part + " (" + (Math.Min(length - (i - 1) * max, max) + 1023) / 1024 + " KB)...");
                lines.Add("OKAY [  0.100s]");
                lines.Add("writing " + part + "...");
                if (Lock != "UNLOCKED")
                    return FbLine(lines.Concat(new[] { "FAILED (remote: Command not allowed)" }).ToArray());
                if (!Partitions.Contains(partition))
                    return FbLine(lines.Concat(new[] { "FAILED (remote: partition error)" }).ToArray());
                lines.Add("OKAY [  0.100s]");
            }
            lines.Add("finished. total time: 0.200s");
            return FbLine(lines.ToArray());
        }

        private int ChangeLock(bool unlock, string code)
        {
            if (unlock && Lock == "UNLOCKED")
                return FbLine("FAILED (remote: already fastboot unlocked)");
            if (code != Code)
                return FbLine("FAILED (remote: password wrong)");
            Lock = unlock ? "UNLOCKED" : "RELOCKED";
            return FbLine("...", "(bootloader) The device will reboot and do factory reset...", "OKAY [  0.500s]", "finished. total time: 0.500s");
        }
    }
}
