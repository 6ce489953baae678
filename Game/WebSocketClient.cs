/*
 * Connects to a Socket.IO-style server: a blocking HTTP handshake yields a session id, then a
 * WebSocket is opened to the "/play" endpoint. Frames arrive on the socket's event callbacks and
 * are only enqueued; the owner must call Update regularly, which drains the queue and dispatches
 * each frame by its leading type digit to events or replies. Outgoing frames are formatted as
 * "type:id:endpoint:data" strings. JSON sends can register an ack callback in a static id-keyed
 * registry that is shared by every instance and consumed when a type-6 reply with that id arrives.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Security.Cryptography;

using UnityEngine;

using SuperSocket.ClientEngine;
using WebSocket4Net;

public class WebSocketClient
{
    private WebSocket websocket;
    private Log logger; 

    public int heartbeatPeriod = 1;
    public string handshake = null;
    public bool requested = false;
    public bool connected = false;
    public bool useBSON = false;

    public delegate void MessageHandler(string message);
    public event MessageHandler Connected;
    public event MessageHandler Message;
    public event MessageHandler Disconnected;
    public event MessageHandler Error;

    /// <summary>
    /// Used with a split limit of 4, so colons inside the data part stay intact.
    /// </summary>
    private static char[] SPLITCHARS = { ':' };
    private static char[] ACKSPLITCHARS = { '+' };

    private int _msgId = 0;
    private Queue incomingQ = new Queue();
    private Queue outgoingQ = new Queue();
    private Queue syncIncomingQ;
    private Queue syncOutgoingQ;

    /// <summary>
    /// Blocks the caller until the HTTP handshake completes. NoError only means the WebSocket was
    /// created and Open was called; connected becomes true later, in OnWebSocketOpened.
    /// </summary>
    public NetworkConnectionError Connect(string host, int port)
    {
        string requestUrl = "http://" + host + ":" + port + "/socket.io/1/";
		WWW requestDescriptor = new WWW(requestUrl);

        while (! requestDescriptor.isDone) {
            //NOP - loop until we get response
        }

        if (requestDescriptor.error == null) {
            logger.Info("WebSocketConnect.Open() www.text " + requestDescriptor.text);
            handshake = requestDescriptor.text;
            requested = true;
        } else {
            logger.Warn("WebSocketConnect.Open() www.error " + requestDescriptor.error);
            return NetworkConnectionError.ConnectionFailed;
        }

        if (requested) {
            try {
                // The first colon-separated field of the handshake is taken as the session id; for
                // "abc:60:60:websocket" the URL ends in "/socket.io/1/websocket/abc".
                string wsSessionId = handshake.Split(':')[0];
                string wsBaseUrl = "ws://" + host + ":" + port;
                websocket = new WebSocket(
                    String.Format("{0}/socket.io/1/websocket/{1}", wsBaseUrl, wsSessionId),
                    String.Empty,
                    WebSocketVersion.Rfc6455); // version 13
                // Handlers are attached before Open so the opened and closed callbacks cannot be
                // missed.
                websocket.EnableAutoSendPing = false;
                websocket.Opened += new EventHandler(OnWebSocketOpened);
                websocket.Error += new EventHandler<SuperSocket.ClientEngine.ErrorEventArgs>(OnWebSocketError);
                websocket.Closed += new EventHandler(OnWebSocketClosed);
                websocket.MessageReceived += new EventHandler<MessageReceivedEventArgs>(OnWebSocketMessageReceived);
                websocket.Open();
            } catch (Exception e) {
                logger.Error("WebSocketConnect.Open() WebSocket exception", e);
                if (Error != null) Error(e.ToString());
                return NetworkConnectionError.CreateSocketOrThreadFailure;
            }
        }

        return NetworkConnectionError.NoError;
    }

    /// <summary>
    /// Because ackRegistry is static, clearing it drops pending acks of every instance; ids restart
    /// at 1 afterwards. Exceptions are logged and not rethrown.
    /// </summary>
    public void Disconnect()
    {
        try {
            ackRegistry.Clear();
            connected = false;
            _msgId = 0;
            syncIncomingQ.Clear();
            syncOutgoingQ.Clear();
            if (websocket != null) {
                // The leave frame for "/play" is sent before the socket is closed.
                websocket.Send("0::/play"); // disconnect from the default room
                websocket.Close();
                websocket = null;
            }
        } catch (Exception e) {
            logger.Error("WebSocketConnect.Close() WebSocket exception", e);
        }
    }

    /// <summary>
    /// Set from OnWebSocketClosed and consumed in Update, so Disconnected is raised from the caller
    /// of Update rather than from the socket's callback.
    /// </summary>
    private bool invokeDisconnect = false; // queueing not possible in child events thread

    public WebSocketClient()
    {
        // Requires a GameObject named "Jeu" carrying a Log component, since logger is used by
        // every method.
        logger = GameObject.Find("Jeu").GetComponent<Log>();
        logger.Debug("WebSocketConnect started");

        // Both sides go through these wrappers so the socket callback's Enqueue and the drain in
        // ProcessWebSocketMessageReceived share one lock.
        syncIncomingQ = Queue.Synchronized(incomingQ);
        syncOutgoingQ = Queue.Synchronized(outgoingQ);            
    }

    //////////////////////////////////////////////////////////////////////////
    // engine.io handlers
    //////////////////////////////////////////////////////////////////////////
    private void OnWebSocketOpened(object sender, EventArgs e)
    {
        logger.Debug("WebSocketConnect.OnWebSocketOpened()");
        connected = true;
        // Joining "/play" only after the socket opens; sending earlier would have no open
        // connection.
        websocket.Send("1::/play");
    }
    //-------------------------------------------------------------------------
    private void OnWebSocketError(object sender, SuperSocket.ClientEngine.ErrorEventArgs e)
    {
        logger.Warn("WebSocketConnect.OnWebSocketError() " + e.Exception);
    }
    //-------------------------------------------------------------------------
    private void OnWebSocketClosed(object sender, EventArgs e)
    {
        logger.Debug("WebSocketConnect.OnWebSocketClosed()");
        invokeDisconnect = true;
        connected = false;
        requested = false;
    }
    //-------------------------------------------------------------------------
    private void OnWebSocketMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        logger.Debug("WebSocketConnect.OnWebSocketMessageReceived() " + e.Message);

        string message = e.Message;

        // Frames are only stored here; they are parsed and dispatched later when Update runs.
        syncIncomingQ.Enqueue(message);
    }

    //////////////////////////////////////////////////////////////////////////
    // engine.io message processing
    //////////////////////////////////////////////////////////////////////////
    private void ProcessWebSocketMessageReceived()
    {
        // The whole drain holds the queue's lock, so incoming frames wait until dispatch,
        // including any event subscribers it calls, finishes.
        lock(syncIncomingQ.SyncRoot) {
            while (syncIncomingQ.Count != 0) {
                string rawMessage = (string)syncIncomingQ.Dequeue();

                // Because of Multiline, a later line can satisfy the pattern, so the first
                // character may still fall outside 0 to 8 and reach the default branch.
                var pattern = @"^[0-8]{1}:";
                var regex = new System.Text.RegularExpressions.Regex(pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase
                           | System.Text.RegularExpressions.RegexOptions.Multiline);

                if (regex.IsMatch(rawMessage)) {

                    char msgType = rawMessage.First();
                    
                    switch (msgType) {
                    case '0':
                        OnDisconnectMessage(rawMessage);
                        break;
                    case '1':
                        OnConnectMessage(rawMessage);
                        break;
                    case '2':
                        OnHeartbeatMessage(rawMessage);
                        break;
                    case '3':
                        OnTextMessage(rawMessage);
                        break;
                    case '4':
                        OnJSONMessage(rawMessage);
                        break;
                    case '5':
                        OnMessage(rawMessage);
                        break;
                    case '6':
                        OnAckMessage(rawMessage);
                        break;
                    case '7':
                        OnErrorMessage(rawMessage);
                        break;
                    case '8':
                        OnNoopMessage(rawMessage);
                        break;
                    default:
                        logger.Warn("WebSocketConnect.OnWebSocketMessageReceived() undetermined message" + rawMessage);
                        break;
                    }
                } else {
                    logger.Error("WebSocketConnect.OnWebSocketMessageReceived() did not find matching message type" + rawMessage);
                }
            }

            syncIncomingQ.Clear();
        }
    }

    /// <summary>
    /// Must be called by the owner, for example once per frame, because this class is not a
    /// MonoBehaviour; it raises a pending local disconnect first, then processes received frames.
    /// </summary>
    public void Update()
    {
        if (invokeDisconnect) {
            invokeDisconnect = false;
            if (Disconnected != null) Disconnected("Local Disconnect");                        
        }

        ProcessQueues();
    }
    //-------------------------------------------------------------------------
    private void OnDisconnectMessage(string rawMessage)
    {
        logger.Debug("WebSocketConnect.OnDisconnectMessage() " + rawMessage);
        if (Disconnected != null) Disconnected(rawMessage);
    }
    private void OnConnectMessage(string rawMessage)
    {
        logger.Debug("WebSocketConnect.OnConnectMessage() " + rawMessage);
        if (Connected != null) Connected(rawMessage);
    }
    private void OnHeartbeatMessage(string rawMessage)
    {
        logger.Debug("WebSocketConnect.OnHeartbeatMessage() " + rawMessage);
        // Each server heartbeat is answered with a heartbeat frame.
        websocket.Send("2::");
    }
    private void OnTextMessage(string rawMessage)
    {
        logger.Debug("WebSocketConnect.OnTextMessage() " + rawMessage);
    }
    private void OnJSONMessage(string rawMessage)
    {
        logger.Debug("WebSocketConnect.OnJSONMessage() " + rawMessage);
        // For "4:1+:/play:{"a":1}" the parts are "4", "1+", "/play" and "{"a":1}"; only the last
        // is passed to Message, and frames with fewer than four parts are dropped.
        string[] parts = rawMessage.Split(SPLITCHARS, 4);
        if (parts.Length == 4) {
            if (Message != null) Message(parts[3]);                        
        }
    }
    private void OnMessage(string rawMessage)
    {
        logger.Debug("WebSocketConnect.OnMessage() " + rawMessage);
    }
    private void OnAckMessage(string rawMessage)
    {
        logger.Debug("WebSocketConnect.OnAckMessage() " + rawMessage);
        // For "6:::5+["ok"]" the data part is "5+["ok"]", which splits on the first plus into id 5
        // and payload ["ok"].
        string[] parts = rawMessage.Split(SPLITCHARS, 4);
        if (parts.Length == 4) {
            string json = parts[3];
            string[] subParts = json.Split(ACKSPLITCHARS, 2);

            if (subParts.Length == 2) {
                int ackId = 0;
                // A failed parse leaves ackId at 0.
                int.TryParse(subParts[0], out ackId);
                logger.Debug("WebSocketConnect.OnAckMessage() before invocation ackId = " + ackId);
                if (ackRegistry.ContainsKey(ackId)) {
                    // The callback runs once and is then removed, so a repeated ack with the same
                    // id finds nothing.
                    ackRegistry[ackId](subParts[1]);
                    ackRegistry.Remove(ackId);
                }
            }
        }
    }
    private void OnErrorMessage(string rawMessage)
    {
        logger.Debug("WebSocketConnect.OnErrorMessage() " + rawMessage);
        if (Error != null) Error(rawMessage);
    }
    private void OnNoopMessage(string rawMessage)
    {
        logger.Debug("WebSocketConnect.OnNoopMessage() " + rawMessage);
    }

    /// <summary>
    /// Sends a type-3 frame whose values are joined with commas; with _msgId at 4 and values a and
    /// b it sends "3:5:/play:a,b". The id is consumed but no ack callback is registered.
    /// </summary>
    public void sendMessage(ArrayList msg)
    {
        logger.Debug("WebSocketConnect.sendMessage() " + msg);
        int ackId = ++_msgId;
        websocket.Send("3:" + ackId + ":/play:" + string.Join(",", msg.ToArray()));
    }

    private static Dictionary<int,MessageHandler> ackRegistry = new Dictionary<int,MessageHandler>();

    /// <summary>
    /// With an ack the frame carries the new id and a plus, e.g. "4:7+:/play:{...}", and the
    /// callback waits in ackRegistry for OnAckMessage; without one the id field is empty,
    /// "4::/play:{...}".
    /// </summary>
    public void sendJSONMessage(string msg, string endpoint="/play", MessageHandler ack=null)
    {
        try {
            string replyArg = string.Empty;            
            if (ack != null) {
                int ackId = ++_msgId;
                ackRegistry.Add(ackId, ack);
                replyArg = "+";
                logger.Debug("WebSocketConnect.sendJSONMessage() msg = " + msg + " ackId = " + ackId);
                websocket.Send(String.Format("4:{0}{1}:{2}:{3}", ackId, replyArg, endpoint, msg));
            } else {
                logger.Debug("WebSocketConnect.sendJSONMessage() msg = " + msg);
                websocket.Send(String.Format("4::{0}:{1}", endpoint, msg));
            }
        } catch (Exception e) {
            logger.Warn("WebSocketConnect.sendJSONMessage() WebSocket exception", e);
            // A failed send while marked connected tears the connection down through Disconnect,
            // which also clears pending acks.
            if (connected) {
                logger.Warn("WebSocketConnect.sendJSONMessage() connected, calling Disconnect()");
                Disconnect();
            } else {
                logger.Warn("WebSocketConnect.sendJSONMessage() NOT connected");
            }
        }
    }

    /// <summary>
    /// Only the incoming queue is drained here.
    /// </summary>
    private void ProcessQueues()
    {
        ProcessWebSocketMessageReceived();
    }
}//-----------------------------------------------------------------------------
