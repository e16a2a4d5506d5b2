// Stand-in for the update server, which cannot be had here: a small HTTP server on 127.0.0.1 that
// serves, from a folder, GET /configs.ini and GET /download2.php?file=NAME (the query's other values
// are ignored), with a Content-Length. A file the folder lacks comes back with an empty body, as the
// download script answers when it finds nothing.
// Start: mono UpdateServer.exe PORT FOLDER
using System;
using System.IO;
using System.Net;

namespace UpdateServer
{
    class Program
    {
        static void Main(string[] args)
        {
            string prefix = "http://127.0.0.1:" + args[0] + "/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("Serving " + args[1] + " at " + prefix);

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string fileName = null;
                if (context.Request.Url.AbsolutePath == "/configs.ini")
                {
                    fileName = "configs.ini";
                }
                else if (context.Request.Url.AbsolutePath == "/download2.php")
                {
                    fileName = context.Request.QueryString["file"] ?? "";
                }

                if (fileName == null)
                {
                    context.Response.StatusCode = 404;
                }
                else
                {
                    string path = Path.Combine(args[1], fileName);
                    byte[] body = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                context.Response.Close();
            }
        }
    }
}
