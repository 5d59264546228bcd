// Stand-in for BestHTTP's WebSocket client, over System.Net.WebSockets.ClientWebSocket: Open connects
// on a worker thread, text and binary messages are sent in order, and OnOpen, OnMessage, OnBinary,
// OnClosed and OnError are raised on the main thread at the next frame. Sockets still open when the
// engine stand-in's player is reset are dropped without further callbacks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.Extensions;
using UnityEngine.StandIn;

namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);

    public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);

    public delegate void OnWebSocketBinaryDelegate(WebSocket webSocket, byte[] data);

    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, ushort code, string message);

    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, string reason);

    public enum WebSocketStates : byte
    {
        Connecting,
        Open,
        Closing,
        Closed,
        Unknown
    }

    public sealed class WebSocket
    {
        private static readonly HashSet<WebSocket> s_Live = new HashSet<WebSocket>();

        private readonly ClientWebSocket m_Socket = new ClientWebSocket();
        private readonly CancellationTokenSource m_Stop = new CancellationTokenSource();
        private readonly object m_SendLock = new object();
        private Task m_SendChain = Task.CompletedTask;
        private volatile WebSocketStates m_State = WebSocketStates.Unknown;

        static WebSocket()
        {
            Player.Resetting += () =>
            {
                WebSocket[] live;
                lock (s_Live)
                {
                    live = new WebSocket[s_Live.Count];
                    s_Live.CopyTo(live);
                    s_Live.Clear();
                }
                foreach (WebSocket socket in live)
                {
                    socket.m_Stop.Cancel();
                    socket.m_Socket.Abort();
                }
            };
        }

        public WebSocket(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; private set; }

        public WebSocketStates State => m_State;

        public bool IsOpen => m_State == WebSocketStates.Open;

        /// <summary>How long Open may take to connect.</summary>
        public TimeSpan ConnectTimeout { get; set; } = HTTPManager.ConnectTimeout;

        public OnWebSocketOpenDelegate OnOpen;

        public OnWebSocketMessageDelegate OnMessage;

        public OnWebSocketBinaryDelegate OnBinary;

        public OnWebSocketClosedDelegate OnClosed;

        public OnWebSocketErrorDelegate OnError;

        /// <summary>Connects; OnOpen or OnError follows.</summary>
        public void Open()
        {
            if (m_State != WebSocketStates.Unknown)
            {
                return;
            }
            m_State = WebSocketStates.Connecting;
            lock (s_Live)
            {
                s_Live.Add(this);
            }
            Task.Run(RunAsync);
        }

        public void Send(string message)
        {
            Enqueue(Encoding.UTF8.GetBytes(message), WebSocketMessageType.Text);
        }

        public void Send(byte[] data)
        {
            Enqueue(data, WebSocketMessageType.Binary);
        }

        /// <summary>Closes with the normal code; OnClosed follows.</summary>
        public void Close()
        {
            Close(1000, "Bye!");
        }

        public void Close(ushort code, string message)
        {
            if (m_State != WebSocketStates.Open)
            {
                if (m_State == WebSocketStates.Connecting)
                {
                    m_Stop.Cancel();
                }
                return;
            }
            m_State = WebSocketStates.Closing;
            lock (m_SendLock)
            {
                m_SendChain = m_SendChain.ContinueWith(_ => m_Socket.CloseOutputAsync((WebSocketCloseStatus)code, message, CancellationToken.None)).Unwrap();
            }
        }

        private void Enqueue(byte[] data, WebSocketMessageType type)
        {
            if (m_State != WebSocketStates.Open)
            {
                return;
            }
            lock (m_SendLock)
            {
                m_SendChain = m_SendChain.ContinueWith(_ => m_Socket.SendAsync(new ArraySegment<byte>(data), type, true, m_Stop.Token)).Unwrap();
            }
        }

        private async Task RunAsync()
        {
            try
            {
                using (var connect = CancellationTokenSource.CreateLinkedTokenSource(m_Stop.Token))
                {
                    connect.CancelAfter(ConnectTimeout);
                    await m_Socket.ConnectAsync(Uri, connect.Token).ConfigureAwait(false);
                }
                m_State = WebSocketStates.Open;
                MainThread.Post(() => OnOpen?.Invoke(this));

                var buffer = new byte[16 * 1024];
                var message = new MemoryStream();
                while (true)
                {
                    WebSocketReceiveResult result = await m_Socket.ReceiveAsync(new ArraySegment<byte>(buffer), m_Stop.Token).ConfigureAwait(false);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        ushort code = (ushort)(result.CloseStatus ?? WebSocketCloseStatus.NormalClosure);
                        string reason = result.CloseStatusDescription ?? string.Empty;
                        if (m_Socket.State == System.Net.WebSockets.WebSocketState.CloseReceived)
                        {
                            await m_Socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None).ConfigureAwait(false);
                        }
                        Finish();
                        MainThread.Post(() => OnClosed?.Invoke(this, code, reason));
                        return;
                    }
                    message.Write(buffer, 0, result.Count);
                    if (!result.EndOfMessage)
                    {
                        continue;
                    }
                    byte[] data = message.ToArray();
                    message.SetLength(0);
                    if (result.MessageType == WebSocketMessageType.Text)
                    {
                        string text = Encoding.UTF8.GetString(data);
                        MainThread.Post(() => OnMessage?.Invoke(this, text));
                    }
                    else
                    {
                        MainThread.Post(() => OnBinary?.Invoke(this, data));
                    }
                }
            }
            catch (Exception exception)
            {
                bool closedByUs = m_Stop.IsCancellationRequested;
                Finish();
                if (!closedByUs)
                {
                    string reason = exception.InnerException?.Message ?? exception.Message;
                    MainThread.Post(() => OnError?.Invoke(this, reason));
                }
            }
        }

        private void Finish()
        {
            m_State = WebSocketStates.Closed;
            lock (s_Live)
            {
                s_Live.Remove(this);
            }
            m_Socket.Dispose();
        }
    }
}
