/*
 * Payload shapes for the example commands: text for the no-reply and ack commands, an empty batch
 * request, and a mesh string with a visibility flag returned by each client in a batch reply.
 */
using ElviDex.SDK.Stargate.Validators;

namespace ElviDex.SDK.Stargate.Dto.Commands
{
    public class DummyNoReplyExampleCommandDto
    {

        public string Text { get; set; }
    }

    public class DummyAckReplyExampleCommandDto
    {

        public string Text { get; set; }
    }

    public class DummyBatchReplyExampleCommandDto
    {
    }

    public class DummyBatchReplyExampleReplyDto
    {
        public string Mesh { get; set; }

        public bool Visible { get; set; }
    }
}
