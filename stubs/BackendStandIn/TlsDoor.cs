// Stand-in for the front door of the back ends: TLS on the loopback port, HTTP/1.1 read by hand
// (Mono's HttpListener cannot accept websockets), a request on "/v1" that asks for a websocket
// goes to the Stargate hub stand-in, every other request to the REST handler.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace BackendStandIn
{
    public class TlsDoor
    {
        private readonly X509Certificate2 certificate;
        private readonly Func<Request, Reply> rest;
        private readonly StargateHub hub;

        public TlsDoor(X509Certificate2 certificate, Func<Request, Reply> rest, StargateHub hub)
        {
            this.certificate = certificate;
            this.rest = rest;
            this.hub = hub;
        }

        /// <summary>
        /// The self-signed certificate for 127.0.0.1 in the user's home, made with openssl on first
        /// use and put into the user's Mono trust store (cert-sync), which HttpClient and
        /// ClientWebSocket read. BoringSSL in Mono matches an IP host only against DNS names, hence
        /// DNS:127.0.0.1, and reads only the older PKCS#12 ciphers.
        /// </summary>
        public static X509Certificate2 LoadOrMakeCertificate()
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".elvidex-standin");
            string pem = Path.Combine(dir, "cert.pem"), key = Path.Combine(dir, "key.pem"), pfx = Path.Combine(dir, "cert.pfx");
            if (!File.Exists(pfx))
            {
                Directory.CreateDirectory(dir);
                Run("openssl", $"req -x509 -newkey rsa:2048 -nodes -keyout \"{key}\" -out \"{pem}\" -days 3650 -subj /CN=127.0.0.1 -addext subjectAltName=IP:127.0.0.1,DNS:127.0.0.1,DNS:localhost");
                Run("cert-sync", $"--quiet --user \"{pem}\"");
                Run("openssl", $"pkcs12 -export -out \"{pfx}.tmp\" -inkey \"{key}\" -in \"{pem}\" -passout pass:standin -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1");
                File.Move(pfx + ".tmp", pfx);
            }
            return new X509Certificate2(pfx, "standin");
        }

        private static void Run(string file, string arguments)
        {
            var process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardError = true });
            string error = process.StandardError.ReadToEnd();
            process.WaitForExit();
            if (process.ExitCode != 0)
                throw new InvalidOperationException(file + " failed: " + error);
        }

        public TcpListener Start(int port)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var client = listener.AcceptTcpClient();
                        new Thread(() => Serve(client)) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (var stream = new SslStream(client.GetStream()))
            {
                try
                {
                    stream.AuthenticateAsServer(certificate, false, SslProtocols.Tls12, false);
                    // reads go through a buffer (the request lines are read byte by byte), writes straight to TLS
                    var input = new BufferedStream(stream);
                    var request = ReadRequest(input, out var headers);
                    if (request == null)
                        return;
                    if (request.Path == "/v1" && headers.TryGetValue("Upgrade", out var upgrade) && upgrade.Equals("websocket", StringComparison.OrdinalIgnoreCase))
                    {
                        hub.Run(input, stream, headers["Sec-WebSocket-Key"]);
                        return;
                    }
                    Reply reply;
                    try { reply = rest(request); }
                    catch (Exception e) { reply = Reply.Error(500, "Stand-in failure", e.ToString()); }
                    // One request per connection: Mono holds a pool thread for each TLS stream waiting in a read.
                    WriteReply(stream, reply);
                }
                catch (IOException) { }
                catch (AuthenticationException) { }
            }
        }

        private static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '\n')
                if (b != '\r') line.Append((char)b);
            return b < 0 && line.Length == 0 ? null : line.ToString();
        }

        private static Request ReadRequest(Stream stream, out Dictionary<string, string> headers)
        {
            headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string first = ReadLine(stream);
            if (string.IsNullOrEmpty(first)) return null;
            var parts = first.Split(' ');
            var target = parts[1].Split(new[] { '?' }, 2);
            var request = new Request { Method = parts[0], Path = target[0], Query = new NameValueCollection() };
            foreach (var pair in (target.Length > 1 ? target[1] : "").Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var nameValue = pair.Split(new[] { '=' }, 2);
                request.Query.Add(Unescape(nameValue[0]), nameValue.Length > 1 ? Unescape(nameValue[1]) : "");
            }
            string line;
            while (!string.IsNullOrEmpty(line = ReadLine(stream)))
            {
                int colon = line.IndexOf(':');
                headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }
            headers.TryGetValue("Authorization", out request.Authorization);
            var body = new MemoryStream();
            if (headers.TryGetValue("Transfer-Encoding", out var encoding) && encoding.Equals("chunked", StringComparison.OrdinalIgnoreCase))
            {
                int size;
                while ((size = Convert.ToInt32(ReadLine(stream).Split(';')[0], 16)) > 0)
                {
                    Copy(stream, body, size);
                    ReadLine(stream);
                }
                ReadLine(stream);
            }
            else if (headers.TryGetValue("Content-Length", out var length))
            {
                Copy(stream, body, long.Parse(length));
            }
            request.Bytes = body.ToArray();
            request.Body = Encoding.UTF8.GetString(request.Bytes);
            return request;
        }

        private static string Unescape(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }

        private static void Copy(Stream from, Stream to, long count)
        {
            var buffer = new byte[8192];
            while (count > 0)
            {
                int read = from.Read(buffer, 0, (int)Math.Min(buffer.Length, count));
                if (read <= 0) throw new IOException("connection closed in the body");
                to.Write(buffer, 0, read);
                count -= read;
            }
        }

        private static void WriteReply(Stream stream, Reply reply)
        {
            var head = new StringBuilder($"HTTP/1.1 {reply.Status} {(HttpStatusCode)reply.Status}\r\nContent-Type: {reply.ContentType}\r\nContent-Length: {reply.Body.Length}\r\nConnection: close\r\n");
            foreach (var header in reply.Headers)
                head.Append($"{header.Key}: {header.Value}\r\n");
            var bytes = Encoding.ASCII.GetBytes(head.Append("\r\n").ToString());
            stream.Write(bytes, 0, bytes.Length);
            stream.Write(reply.Body, 0, reply.Body.Length);
            stream.Flush();
        }
    }
}
