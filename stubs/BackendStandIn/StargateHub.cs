// Stand-in for the Stargate websocket hub: registers clients (with a sign-in access token), lists
// them, forwards messages between connected clients (adding the sender's id to object payloads),
// disconnects clients and answers pings. Text frames of one JSON message each.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace BackendStandIn
{
    public class StargateHub
    {
        private class Connection
        {
            public Stream Stream;
            public string Id;
            public JObject Info;
        }

        private readonly Dictionary<string, Connection> clients = new Dictionary<string, Connection>();
        private readonly Func<string, bool> acceptsToken;

        /// <param name="acceptsToken">Whether a REGISTER's authToken is a valid sign-in access token.</param>
        public StargateHub(Func<string, bool> acceptsToken)
        {
            this.acceptsToken = acceptsToken;
        }

        public void Run(Stream input, Stream stream, string key)
        {
            string accept = Convert.ToBase64String(SHA1.Create().ComputeHash(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
            var head = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");
            stream.Write(head, 0, head.Length);
            var connection = new Connection { Stream = stream };
            try
            {
                var message = new MemoryStream();
                while (true)
                {
                    int first = ReadByte(input), second = ReadByte(input);
                    long length = second & 0x7f;
                    if (length >= 126)
                        length = ReadBigEndian(input, length == 126 ? 2 : 8);
                    // A frame is read whether or not its mask bit is set, while RFC 6455 requires
                    // a server to close the connection when a client frame arrives unmasked.
                    var mask = (second & 0x80) != 0 ? ReadExactly(input, 4) : null;
                    var data = ReadExactly(input, (int)length);
                    for (int i = 0; mask != null && i < data.Length; i++)
                        data[i] ^= mask[i % 4];
                    int opcode = first & 0x0f;
                    if (opcode == 8)
                    {
                        Send(connection, 8, data);
                        return;
                    }
                    if (opcode == 9)
                        Send(connection, 10, data);
                    if (opcode > 2)
                        continue;
                    message.Write(data, 0, data.Length);
                    if ((first & 0x80) == 0)
                        continue;
                    Handle(connection, JObject.Parse(Encoding.UTF8.GetString(message.ToArray())));
                    message.SetLength(0);
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            finally
            {
                lock (clients)
                    if (connection.Id != null) clients.Remove(connection.Id);
            }
        }

        private void Handle(Connection connection, JObject message)
        {
            var requestId = message["requestId"];
            string command = (string)message["header"]?["command"];
            var targets = message["header"]?["targets"]?.ToObject<List<string>>() ?? new List<string>();
            JToken payload = message["payload"];
            if (command != "REGISTER" && connection.Id == null)
            {
                SendError(connection, requestId, "Unauthorized", "The client has not registered.");
                return;
            }
            List<Connection> receivers;
            lock (clients)
            {
                var unknown = targets.FirstOrDefault(t => !clients.ContainsKey(t));
                if (unknown != null)
                {
                    SendError(connection, requestId, "InvalidRequestData", "InvalidTargetError: no client with id " + unknown);
                    return;
                }
                receivers = targets.Select(t => clients[t]).ToList();
            }
            JToken answer = new JObject();
            switch (command)
            {
                case "REGISTER":
                    if (!acceptsToken((string)payload?["authToken"]))
                    {
                        SendError(connection, requestId, "Unauthorized", "Invalid access token.");
                        return;
                    }
                    var info = (JObject)payload.DeepClone();
                    info.Remove("authToken");
                    connection.Id = Guid.NewGuid().ToString();
                    info["id"] = connection.Id;
                    // REGISTER names no client type; the SDK's clients are desktop clients.
                    info["clientType"] = "backend";
                    connection.Info = info;
                    lock (clients)
                        clients[connection.Id] = connection;
                    answer = new JObject { ["id"] = connection.Id };
                    break;
                case "LIST_FRONTEND_CLIENTS":
                case "LIST_BACKEND_CLIENTS":
                    string type = command == "LIST_FRONTEND_CLIENTS" ? "frontend" : "backend";
                    lock (clients)
                        answer = new JArray(clients.Values.Where(c => (string)c.Info["clientType"] == type).Select(c => c.Info));
                    break;
                case "FORWARD_MESSAGE":
                    var forwarded = payload?.DeepClone() ?? new JObject();
                    if (forwarded is JObject forwardedObject)
                        forwardedObject["sender"] = connection.Id;
                    foreach (var receiver in receivers)
                        SendText(receiver, new JObject { ["payload"] = forwarded });
                    break;
                case "DISCONNECT_CLIENTS":
                    foreach (var receiver in receivers)
                    {
                        lock (clients)
                            clients.Remove(receiver.Id);
                        Send(receiver, 8, new byte[] { 0x03, 0xe8 });
                    }
                    break;
                case "PING":
                    break;
                default:
                    SendError(connection, requestId, "InvalidRequestData", "Unknown command " + command);
                    return;
            }
            SendText(connection, new JObject { ["requestId"] = requestId, ["payload"] = answer });
        }

        private void SendError(Connection connection, JToken requestId, string type, string text)
        {
            SendText(connection, new JObject { ["requestId"] = requestId, ["errorType"] = type, ["errorMessage"] = text });
        }

        private void SendText(Connection connection, JObject message)
        {
            Send(connection, 1, Encoding.UTF8.GetBytes(message.ToString(Newtonsoft.Json.Formatting.None)));
        }

        private void Send(Connection connection, int opcode, byte[] data)
        {
            var frame = new MemoryStream();
            frame.WriteByte((byte)(0x80 | opcode));
            if (data.Length < 126)
                frame.WriteByte((byte)data.Length);
            else
            {
                bool small = data.Length < 65536;
                frame.WriteByte((byte)(small ? 126 : 127));
                for (int shift = small ? 8 : 56; shift >= 0; shift -= 8)
                    frame.WriteByte((byte)((long)data.Length >> shift));
            }
            frame.Write(data, 0, data.Length);
            try
            {
                lock (connection)
                    connection.Stream.Write(frame.ToArray(), 0, (int)frame.Length);
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
        }

        private static int ReadByte(Stream stream)
        {
            int b = stream.ReadByte();
            if (b < 0) throw new IOException("connection closed");
            return b;
        }

        private static long ReadBigEndian(Stream stream, int count)
        {
            long value = 0;
            foreach (var b in ReadExactly(stream, count))
                value = (value << 8) | b;
            return value;
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            var data = new byte[count];
            for (int read = 0; read < count;)
            {
                int n = stream.Read(data, read, count - read);
                if (n <= 0) throw new IOException("connection closed");
                read += n;
            }
            return data;
        }
    }
}
