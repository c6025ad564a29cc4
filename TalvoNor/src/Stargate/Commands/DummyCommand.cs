/*
 * Example command set with three delivery modes on top of BaseCommand: a command with no reply,
 * one acknowledged by each receiver, and one whose receivers each return a DTO. Send methods
 * choose the response type, register methods store one user handler per command,
 * ProcessCommandMessage validates incoming data and runs the matching handler, and
 * ProcessReplyMessage hands replies to the command register so the sender's wait can finish.
 */
using ElviDex.SDK.Stargate.Dto.Commands;
using ElviDex.SDK.Stargate.Validators;
using ElviDex.SDK.Util;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace ElviDex.SDK.Stargate.Commands
{
    public class DummyCommand : BaseCommand, Interfaces.IDummyCommand
    {
        /// <summary>
        /// Each command has one handler; registering again replaces the previous one, and with a
        /// null handler incoming commands of that kind do nothing, so an Ack command then never
        /// gets its acknowledgement.
        /// </summary>
        private Func<DummyNoReplyExampleCommandDto, Task> userNoReplyExampledHandler;
        private Func<DummyAckReplyExampleCommandDto, Task> userAckReplyExampleHandler;
        private Func<DummyBatchReplyExampleCommandDto, Task<DummyBatchReplyExampleReplyDto>> userBatchReplyExampleHandler;

        public DummyCommand(IStargateClient client) : base(client)
        {

        }

        /// <summary>
        /// Enum.TryParse matches member names, so incoming command strings must spell a name
        /// exactly, in the same case.
        /// </summary>
        private enum DummyCommandTypeEnum
        {
            [EnumMember(Value = "DUMMY_NO_REPLY_EXAMPLE")]
            DUMMY_NO_REPLY_EXAMPLE,
            [EnumMember(Value = "DUMMY_ACK_REPLY_EXAMPLE")]
            DUMMY_ACK_REPLY_EXAMPLE,
            [EnumMember(Value = "DUMMY_BATCH_REPLY_EXAMPLE")]
            DUMMY_BATCH_REPLY_EXAMPLE,
        }
        public override bool IsSupported(CommandPayload payload)
        {
            // The call is case-sensitive because ignoreCase is false; Enum.TryParse also accepts
            // numeric strings, so this can return true for input that names no member.
            return Enum.TryParse<DummyCommandTypeEnum>(payload.Command, false, out var parsed);
        }

        /// <exception cref="StargateException"></exception>
        public override Task ProcessCommandMessage(CommandPayload payload)
        {
            DummyCommandTypeEnum parsed;
            if (!Enum.TryParse<DummyCommandTypeEnum>(payload.Command, false, out parsed))
            {
                throw new StargateException("Can not handle command " + payload.Command);
            }
            // The default branch catches numeric command strings that parsed but match no member.
            switch (parsed) {
                case DummyCommandTypeEnum.DUMMY_NO_REPLY_EXAMPLE:
                    DummyCommandPayloadValidator.IsNoReplyExampleCommandDto(payload.Data);
                    return this.InvokeHandler<DummyNoReplyExampleCommandDto>(payload, payload.Data, this.userNoReplyExampledHandler);
                case DummyCommandTypeEnum.DUMMY_ACK_REPLY_EXAMPLE:
                    DummyCommandPayloadValidator.IsAckReplyExampleCommandDto(payload.Data);
                    return this.InvokeHandler<DummyAckReplyExampleCommandDto>(payload, payload.Data, this.userAckReplyExampleHandler);
                case DummyCommandTypeEnum.DUMMY_BATCH_REPLY_EXAMPLE:
                    DummyCommandPayloadValidator.IsBatchReplyExampleCommandDto(payload.Data);
                    return this.InvokeHandler<DummyBatchReplyExampleCommandDto, DummyBatchReplyExampleReplyDto>(payload, payload.Data, this.userBatchReplyExampleHandler);
                default:
                    throw new StargateException("Can not handle command " + payload.Command);
            }
        }

        public override void ProcessReplyMessage(CommandPayload payload)
        {
            if (payload.Response == null)
            {
                throw new StargateException("Cannot process reply-message without response-payload");
            }
            DummyCommandTypeEnum parsed;
            if (!Enum.TryParse<DummyCommandTypeEnum>(payload.Command, false, out parsed))
            {
                throw new StargateException("Can not handle command " + payload.Command);
            }

            // Commands without a reply never expect answers, so a reply to one is an error. Ack
            // replies are not checked; only Batch reply data goes through the validator before the
            // reply completes the sender's waiting entry.
            switch (parsed)
            {
                case DummyCommandTypeEnum.DUMMY_NO_REPLY_EXAMPLE:
                    throw new StargateException("Can not handle reply for command (fire and forget) " + payload.Command);
                case DummyCommandTypeEnum.DUMMY_ACK_REPLY_EXAMPLE:
                case DummyCommandTypeEnum.DUMMY_BATCH_REPLY_EXAMPLE:
                    switch(parsed)
                    {
                        case DummyCommandTypeEnum.DUMMY_BATCH_REPLY_EXAMPLE:
                            DummyCommandPayloadValidator.IsBatchReplyExampleReplyDto(payload.Data);
                            break;
                    }
                    
                    // Topic and sender identify the waiting entry; UpdateCommand throws for a
                    // topic that has already timed out or for a second reply from the same sender.
                    this.Register.UpdateCommand(payload.Response.Topic, payload.Sender, payload.Data);
                    break;
                default:
                    throw new StargateException("Invalid dummy client commant " + payload.Command);
            }
        }

        public Task SendNoReplyExampleCommand(DummyNoReplyExampleCommandDto data, int? timeout = null, params string[] clients)
        {
            // With no response type, SendCommand forwards the message and returns without waiting,
            // so this task ends once forwarding is done.
            return this.SendCommand<Object>(data, clients, DummyCommandTypeEnum.DUMMY_NO_REPLY_EXAMPLE.GetEnumMemberValue(), null, timeout);
        }

        public void RegisterNoReplyExampleHandler(Func<DummyNoReplyExampleCommandDto, Task> handler)
        {
            this.userNoReplyExampledHandler = handler;
        }

        public Task SendAckReplyExampleCommand(DummyAckReplyExampleCommandDto data, int? timeout = null, params string[] clients)
        {
            // Waits until every target acknowledges or the timeout passes; the resulting list is
            // discarded.
            return this.SendCommand<Object>(data, clients, DummyCommandTypeEnum.DUMMY_ACK_REPLY_EXAMPLE.GetEnumMemberValue(), CommandResponseType.Ack, timeout);
        }

        public void RegisterAckReplyExampleHandler(Func<DummyAckReplyExampleCommandDto, Task> handler)
        {
            this.userAckReplyExampleHandler = handler;
        }

        /// <exception cref="StargateException"></exception>
        public Task<List<DummyBatchReplyExampleReplyDto>> SendBatchReplyExampleCommand(
                                DummyBatchReplyExampleCommandDto data,
                                int? timeout = null,
                                params string[] clients)
        {
            // The result holds one reply per client, in the order of clients; if any client fails
            // to reply, the whole call fails with a timeout exception.
            return this.SendCommand<DummyBatchReplyExampleReplyDto>(data, clients, DummyCommandTypeEnum.DUMMY_BATCH_REPLY_EXAMPLE.GetEnumMemberValue(), CommandResponseType.Batch, timeout);
        }

        public void RegisterBatchReplyExampleHandler(Func<DummyBatchReplyExampleCommandDto, Task<DummyBatchReplyExampleReplyDto>> handler)
        {
            this.userBatchReplyExampleHandler = handler;
        }
    }
}
