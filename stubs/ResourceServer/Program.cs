// Stand-in for the game's resource-check server: answers POST /moregame/ResourceCheck.php with the AES-128-CBC/PKCS7/Base64 encryption of {"result":"ok","banner":..,"video":..}.
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

static class ResourceServer
{
    // The same key and IV as the game's AESEncryption.
    static readonly byte[] Key = Encoding.ASCII.GetBytes("Rc7Hn2Vb5Qx8Lm3D");
    static readonly byte[] IV = Encoding.ASCII.GetBytes("Fs4Gj9Tk1Wp6Ye0Z");

    static int Main(string[] args)
    {
        int port = 8765;
        bool banner = true, video = true;
        for (int i = 0; i < args.Length; i++)
        {
            string value = i + 1 < args.Length ? args[i + 1] : null;
            bool ok = value != null && (args[i] == "--port" ? int.TryParse(value, out port) && port > 0 && port < 65536
                : args[i] == "--banner" ? bool.TryParse(value, out banner)
                : args[i] == "--video" && bool.TryParse(value, out video));
            if (!ok)
            {
                Console.Error.WriteLine("usage: ResourceServer [--port N] [--banner true|false] [--video true|false]");
                return 2;
            }
            i++;
        }

        string json = "{\"result\":\"ok\",\"banner\":\"" + (banner ? "true" : "false") + "\",\"video\":\"" + (video ? "true" : "false") + "\"}";
        string reply = Encrypt(json);

        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("listening on http://127.0.0.1:" + port + "/ banner=" + (banner ? "true" : "false") + " video=" + (video ? "true" : "false"));

        while (true)
        {
            HttpListenerContext ctx = listener.GetContext();
            HttpListenerRequest req = ctx.Request;
            string path = req.Url.AbsolutePath;
            string body;
            using (StreamReader r = new StreamReader(req.InputStream, Encoding.UTF8)) body = r.ReadToEnd();

            int status;
            string text = "";
            if (path != "/moregame/ResourceCheck.php") status = 404;
            else if (req.HttpMethod != "POST") status = 405;
            else { status = 200; text = reply; }

            Console.WriteLine(req.HttpMethod + " " + path + " " + body + " -> " + status);

            byte[] bytes = Encoding.UTF8.GetBytes(text);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "text/plain; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }

    static string Encrypt(string plain)
    {
        using (Aes aes = Aes.Create())
        {
            byte[] data = Encoding.UTF8.GetBytes(plain);
            return Convert.ToBase64String(aes.CreateEncryptor(Key, IV).TransformFinalBlock(data, 0, data.Length));
        }
    }
}
