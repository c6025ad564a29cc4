/*
 * Connects two Stargate clients that share one signed-in authentication client and exercises the
 * hub between them. Run needs host:port plus user and password, hands the other arguments to
 * SdkExample.StartContainer so an optional URL is handled there, signs in and drives RunAsync
 * synchronously, disposing both clients afterwards. RunAsync sets the receiver's handlers,
 * initializes and registers both clients, lists clients, forwards a message, has the receiver
 * answer a batch-reply command from the sender, then disconnects the receiver and waits for the
 * disconnect event.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ElviDex.SDK.Factory;
using ElviDex.SDK.Stargate;
using ElviDex.SDK.Stargate.Commands;
using ElviDex.SDK.Stargate.Dto.Commands;

namespace ElviDex.Examples
{
    /// <summary>
    /// The Stargate hub (e.g. stubs/BackendStandIn): two clients connect and register with the
    /// signed-in user's token, list the clients, forward a message, send a DummyCommand with a batch
    /// reply from one to the other, and one disconnects the other.
    /// Arguments: host:port [platform URL] user password.
    /// </summary>
    static class StargateExample
    {
        public static int Run(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("usage: ElviDex.Examples.exe stargate 127.0.0.1:PORT [https://127.0.0.1:PORT] <user> <password>");
                return 1;
            }
            // Skip(1) drops host:port, so "host:port URL user password" passes "URL user
            // password"; three arguments make StartContainer store the URL.
            var container = SdkExample.StartContainer(args.Skip(1).ToArray());
            var auth = container.Resolve<ITalvoNorTypedFactory>().CreateAuthenticationClient("ElviDexExamples");
            auth.Authenticate(args[args.Length - 2], args[args.Length - 1]).GetAwaiter().GetResult();
            using (var sender = new StargateClient(args[0], auth))
            using (var receiver = new StargateClient(args[0], auth))
                RunAsync(sender, receiver).GetAwaiter().GetResult();
            return 0;
        }

        static async Task RunAsync(StargateClient sender, StargateClient receiver)
        {
            var disconnected = new ManualResetEventSlim();
            // The receiver's handlers are assigned before InitAsync, ahead of any message or
            // disconnect sent to it.
            receiver.OnMessageReceived = (client, evt) => Console.WriteLine("receiver got the message " + evt.JsonObject.ToString(Newtonsoft.Json.Formatting.None));
            receiver.OnDisconnect = (client, evt) => { Console.WriteLine("receiver disconnected: " + evt.Message); disconnected.Set(); };
            await sender.InitAsync();
            await receiver.InitAsync();
            var senderId = await sender.RegisterAsync("example sender", "1.0", Environment.OSVersion.ToString(), Environment.MachineName, Environment.UserName);
            var receiverId = await receiver.RegisterAsync("example receiver", "1.0", Environment.OSVersion.ToString(), Environment.MachineName, Environment.UserName);
            Console.WriteLine($"registered sender {senderId} and receiver {receiverId}");
            foreach (var client in await sender.ListBackendClients())
                Console.WriteLine($"client {client.Id}: {client.ClientName} {client.ClientVersion} on {client.HostName}");

            await sender.ForwardMessage(new { text = "hello" }, receiverId);

            // The handler is registered on the receiver before the sender sends, so the command
            // has something to answer it.
            var receiverCommands = new DummyCommand(receiver);
            receiverCommands.RegisterBatchReplyExampleHandler(dto => Task.FromResult(new DummyBatchReplyExampleReplyDto { Mesh = "mesh from " + receiverId, Visible = true }));
            var replies = await new DummyCommand(sender).SendBatchReplyExampleCommand(new DummyBatchReplyExampleCommandDto(), 10, receiverId);
            foreach (var reply in replies)
                Console.WriteLine($"batch reply: mesh '{reply.Mesh}', visible {reply.Visible}");

            await sender.DisconnectClients(receiverId);
            // The wait is capped at 5000 ms and its result is ignored, so a disconnect event that
            // never arrives does not hang the run.
            disconnected.Wait(5000);
        }
    }
}
