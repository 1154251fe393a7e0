// Stand-in for the program's server, run as "Stub.exe serve <port>" on 127.0.0.1 only: the tool
// files (copies of this program as adb.exe and fastboot.exe), the latest version, the driver
// package, and the cloud sign-in and unlock code store. Its data files lie in stubs/.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Web;

namespace Stub
{
    class Server
    {
        private static readonly string[] Tools = { "adb.exe", "fastboot.exe" };
        private readonly string self;
        private readonly string data;
        private readonly HashSet<string> tokens = new HashSet<string>();

        public Server(string self)
        {
            this.self = self;
            data = Path.GetDirectoryName(self);
            while (!File.Exists(Path.Combine(data, "accounts.txt")))
                data = Path.GetDirectoryName(data);
        }

        public int Serve(int port)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Serving on http://127.0.0.1:{0}/ from {1}", port, data);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                int status = 200;
                byte[] body;
                try
                {
                    body = Answer(context.Request, ref status);
                }
                catch (IOException ex)
                {
                    status = 500;
                    body = Encoding.UTF8.GetBytes(ex.Message);
                }
                Console.WriteLine("{0} {1} {2}", context.Request.HttpMethod, context.Request.Url.AbsolutePath, status);
                context.Response.StatusCode = status;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private byte[] Answer(HttpListenerRequest request, ref int status)
        {
            string path = request.Url.AbsolutePath.TrimStart('/');
            if (request.HttpMethod == "POST")
            {
                string form;
                using (StreamReader reader = new StreamReader(request.InputStream))
                    form = reader.ReadToEnd();
                string answer = Post(path, HttpUtility.ParseQueryString(form));
                if (answer != null)
                    return Encoding.UTF8.GetBytes(answer);
                status = 403;
                return Encoding.UTF8.GetBytes("Forbidden");
            }
            if (path == "tools/list.txt")
                return Encoding.UTF8.GetBytes(string.Join(",", Tools));
            if (path.StartsWith("tools/") && Array.IndexOf(Tools, path.Substring(6)) >= 0)
                return File.ReadAllBytes(self);
            if (path == "version.txt")
                return File.ReadAllBytes(Path.Combine(data, "version.txt"));
            if (path == "oth/DRV/Huawei_Driver.zip")
                return DriverZip();
            status = 404;
            return Encoding.UTF8.GetBytes("Not found");
        }

        /// <summary>
        /// Returns the answer, or null for a refused sign-in or an unknown token.
        /// </summary>
        private string Post(string path, System.Collections.Specialized.NameValueCollection form)
        {
            if (path == "cloud/login")
            {
                if (Array.IndexOf(File.ReadAllLines(Path.Combine(data, "accounts.txt")), form["login"] + ":" + form["password"]) < 0)
                    return null;
                string token = Guid.NewGuid().ToString("N");
                tokens.Add(token);
                return token;
            }
            if (path == "cloud/codes" && form["token"] != null && tokens.Contains(form["token"]))
            {
                File.AppendAllText(Path.Combine(data, "codes.txt"), form["serial"] + "," + form["code"] + Environment.NewLine);
                return "OK";
            }
            return null;
        }

        private byte[] DriverZip()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Create))
                using (Stream entry = zip.CreateEntry("DriverSetup.exe").Open())
                {
                    byte[] program = File.ReadAllBytes(self);
                    entry.Write(program, 0, program.Length);
                }
                return stream.ToArray();
            }
        }
    }
}
