/*
 * Base for command handlers carried over a Stargate client: each instance adds itself to the
 * client on construction, sends commands to a set of clients, and parses incoming command data for
 * user handlers. Outgoing commands either fire and forget or get a fresh topic registered with the
 * client's command register, which collects one reply per target client. Incoming commands are
 * acknowledged or answered according to the response type the sender asked for.
 */
using Newtonsoft.Json.Linq;
using ElviDex.SDK.Stargate.Dto.Commands;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElviDex.SDK.Stargate.Commands
{
    public abstract class BaseCommand : Interfaces.IBaseCommand
    {
        /// <summary>
        /// Value is in seconds; SendCommand uses it when no positive timeout is given.
        /// </summary>
        protected int DefaultCommandTimeout { get { return 60; } }

        protected Interfaces.ICommandRegister Register { get { return this.Client.CommandRegister; } }

        private IStargateClient Client { get; set; }

        public BaseCommand(IStargateClient client)
        {
            this.Client = client;
            client.AddCommand(this);
        }
       
        public abstract Task ProcessCommandMessage(CommandPayload payload);

        public abstract void ProcessReplyMessage(CommandPayload payload);

        public abstract bool IsSupported(CommandPayload payload);

        protected async Task<List<Treply>> SendCommand<Treply>(
                    object data,
                    string[] clients,
                    string command,
                    CommandResponseType? response_type = null,
                    int? timeout = null)
        {
            var payload = new CommandPayload()
            {
                Command = command,
                Data = data != null ? data : new Dictionary<string, object>()
            };

            // No response type, or Reply, means fire and forget: nothing is registered and the
            // method returns null. Ack and Batch get a topic of the command name plus a new GUID,
            // so concurrent sends of the same command never collide in the register.
            if (response_type.HasValue && response_type != CommandResponseType.Reply)
            {
                payload.Response = new CommandResponse()
                {
                    Type = response_type.Value,
                    Topic = $"{command}-{Guid.NewGuid()}"
                };

                // The topic is registered before forwarding so a reply that arrives quickly finds
                // it. A null or non-positive timeout falls back to the default: timeout 0 gives 60
                // seconds, while timeout 5 gives 5 seconds.
                var result = Register.RegisterCommand<Treply>(payload.Response.Topic, clients, TimeSpan.FromSeconds(timeout > 0 ? timeout.Value : this.DefaultCommandTimeout));

                await this.Client.ForwardMessage(payload, clients);
                return await result;
            }

            await this.Client.ForwardMessage(payload, clients);
            return null;
        }

        private async Task SendReply(CommandPayload payload, Object data = null)
        {
            if (payload.Response.Type == CommandResponseType.Reply)
            {
                throw new ArgumentException("Refusing to reply to a command message which is already a reply.");
            }

            var reply = new CommandPayload()
            {
                Command = payload.Command,
                Response = new CommandResponse
                {
                    Topic = payload.Response?.Topic,
                    Type = CommandResponseType.Reply
                },
                Data = data != null ? data : new Dictionary<string, object>()
            };
            // The reply goes only to the original sender and reuses its topic, which together let
            // the sender's register find the waiting entry.
            await this.Client.ForwardMessage(reply, new string[] { payload.Sender });
        }

        protected async Task InvokeHandler<Tdata, Treply>(
            CommandPayload payload,
            object data,
            Func<Tdata, Task<Treply>> handler = null)
        {
            // Without a handler the command is ignored, including any acknowledgement the sender
            // is waiting for.
            if (handler == null)
            {
                return;
            }

            if (!(data is JObject))
            {
                throw new StargateException($"Data is a {data.GetType()}, expected it to be a JObject.");
            }

            var parsedData = ((JObject)data).ToObject<Tdata>();

            // For Ack, the empty acknowledgement is sent before the handler runs, so the sender's
            // wait ends even if the handler is slow or throws.
            if (payload.Response?.Type == CommandResponseType.Ack)
            {
                await SendReply(payload, null);
            }

            var reply = await handler.Invoke(parsedData);

            // For Batch, the handler's return value becomes the reply data and is sent only after
            // the handler completes.
            if (payload.Response?.Type == CommandResponseType.Batch)
            {
                await SendReply(payload, reply);
            }
        }

        protected async Task InvokeHandler<Tdata>(
            CommandPayload payload,
            object data,
            Func<Tdata, Task> handler = null)
        {
            if (handler == null)
            {
                return;
            }

            if (!(data is JObject))
            {
                throw new StargateException($"Data is a {data.GetType()}, expected it to be a JObject.");
            }

            var parsedData = ((JObject)data).ToObject<Tdata>();

            if (payload.Response?.Type == CommandResponseType.Ack)
            {
                await SendReply(payload, null);
            }

            await handler.Invoke(parsedData);
        }
    }
}
