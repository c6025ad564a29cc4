/*
 * Tracks outstanding command replies by topic: each topic maps to one completion source per target
 * client, guarded by a lock on the dictionary itself. RegisterCommand creates the entries and
 * waits until every client has answered or the timeout passes; UpdateCommand, called when a reply
 * arrives, completes the matching client's entry. The topic is removed in both outcomes, so a late
 * reply after a timeout finds no topic and throws.
 */
using Newtonsoft.Json.Linq;
using ElviDex.SDK.Stargate.Commands.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ElviDex.SDK.Stargate.Commands
{
    public class CommandRegister : ICommandRegister
    {
        private class OpenClientCommand
        {
            public string ClientId { get; set; }

            public TaskCompletionSource<Object> TaskCompletionSource { get; set; }
        }

        private Dictionary<string, ICollection<OpenClientCommand>> OpenCommands
        {
            get;
        }

        public CommandRegister()
        {
            this.OpenCommands = new Dictionary<string, ICollection<OpenClientCommand>>();
        }

        public async Task<List<Treply>> RegisterCommand<Treply>(string topic, string[] client_ids, TimeSpan timeout)
        {
            var tasks = new List<Task<Object>>();

            lock (this.OpenCommands)
            {
                // A topic must be unique while it is open; registering the same topic again throws
                // instead of overwriting entries that are still waiting.
                if (this.OpenCommands.ContainsKey(topic))
                {
                    throw new StargateException("Cannot register command: Topic " + topic + " already exists.");
                }

                var openClientCommands = new List<OpenClientCommand>();
                foreach (var client_id in client_ids)
                {
                    var taskSource = new TaskCompletionSource<Object>();
                    openClientCommands.Add(new OpenClientCommand{
                        ClientId = client_id,
                        TaskCompletionSource = taskSource
                    });
                    tasks.Add(taskSource.Task);
                }

                this.OpenCommands[topic] = openClientCommands;
            }
            // An empty client list yields an already completed WhenAll, so the call returns an
            // empty list at once.
            var all_task = Task.WhenAll(tasks);

            using (var timeout_cancellation_token_source = new CancellationTokenSource())
            {
                // Whichever task finishes first wins; cancelling the delay after success stops its
                // timer before the token source is disposed.
                if ((await Task.WhenAny(all_task, Task.Delay(timeout, timeout_cancellation_token_source.Token))) == all_task)
                {
                    timeout_cancellation_token_source.Cancel();
                    // WhenAll keeps task order, so the results line up with client_ids rather than
                    // with the order in which replies arrived.
                    List<Object> objs = (await all_task).ToList();
                    lock (this.OpenCommands)
                    {
                        this.OpenCommands.Remove(topic);
                    }
                    // A JObject reply is deserialized into Treply, an object already of a
                    // compatible type is cast, and anything else throws.
                    return objs.Select(data =>
                    {
                        if (data is JObject)
                        {
                            return ((JObject)data).ToObject<Treply>();
                        }
                        else if (typeof(Treply).IsAssignableFrom(data.GetType()))
                        {
                            return (Treply) data;
                        }
                        else
                        {
                            throw new StargateException($"Data is a {data.GetType()}, expected it to be a JObject or assignable to {typeof(Treply)}.");
                        }
                    }).ToList();
                }
                else
                {
                    lock (this.OpenCommands)
                    {
                        this.OpenCommands.Remove(topic);
                    }
                    throw new StargateCommandTimeoutException("Command with topic '" + topic + "' timed out.");
                }
            }
        }

        public void UpdateCommand(string topic, string client_id, object data)
        {
            OpenClientCommand command;
            lock (this.OpenCommands)
            {
                if (!this.OpenCommands.ContainsKey(topic))
                {
                    throw new StargateException("Cannot update registered command: Topic '" + topic + "' was not found.");
                }

                // Only the dictionary lookup is locked; the task is completed outside the lock so
                // code awaiting it does not run while the lock is held.
                command = this.OpenCommands[topic].FirstOrDefault(x => x.ClientId == client_id);
            }
            if (command == null)
            {
                throw new StargateException("Cannot update registered command with topic '" + topic + "': Client '" + client_id + " was not found.'");
            }

            // TrySetResult returns false when this client has already replied, so a duplicate
            // reply throws.
            var success = command.TaskCompletionSource.TrySetResult(data);

            if (!success)
            {
                throw new StargateException("Failed to update registered command with topic '" + topic + "' for client '"+client_id+".'");
            }
        }

        public int PendingClientsCount(string topic)
        {
            return PendingClients(topic).Count();
        }

        /// <summary>
        /// Lists every client registered under the topic, whether or not it has replied; an unknown
        /// topic yields an empty sequence. The list is built inside the lock, so callers enumerate
        /// a copy.
        /// </summary>
        public IEnumerable<string> PendingClients(string topic)
        { 
            lock (this.OpenCommands)
            {
                return this.OpenCommands
                    .Where(kvp => kvp.Key == topic)
                    .SelectMany(kvp =>
                    {
                        return kvp.Value.Select(c => c.ClientId);
                    }).ToList(); 
            }
        }
    }

}
