/*
 * Wraps a WebSocket4Net client that watches a user-data endpoint and re-raises each incoming
 * message through its own MessageReceived event. StartListening creates, subscribes and opens one
 * socket. StopListening closes it, waits for the Closed state and disposes it, while
 * StopListeningAndForget closes and disposes it without waiting. The Websocket property is the
 * only shared state: null means there is no socket, and DeleteSocket returns it to null so
 * StartListening can run again.
 */
#region

using System;
using System.Threading.Tasks;
using WebSocket4Net;

#endregion

namespace MiroRel.Polyworks
{
    internal class PushNotificationsManager
    {
        #region Constructors

        public PushNotificationsManager()
        {
            // Callers may replace Uri, but the change only takes effect if made before
            // StartListening, since the socket is built from it there.
            Uri = "ws://localhost:8080/api/userdata/v1/watch";
            Websocket = null;
        }

        #endregion

        #region Fields, Properties

        private WebSocket Websocket { get; set; }

        public string Uri { get; set; }

        #endregion

        #region Event

        public event EventHandler<MessageReceivedEventArgs> MessageReceived;

        #endregion 

        #region WebSocket

        public void StartListening()
        {
            // Returns early while a socket exists, so repeated calls never open a second
            // connection or subscribe twice.
            if (Websocket != null)
            {
                return;
            }

            Websocket = new WebSocket(Uri);
            Websocket.MessageReceived += Websocket_MessageReceived;
            Websocket.Open();
        }

        public async Task StopListening()
        {
            if (Websocket == null)
            {
                return;
            }

            var timeElapsed = 0;
            Websocket.Close();

            // Polls every 50 ms, and the bound allows up to 401 waits (timeElapsed 0 through
            // 20000), roughly 20 seconds.
            while (Websocket.State != WebSocketState.Closed && timeElapsed <= 20000)
            {
                await Task.Delay(50);
                timeElapsed += 50;
            }

            var res = Websocket.State == WebSocketState.Closed;
            // The socket is disposed and cleared whether or not it reached Closed, so a later
            // StartListening can reconnect even when this method throws.
            DeleteSocket();

            if (!res)
            {
                throw new Exception("Cloud not close websocket connection");
            }
        }

        public void StopListeningAndForget()
        {
            Websocket.Close();
            DeleteSocket();
        }

        public bool IsWebSocketListening()
        {
            // True as soon as a socket exists, even before Open completes or after the connection
            // drops.
            return Websocket != null;
        }

        private void DeleteSocket()
        {
            if (Websocket == null)
            {
                return;
            }

            Websocket.Dispose();
            Websocket = null;
        }

        #endregion

        #region Callbacks

        private void Websocket_MessageReceived(object sender, EventArgs e)
        {
            // Subscribers receive the socket as sender.
            MessageReceived?.Invoke(sender, (MessageReceivedEventArgs)e);
        }
        #endregion
    }
}
