// Stand-in for the platform's servers, on one loopback port over TLS (TlsDoor): the sign-in (OAuth
// token endpoint, /oauth/token), the platform REST back end (/api/v1/...) with model thumbnails, the
// geometry back end (/api/v2/..., its uploads and assets) and the Stargate hub (websocket on /v1).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BackendStandIn
{
    public class Request
    {
        public string Method;
        public string Path;
        public NameValueCollection Query;
        public string Body;
        public byte[] Bytes;
        public string Authorization;
    }

    public class Reply
    {
        public int Status = 200;
        public string ContentType = "application/json";
        public byte[] Body = new byte[0];
        public Dictionary<string, string> Headers = new Dictionary<string, string>();

        public static Reply Json(int status, JToken json)
        {
            return new Reply { Status = status, Body = Encoding.UTF8.GetBytes(json.ToString(Formatting.None)) };
        }

        /// <summary>The platform's error shape.</summary>
        public static Reply Error(int status, string message, string description)
        {
            return Json(status, new JObject { ["error"] = new JObject { ["message"] = message, ["description"] = description, ["code"] = status } });
        }
    }

    public class StandInServer : IDisposable
    {
        private TcpListener listener;
        private readonly object sync = new object();

        public string BaseUrl { get; }
        public SignIn SignIn { get; }
        public PlatformStore Platform { get; }
        public GeometryBackend Geometry { get; }
        public StargateHub Hub { get; }

        private StandInServer(int port, string user, string password)
        {
            BaseUrl = $"https://127.0.0.1:{port}";
            SignIn = new SignIn(user, password);
            Platform = new PlatformStore(this, user);
            Geometry = new GeometryBackend(this);
            Hub = new StargateHub(token => SignIn.CheckAccessToken("Bearer " + token) == null);
        }

        /// <summary>Listens on 127.0.0.1:port until disposed; accepts only the given user and password.</summary>
        public static StandInServer Start(int port, string user, string password)
        {
            var server = new StandInServer(port, user, password);
            server.listener = new TlsDoor(TlsDoor.LoadOrMakeCertificate(), server.Handle, server.Hub).Start(port);
            return server;
        }

        public void Dispose()
        {
            listener.Stop();
        }

        /// <summary>Answers one request; requests are answered one at a time.</summary>
        public Reply Handle(Request request)
        {
            lock (sync)
            {
                try
                {
                    if (request.Path.StartsWith("/oauth/"))
                        return SignIn.Handle(request);
                    if (request.Path.StartsWith("/api/v1/"))
                        return Platform.Handle(request, SignIn);
                    if (request.Path.StartsWith("/thumbnails/") && Platform.Find("models", Path.GetFileNameWithoutExtension(request.Path)) != null)
                        return new Reply { ContentType = "image/png", Body = Thumbnail() };
                    var geometry = Geometry.Handle(request);
                    if (geometry != null)
                        return geometry;
                    return Reply.Error(404, "Not found", "No route " + request.Method + " " + request.Path);
                }
                catch (JsonException e)
                {
                    return Reply.Error(400, "Bad request", e.Message);
                }
            }
        }

        private static byte[] Thumbnail()
        {
            using (var bitmap = new Bitmap(2, 2))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }
}
