// Stand-in for the music sites and the album service: a small HTTP/1.1 server that answers as
// www.nhaccuatui.com, nhacso.net, chiasenhac.com, search.chiasenhac.com and hcm.nhac.vui.vn
// (pages, feeds and MP3 files generated from the catalog) and, on any host, as the album web
// service under /WebService/. It works as an origin server (Host header) and as an HTTP proxy
// (absolute URI in the request line).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandIn
{
    public class Request
    {
        public string Method;
        public string Host;     // lower case, without port
        public string Path;     // raw, still percent-encoded
        public string Query;    // raw, without '?'
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public byte[] Body = new byte[0];

        public string Header(string name)
        {
            string v;
            return Headers.TryGetValue(name, out v) ? v : "";
        }
    }

    public class Response
    {
        public int Status = 200;
        public string ContentType = "text/html; charset=utf-8";
        public byte[] Body = new byte[0];
        public List<string> ExtraHeaders = new List<string>();

        public static Response Text(string text, string contentType)
        {
            var r = new Response();
            r.ContentType = contentType;
            r.Body = Encoding.UTF8.GetBytes(text);
            return r;
        }

        public static Response Html(string html)
        {
            return Text(html, "text/html; charset=utf-8");
        }

        public static Response NotFound()
        {
            var r = Text("<html><body><h1>404 Not Found</h1></body></html>", "text/html; charset=utf-8");
            r.Status = 404;
            return r;
        }
    }

    public class StandInServer
    {
        private readonly Catalog catalog;
        private readonly Sites sites;
        private readonly Dictionary<string, string> users = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private TcpListener listener;

        public List<string> Posted { get; } = new List<string>();

        public StandInServer(string catalogPath)
        {
            catalog = Catalog.Load(catalogPath);
            sites = new Sites(catalog);
            users[catalog.ServiceEmail] = catalog.ServicePassword;
        }

        public int Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            var t = new Thread(AcceptLoop);
            t.IsBackground = true;
            t.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch
                {
                    return; // listener stopped
                }
                // One thread per connection, so a client that never reads its answer only
                // holds its own thread.
                var t = new Thread(() => Handle(client));
                t.IsBackground = true;
                t.Start();
            }
        }

        private void Handle(TcpClient client)
        {
            try
            {
                using (client)
                {
                    client.ReceiveTimeout = 30000;
                    client.SendTimeout = 30000;
                    NetworkStream stream = client.GetStream();
                    Request req = ReadRequest(stream);
                    if (req == null)
                    {
                        return;
                    }
                    Response resp;
                    try
                    {
                        resp = Route(req);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Error on " + req.Host + req.Path + ": " + e.Message);
                        resp = Response.Text("Internal error", "text/plain; charset=utf-8");
                        resp.Status = 500;
                    }
                    WriteResponse(stream, req, resp);
                }
            }
            catch (Exception)
            {
                // the client went away, stopped reading or sent something unreadable
            }
        }

        private static Request ReadRequest(NetworkStream stream)
        {
            // Header block, byte by byte up to the empty line.
            var head = new MemoryStream();
            int b;
            while ((b = stream.ReadByte()) != -1)
            {
                head.WriteByte((byte)b);
                long n = head.Length;
                if (n >= 4)
                {
                    byte[] buf = head.GetBuffer();
                    if (buf[n - 4] == '\r' && buf[n - 3] == '\n' && buf[n - 2] == '\r' && buf[n - 1] == '\n')
                    {
                        break;
                    }
                }
            }
            if (head.Length == 0)
            {
                return null;
            }

            string[] lines = Encoding.UTF8.GetString(head.ToArray()).Split(new[] { "\r\n" }, StringSplitOptions.None);
            string[] first = lines[0].Split(' ');
            if (first.Length < 2)
            {
                return null;
            }
            var req = new Request();
            req.Method = first[0].ToUpperInvariant();
            for (int i = 1; i < lines.Length; i++)
            {
                int colon = lines[i].IndexOf(':');
                if (colon > 0)
                {
                    req.Headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
                }
            }

            // Proxy form "http://host/path" or origin form "/path" with a Host header.
            string target = first[1];
            string host = req.Header("Host");
            int scheme = target.IndexOf("://", StringComparison.Ordinal);
            if (scheme >= 0)
            {
                string rest = target.Substring(scheme + 3);
                int slash = rest.IndexOf('/');
                host = slash >= 0 ? rest.Substring(0, slash) : rest;
                target = slash >= 0 ? rest.Substring(slash) : "/";
            }
            int port = host.LastIndexOf(':');
            if (port >= 0)
            {
                host = host.Substring(0, port);
            }
            req.Host = host.ToLowerInvariant();
            int q = target.IndexOf('?');
            req.Path = q >= 0 ? target.Substring(0, q) : target;
            req.Query = q >= 0 ? target.Substring(q + 1) : "";

            int length;
            if (int.TryParse(req.Header("Content-Length"), out length) && length > 0)
            {
                if (req.Header("Expect").ToLowerInvariant().Contains("100-continue"))
                {
                    byte[] cont = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                    stream.Write(cont, 0, cont.Length);
                }
                req.Body = new byte[length];
                int read = 0;
                while (read < length)
                {
                    int got = stream.Read(req.Body, read, length - read);
                    if (got <= 0)
                    {
                        break;
                    }
                    read += got;
                }
            }
            return req;
        }

        private static void WriteResponse(NetworkStream stream, Request req, Response resp)
        {
            var sb = new StringBuilder();
            sb.Append("HTTP/1.1 ").Append(resp.Status).Append(' ').Append(Reason(resp.Status)).Append("\r\n");
            sb.Append("Content-Type: ").Append(resp.ContentType).Append("\r\n");
            sb.Append("Content-Length: ").Append(resp.Body.Length).Append("\r\n");
            foreach (string h in resp.ExtraHeaders)
            {
                sb.Append(h).Append("\r\n");
            }
            sb.Append("Connection: close\r\nProxy-Connection: close\r\n\r\n");
            byte[] head = Encoding.UTF8.GetBytes(sb.ToString());
            stream.Write(head, 0, head.Length);
            if (req.Method != "HEAD")
            {
                // Song files come at about 400 KB/s, as over a real line, so a download or a
                // stream is seen while it runs; pages come at once.
                int chunk = resp.ContentType == "audio/mpeg" ? 16384 : resp.Body.Length;
                for (int sent = 0; sent < resp.Body.Length; sent += chunk)
                {
                    stream.Write(resp.Body, sent, Math.Min(chunk, resp.Body.Length - sent));
                    if (chunk < resp.Body.Length)
                    {
                        Thread.Sleep(40);
                    }
                }
            }
            stream.Flush();
        }

        private static string Reason(int status)
        {
            switch (status)
            {
                case 200: return "OK";
                case 206: return "Partial Content";
                case 404: return "Not Found";
                case 416: return "Range Not Satisfiable";
                default: return "Error";
            }
        }

        private Response Route(Request req)
        {
            if (req.Path.StartsWith("/WebService/", StringComparison.Ordinal))
            {
                return Service(req);
            }
            string host = req.Host;
            if (host.StartsWith("www.", StringComparison.Ordinal))
            {
                host = host.Substring(4);
            }
            switch (host)
            {
                case "nhaccuatui.com": return sites.NhacCuaTui(req);
                case "nhacso.net": return sites.NhacSo(req);
                case "chiasenhac.com": return sites.ChiaSeNhac(req);
                case "search.chiasenhac.com": return sites.ChiaSeNhacSearch(req);
                case "hcm.nhac.vui.vn":
                case "nhac.vui.vn": return sites.NhacVui(req);
            }
            return Response.NotFound();
        }

        // The album service: /WebService/<Name>, form-urlencoded posts.
        private Response Service(Request req)
        {
            string name = req.Path.Substring("/WebService/".Length).Trim('/');
            string body = Encoding.UTF8.GetString(req.Body);
            Dictionary<string, string> form = ParseForm(req.Query + "&" + body);
            string email = Value(form, "email");
            string password = Value(form, "password");
            string answer;

            switch (name)
            {
                case "GetConfig":
                    answer = "OK";
                    break;
                case "GetMacAddress":
                case "PostSearch":
                case "GetAlbum":
                    string line = name + ": " + body;
                    lock (Posted)
                    {
                        Posted.Add(line);
                    }
                    Console.WriteLine(line);
                    answer = "OK";
                    break;
                case "Login":
                    lock (users)
                    {
                        string known;
                        answer = users.TryGetValue(email, out known) && known == password
                            ? "OK" : "Email hoặc mật khẩu không đúng";
                    }
                    break;
                case "Register":
                    lock (users)
                    {
                        if (email == "" || users.ContainsKey(email))
                        {
                            answer = "Email đã được đăng ký";
                        }
                        else
                        {
                            users[email] = password;
                            answer = "Đăng ký thành công";
                        }
                    }
                    break;
                case "GetUserInfo":
                    lock (users)
                    {
                        answer = users.ContainsKey(email) ? email : "Email chưa được đăng ký";
                    }
                    break;
                default:
                    return Response.NotFound();
            }
            return Response.Text(answer, "text/plain; charset=utf-8");
        }

        // "a=1&b=x+y" into a dictionary; the first value of a name wins.
        public static Dictionary<string, string> ParseForm(string text)
        {
            var form = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string pair in text.Split('&'))
            {
                if (pair == "")
                {
                    continue;
                }
                int eq = pair.IndexOf('=');
                string key = UrlDecode(eq >= 0 ? pair.Substring(0, eq) : pair);
                string value = eq >= 0 ? UrlDecode(pair.Substring(eq + 1)) : "";
                if (!form.ContainsKey(key))
                {
                    form[key] = value;
                }
            }
            return form;
        }

        public static string Value(Dictionary<string, string> form, string key)
        {
            string v;
            return form.TryGetValue(key, out v) ? v : "";
        }

        // '+' is a space, "%XX" a byte, other characters stand for their UTF-8 bytes.
        public static string UrlDecode(string text)
        {
            var bytes = new List<byte>();
            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];
                int hex;
                if (ch == '+')
                {
                    bytes.Add((byte)' ');
                }
                else if (ch == '%' && i + 2 < text.Length && int.TryParse(text.Substring(i + 1, 2),
                    System.Globalization.NumberStyles.HexNumber, null, out hex))
                {
                    bytes.Add((byte)hex);
                    i += 2;
                }
                else
                {
                    bytes.AddRange(Encoding.UTF8.GetBytes(ch.ToString()));
                }
            }
            return Encoding.UTF8.GetString(bytes.ToArray()).Normalize(NormalizationForm.FormC);
        }
    }
}
