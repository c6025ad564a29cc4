using System;
using System.Threading;
using System.Net.WebSockets;
using System.Text;
using System.Threading.Tasks;
using System.IO;
using ElviDex.SDK.Stargate.Client.Interfaces;

namespace ElviDex.SDK.Stargate.Client
{
    /// <summary>
    /// Wraps a ClientWebSocket and reports its life cycle through the OnOpen, OnClose, OnError and
    /// OnMessage callbacks. Handler exceptions never escape into the connection logic.
    /// </summary>
    public class WebSocketFacade : IStargateWebSocket, IDisposable
    {
        private int receiveBufferSize = 8192;
        private ClientWebSocket ws;
        private CancellationTokenSource cts;

        public Action<IStargateWebSocket> OnOpen { get; set; }
        public Action<IStargateWebSocket> OnClose { get; set; }
        public Action<IStargateWebSocket, StargateErrorEvent> OnError { get; set; }
        public Action<IStargateWebSocket, string> OnMessage { get; set; }

        /// <summary>
        /// Any exception thrown by the OnError handler is swallowed, so reporting an error can
        /// never raise another one.
        /// </summary>
        private void OnErrorExceptionsHandled(StargateErrorEvent evt)
        {
            try
            {
                OnError?.Invoke(this, evt);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// An exception thrown by the OnClose handler is passed on to OnError rather than thrown.
        /// </summary>
        private void OnCloseExceptionsHandled()
        {
            try
            {
                OnClose?.Invoke(this);
            }
            catch (Exception e)
            {
                OnErrorExceptionsHandled(new StargateErrorEvent("Exception when handling OnClose.", e));
            }
        }
        private void OnOpenExceptionsHandled()
        {
            try
            {
                OnOpen?.Invoke(this);
            }
            catch (Exception e)
            {
                OnErrorExceptionsHandled(new StargateErrorEvent("Exception when handling OnOpen.", e));
            }
        }

        /// <summary>
        /// Calling this again while the socket is open does nothing. Otherwise any previous socket
        /// is closed, disposed and replaced, along with its cancellation source.
        /// </summary>
        public async Task ConnectAsync(string uri)
        {
            //Keep an open connection, otherwise close and clear the existing one
            if (ws != null)
            {
                if (ws.State == WebSocketState.Open)
                {
                    return;
                }
                else
                {
                    // OnClose is raised before the old socket is disposed, so the handler still
                    // sees a socket object.
                    OnCloseExceptionsHandled();
                    ws.Dispose();
                }
            }

            ws = new ClientWebSocket();
            if (cts != null)
                cts.Dispose();
            cts = new CancellationTokenSource();

            try
            {
                await ws.ConnectAsync(new Uri(uri), cts.Token);
            }
            catch (Exception e)
            {
                // OnError is raised first, and the exception is then rethrown so the caller also
                // learns that the connect failed.
                OnErrorExceptionsHandled(new StargateErrorEvent("Exception connecting to websocket server", e));

                //Rethrow to indicate error during ConnectAsync
                throw e;
            }

            if (ws.State == WebSocketState.Open)
            {
                //Connection successfully opened
                OnOpenExceptionsHandled();
            }

            // The receive loop runs as a long-running task, and this await completes only when the
            // loop ends.
            await Task.Factory.StartNew(
                    ReceiveLoop, cts.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);

        }

        /// <summary>
        /// Receiving message loop from the websocket server. Will raise the <see cref="OnMessage"/> action event when a text message is received.
        /// This function should be kept to as few additional Task awaits as possible... Each await will delegate the task onto a different
        /// thread which overcomplicates things with the process lock and may result in out of order messages as different parts of messages finish processing.
        /// (Accomplishing the same goal of message order with minimal awaits resulted in developer friendly code which had much better performance).
        /// </summary>
        private async Task ReceiveLoop()
        {
            //Byte receive buffers
            MemoryStream messageInProgressBuffer = null;
            ArraySegment<byte> receiveBuffer = new ArraySegment<byte>(new byte[receiveBufferSize]);
            WebSocketReceiveResult receiveResult = null;

            try
            {
                // The loop ends when the socket is closed through CloseAsync (which sets cts to
                // null), when the token is cancelled, when a Close frame arrives or when the
                // connection drops.
                while (cts != null && !cts.Token.IsCancellationRequested)
                {
                    // Each message gets a fresh buffer because a message may arrive in several
                    // frames.
                    messageInProgressBuffer = new MemoryStream(receiveBufferSize);
                    do
                    {
                        try
                        {
                            receiveResult = await ws.ReceiveAsync(receiveBuffer, cts.Token);
                            // Close frames carry no text payload, so their bytes are not added to
                            // the message.
                            if (receiveResult.MessageType != WebSocketMessageType.Close)
                            {
                                messageInProgressBuffer.Write(receiveBuffer.Array, 0, receiveResult.Count);
                            }
                        }
                        catch (InvalidOperationException e)
                        {
                            OnErrorExceptionsHandled(new StargateErrorEvent("Exception receiving data from websocket.", e));
                            return;
                        }
                    }
                    while (!receiveResult.EndOfMessage);

                    if (receiveResult.MessageType == WebSocketMessageType.Close)
                    {
                        OnCloseExceptionsHandled();
                        break;
                    }

                    // The stream is rewound so the reader starts at the first byte that was
                    // written.
                    messageInProgressBuffer.Position = 0;

                    string msg = null;
                    // The StreamReader detects the encoding from a byte order mark and otherwise
                    // reads UTF-8. Disposing the reader also disposes the stream.
                    using (StreamReader reader = new StreamReader(messageInProgressBuffer))
                    {
                        msg = reader.ReadToEnd();
                    }
                    messageInProgressBuffer.Dispose();

                    try
                    {
                        // Messages are delivered one at a time, in the order received, on the
                        // receive loop's own thread.
                        OnMessage?.Invoke(this, msg);
                    }
                    catch (Exception e)
                    {
                        OnErrorExceptionsHandled(new StargateErrorEvent($"Exception when handling message from Stargate: \"{msg}\"", e));
                    }
                }
            }
            catch (TaskCanceledException) { }
            // A connection that the server drops without a Close frame is closed as well.
            catch (WebSocketException) { OnCloseExceptionsHandled(); }
            finally
            {
                messageInProgressBuffer?.Dispose();
            }
        }

        /// <summary>
        /// This requires ConnectAsync to have run first, because ws and cts are null before then
        /// and after CloseAsync.
        /// </summary>
        public virtual Task SendAsync(string message)
        {
            var messageBuffer = Encoding.UTF8.GetBytes(message);
            return ws.SendAsync(new ArraySegment<byte>(messageBuffer), WebSocketMessageType.Text, true, cts.Token);
        }

        /// <summary>
        /// Only the output side is closed, with a normal-closure status. Afterwards ws and cts are
        /// cleared, so a later ConnectAsync builds a new socket.
        /// </summary>
        public async Task CloseAsync()
        {
            if (ws == null)
                return;

            if (ws.State == WebSocketState.Open)
            {
                await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
            }

            ws.Dispose();
            ws = null;
            cts.Dispose();
            cts = null;
        }

        public void Dispose()
        {
            // This blocks on the asynchronous close.
            CloseAsync().Wait();
        }
    }
}
