using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElviDex.SDK.Stargate.Dto.Commands;

namespace ElviDex.SDK.Stargate.Commands.Interfaces
{
    /// <summary>
    /// Interface for the example Dummy commands.
    /// </summary>
    public interface IDummyCommand
    {
        /// <summary>
        /// Send an example no-reply command.
        /// </summary>
        /// <param name="data">The command data.</param>
        /// <param name="timeout">Optional timeout in milliseconds.</param>
        /// <param name="clientIds">Optional client IDs to target.</param>
        /// <returns>A task representing the operation.</returns>
        Task SendNoReplyExampleCommand(DummyNoReplyExampleCommandDto data, int? timeout = null, params string[] clientIds);

        /// <summary>
        /// Register a handler for the example no-reply command.
        /// </summary>
        /// <param name="handler">The handler function.</param>
        void RegisterNoReplyExampleHandler(Func<DummyNoReplyExampleCommandDto, Task> handler);

        /// <summary>
        /// Send an example acknowledgment reply command.
        /// </summary>
        /// <param name="data">The command data.</param>
        /// <param name="timeout">Optional timeout in milliseconds.</param>
        /// <param name="clientIds">Optional client IDs to target.</param>
        /// <returns>A task representing the operation.</returns>
        Task SendAckReplyExampleCommand(DummyAckReplyExampleCommandDto data, int? timeout = null, params string[] clientIds);

        /// <summary>
        /// Register a handler for the example acknowledgment reply command.
        /// </summary>
        /// <param name="handler">The handler function.</param>
        void RegisterAckReplyExampleHandler(Func<DummyAckReplyExampleCommandDto, Task> handler);

        /// <summary>
        /// Send an example batch reply command.
        /// </summary>
        /// <param name="data">The command data.</param>
        /// <param name="timeout">Optional timeout in milliseconds.</param>
        /// <param name="clientIds">Optional client IDs to target.</param>
        /// <returns>A list of batch replies.</returns>
        Task<List<DummyBatchReplyExampleReplyDto>> SendBatchReplyExampleCommand(DummyBatchReplyExampleCommandDto data, int? timeout = null, params string[] clientIds);

        /// <summary>
        /// Register a handler for the example batch reply command.
        /// </summary>
        /// <param name="handler">The handler function.</param>
        void RegisterBatchReplyExampleHandler(Func<DummyBatchReplyExampleCommandDto, Task<DummyBatchReplyExampleReplyDto>> handler);
    }
}
