/*
 * Integration tests for the Stargate messaging clients against a live hub from the shared fixture.
 * Two clients, sender and receiver, use one authentication client, connect and register, then
 * exchange forwarded messages, commands with and without replies, and disconnects. Each test calls
 * Register before it uses the ids that Register stores. Callbacks are awaited through Within, so a
 * lost message fails the test after ten seconds instead of hanging. Two tests work one level below
 * the clients, on WebSocketClient and WebSocketFacade, and check that a failed send and a
 * connection dropped without a close frame both reach the caller instead of leaving it waiting.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using ElviDex.SDK.Stargate;
using ElviDex.SDK.Stargate.Client;
using ElviDex.SDK.Stargate.Commands;
using ElviDex.SDK.Stargate.Dto.Commands;
using ElviDex.SDK.Stargate.DTO;
using ElviDex.Tests.Sdk;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ElviDex.Tests.Geometry
{
    [Collection("SdkSettings")]
    public class StargateTests : IDisposable
    {
        /// <summary>
        /// Both clients share one authentication client and one hub. They stay unregistered until
        /// Register runs.
        /// </summary>
        private readonly StargateClient sender, receiver;
        /// <summary>
        /// Register fills these with the ids the hub hands out; tests compare them with client
        /// listings and with the sender field of forwarded messages.
        /// </summary>
        private string senderId, receiverId;

        public StargateTests(StandInFixture standIn)
        {
            var auth = standIn.NewAuthenticationClient();
            auth.Authenticate(StandInFixture.User, StandInFixture.Password).GetAwaiter().GetResult();
            var hub = new Uri(standIn.Server.BaseUrl).Authority;
            sender = new StargateClient(hub, auth);
            receiver = new StargateClient(hub, auth);
        }

        public void Dispose()
        {
            sender.Dispose();
            receiver.Dispose();
        }

        /// <summary>
        /// InitAsync must finish on both clients before either registers. Tests set the callbacks
        /// they need before calling this, so nothing that arrives during registration is missed.
        /// </summary>
        private async Task Register()
        {
            await sender.InitAsync();
            await receiver.InitAsync();
            senderId = await sender.RegisterAsync("sender", "1.0", "os", "host", "user");
            receiverId = await receiver.RegisterAsync("receiver", "1.0", "os", "host", "user");
        }

        private static async Task<T> Within<T>(TaskCompletionSource<T> source)
        {
            // WhenAny returns whichever task finishes first. Asserting that it is the source's
            // task fails the test after 10 000 ms instead of waiting forever, and it guarantees
            // that the following Result reads a completed task and cannot block.
            Assert.Same(source.Task, await Task.WhenAny(source.Task, Task.Delay(10000)));
            return source.Task.Result;
        }

        [Fact]
        public async Task ClientsRegisterAreListedAndMessagesForwardedWithTheSender()
        {
            var received = new TaskCompletionSource<JObject>();
            // The handler is set before registering, so it is already in place when the forwarded
            // message arrives.
            receiver.OnMessageReceived = (c, e) => received.TrySetResult(e.JsonObject);
            await Register();

            var listed = (await sender.ListBackendClients()).Select(c => c.Id).ToList();
            Assert.Contains(senderId, listed);
            Assert.Contains(receiverId, listed);
            await sender.ForwardMessage(new { text = "hi" }, receiverId);
            var message = await Within(received);
            Assert.Equal("hi", (string)message["text"]);
            // The forwarded object carries the sending client's id as "sender", besides the text
            // the sender wrote.
            Assert.Equal(senderId, (string)message["sender"]);
            // A target that never registered is refused with StargateInvalidTargetException
            // instead of being silently dropped.
            await Assert.ThrowsAsync<StargateInvalidTargetException>(() => sender.ForwardMessage(new { text = "lost" }, "no-such-client"));
        }

        [Fact]
        public async Task DummyCommandsRunOnTheReceiverAndRepliesComeBack()
        {
            await Register();
            var receiverCommand = new DummyCommand(receiver);
            var noReply = new TaskCompletionSource<string>();
            // The handlers sit on the receiver's DummyCommand; the sender's own DummyCommand only
            // sends, naming receiverId as the target.
            receiverCommand.RegisterNoReplyExampleHandler(dto => { noReply.TrySetResult(dto.Text); return Task.CompletedTask; });
            receiverCommand.RegisterAckReplyExampleHandler(dto => Task.CompletedTask);
            receiverCommand.RegisterBatchReplyExampleHandler(dto => Task.FromResult(new DummyBatchReplyExampleReplyDto { Mesh = "m", Visible = true }));
            var senderCommand = new DummyCommand(sender);

            // The no-reply command passes null where the reply-expecting calls pass 10. Its
            // arrival can only be seen through the handler's completion source.
            await senderCommand.SendNoReplyExampleCommand(new DummyNoReplyExampleCommandDto { Text = "fire" }, null, receiverId);
            Assert.Equal("fire", await Within(noReply));
            await senderCommand.SendAckReplyExampleCommand(new DummyAckReplyExampleCommandDto { Text = "ack" }, 10, receiverId);
            var replies = await senderCommand.SendBatchReplyExampleCommand(new DummyBatchReplyExampleCommandDto(), 10, receiverId);
            Assert.Equal("m", replies.Single().Mesh);
            Assert.True(replies.Single().Visible);
        }

        [Fact]
        public async Task CommandWithoutReplyTimesOut()
        {
            await Register();
            // The receiver's DummyCommand registers no batch handler, so nothing answers, and the
            // sender's wait of 1 ends in StargateCommandTimeoutException.
            new DummyCommand(receiver);
            await Assert.ThrowsAsync<StargateCommandTimeoutException>(() => new DummyCommand(sender).SendBatchReplyExampleCommand(new DummyBatchReplyExampleCommandDto(), 1, receiverId));
        }

        private class UnsentSocket : WebSocketFacade
        {
            /// <summary>
            /// Every send fails at once, which lets the test check that the pending request fails
            /// with this exception instead of waiting for an answer.
            /// </summary>
            public override Task SendAsync(string message) => Task.FromException(new WebSocketException("not sent"));
        }

        [Fact]
        public async Task AFailedSendFailsItsRequest()
        {
            var client = new WebSocketClient();
            client.Init(new UnsentSocket());
            var request = client.SendAsync(new StargateMessage());
            Assert.Same(request, await Task.WhenAny(request, Task.Delay(10000)));
            await Assert.ThrowsAsync<WebSocketException>(() => request);
        }

        [Fact]
        public async Task AConnectionDroppedWithoutACloseFrameIsReportedClosed()
        {
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint when
            // connecting.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var server = Task.Run(() =>
            {
                // answers the upgrade, then drops the connection
                using (var connection = listener.AcceptTcpClient())
                {
                    var stream = connection.GetStream();
                    var reader = new StreamReader(stream);
                    string line, key = null;
                    // Reads the upgrade request's header lines up to the blank line that ends
                    // them. "Sec-WebSocket-Key:" is 18 characters long, so the rest of that line
                    // is the client key.
                    while ((line = reader.ReadLine()) != "")
                        if (line.StartsWith("Sec-WebSocket-Key:")) key = line.Substring(18).Trim();
                    // This is the accept value the WebSocket handshake requires, derived from the
                    // client key; without it the client rejects the upgrade.
                    var accept = Convert.ToBase64String(SHA1.Create().ComputeHash(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
                    var head = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                }
                // Leaving the using block closes the TCP connection without sending any WebSocket
                // close frame, which is the case under test.
                listener.Stop();
            });
            var closed = new TaskCompletionSource<bool>();
            var socket = new WebSocketFacade { OnClose = s => closed.TrySetResult(true) };
            await socket.ConnectAsync("ws://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/");
            Assert.True(await Within(closed));
            // Awaiting the server task makes any exception thrown in the handshake code fail the
            // test.
            await server;
        }

        [Fact]
        public async Task DisconnectedClientIsToldSo()
        {
            var disconnected = new TaskCompletionSource<bool>();
            receiver.OnDisconnect = (c, e) => disconnected.TrySetResult(true);
            await Register();
            // The sender asks the hub to disconnect the receiver. The receiver's OnDisconnect must
            // then fire, and the hub must stop listing it.
            await sender.DisconnectClients(receiverId);
            Assert.True(await Within(disconnected));
            Assert.DoesNotContain(receiverId, (await sender.ListBackendClients()).Select(c => c.Id));
        }
    }
}
