/*
 * Receives race data over a socket, optionally framed as WebSocket, and turns it into typed
 * messages for a DataStream. ConnectSocketClient builds a chain in which socket buffers go into a
 * WebSocket assembler when a path is set, then into a Racecast record assembler, whose records are
 * converted and enqueued. Base64 text messages from the browser or an editor client are parsed
 * into the same queue. Update, called each frame, either drains the queue through a dispatch table
 * and then reads new socket buffers, or retries the connection after the configured interval.
 * Connection state is published through RaceFeedConnectionStatus, whose disconnect and connecting
 * states clear the queue.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

using BelleBex.Config;
using BelleBex.Data.Messages;
using BelleBex.Data.Racecast;
using BelleBex.Util;

namespace BelleBex.Data
{
    // manages incoming data
    public class DataManager
    {
        private readonly DataStream _dataStream;

        /// <summary>
        /// Queue.Synchronized serializes Enqueue, Dequeue and Clear, so assembler callbacks,
        /// browser messages and the per-frame drain can share this queue.
        /// </summary>
        private readonly Queue _inputQueue = Queue.Synchronized(new Queue());

        /// <summary>
        /// With this false, _base64Client stays null, so the static Send overloads and Run's
        /// simulation-ready event send nothing.
        /// </summary>
        private static readonly bool CONNECT_DATAFEED = false;
        private static readonly bool CONNECT_RACECAST = true;
        /// <summary>
        /// Static and shared by every instance, because the static Send overloads use it.
        /// </summary>
        private static Base64Client _base64Client = null;
        
        private bool _inFocus = true;

        /// <summary>
        /// Kept so that ProcessReconnects can reopen the same feed, and so that Connect can choose
        /// the feed for the next attempt.
        /// </summary>
        private Host _lastHost;
        private SimpleSocketClient _client;
        private WebSocketAssembler _websocketAssembler;
        private RacecastRecordAssembler _racecastAssembler;

        /// <summary>
        /// Counts attempts in the current reconnect round; it is reset whenever any socket buffer
        /// arrives.
        /// </summary>
        private int _retries = 0;
        private float _lastConnectionAttempt;
        
        //Resource pressure logging
        private int _lastLog = 0;
        /// <summary>
        /// Buffers read since the last 30-second reset; _readTotal is never reset.
        /// </summary>
        private int _readNew = 0;
        private int _readTotal = 0;

        // Use this for initialization
        public DataManager(DataStream dataStream)
        {
            Log.Debug("Constructing DataManager");
            _dataStream = dataStream;

            // Starting at float.MinValue makes any finite age limit in IsConnectionAlive fail
            // until the first record arrives.
            LatestMessageReceivedTime = float.MinValue;

            RaceFeedConnectionStatus.OnChange += OnStatusChange;

            if (CONNECT_DATAFEED && Application.isEditor)
            {
                _base64Client = new Base64Client();
                _base64Client.Message += (sender, data) => HandleBase64Message(sender, data);
            }
            if (CONNECT_RACECAST)
            {
                // Update depends on this call, because it reads _client.Running without a null
                // check.
                ConnectSocketClient(new Host(BelleBex.Config.RVConfig.Instance.Feed));
            }
        }

        public float LatestMessageReceivedTime { get; private set; }

        private void OnStatusChange(RaceFeedConnectionStatus.Status statusOld, RaceFeedConnectionStatus.Status statusNew)
        {
            if (statusNew == RaceFeedConnectionStatus.Status.DISCONNECTED ||
                statusNew == RaceFeedConnectionStatus.Status.CONNECTING)
            {
                // Dropping queued messages here keeps data from an old connection from reaching
                // the DataStream after a new one starts.
                _inputQueue.Clear();
            }
        }
        
        /// <summary>
        /// Unsubscribes from the static event, which would otherwise keep this instance referenced;
        /// it is called from Shutdown.
        /// </summary>
        private void OnDestroy()
        {
            RaceFeedConnectionStatus.OnChange -= OnStatusChange;
        }

        public bool IsConnectionStreaming(float maxTimeSinceLastMessageReceived = 2)
        {
            return IsConnectionAlive(maxTimeSinceLastMessageReceived);
        }
        
        /// <summary>
        /// NaN skips the age check, so the result only reflects whether the client is running. For
        /// example, with the last record at 10s and unscaledTime at 13s, a limit of 2 gives 3 &gt;
        /// 2, which is false.
        /// </summary>
        public bool IsConnectionAlive(float maxTimeSinceLastMessageReceived = float.NaN)
        {
            if (_client == null || !_client.Running)
            {
                return false;
            }

            if (!float.IsNaN(maxTimeSinceLastMessageReceived))
            {
                float time = Time.unscaledTime - LatestMessageReceivedTime;
                if (time > maxTimeSinceLastMessageReceived)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Opens no socket here; once the client is no longer running, the next ProcessReconnects
        /// attempt connects to this feed.
        /// </summary>
        public void Connect(string feed)
        {
            if (_client != null)
            {
                _client.Shutdown();
            }

            _lastHost = new Host(feed);
        }
        
        private void ConnectSocketClient(Host host)
        {
            // make sure things are cleaned up
            if (_client != null)
            {
                _client.Shutdown();
            }

            _lastHost = host;
            // A null websocketPath means a plain socket whose bytes go straight to the Racecast
            // assembler.
            _websocketAssembler = (host.websocketPath == null) ? null : new WebSocketAssembler();
            _client = new SimpleSocketClient(host.host,
                host.port,
                _websocketAssembler != null ? WebSocketAssembler.GetHello(host.websocketPath, host.host) : null);
            _racecastAssembler = new RacecastRecordAssembler();

            //##################################################################
            // Workaround for the lack a message from the EDF to provide base args which
            // are important for determining the driver list
            _inputQueue.Enqueue(new Message<IMessageBody>(MessageType.DRIVER_LIST, 0.0, new MsgDriverList(RVConfig.Instance.Drivers.ToArray())));
            //#####################################################################

            if (_websocketAssembler != null)
            {
                Debug.Log("Attaching WebSocketAssembler for " + host.websocketPath);
                // Unwrapped WebSocket payloads are passed on to the Racecast assembler, which
                // finds the record boundaries.
                _websocketAssembler.AssembledPayload += bytes => _racecastAssembler.BytesReceived(null, bytes, bytes.Length);
            }

            _racecastAssembler.AssembledRecord += (object sender, byte[] bytes, int length) =>
                {
                    // Records that convert to null are dropped, but they still refresh
                    // LatestMessageReceivedTime below, so they count as traffic.
                    var m = MessageFactory.ConvertRacecast(bytes, length);
                    if (m != null)
                    {
                        _inputQueue.Enqueue(m);
                    }
                    LatestMessageReceivedTime = Time.unscaledTime;
                };

            // always store the time of the last connection attempt
            _lastConnectionAttempt = Time.time;
        }

        // Update is called once per frame
        public void Update()
        {
            // Reconnects are only attempted while the app has focus and at least ReconnectInterval
            // has passed since the last attempt.
            if (_client.Running)
            {
                ProcessMessages();
            }
            else if (_inFocus && Time.time - _lastConnectionAttempt > RVConfig.Instance.ReconnectInterval)
            {
                ProcessReconnects();
            }
        }

        private void ProcessReconnects()
        {
            // For example, with 5 attempts allowed and _retries at 1, the status shows attempt 1/5
            // with progress 0.2.
            if (_retries < RVConfig.Instance.ReconnectAttempts)
            {               
                // Cleared when a reconnect attempt is due, not while a connection is still opening.
                _inputQueue.Clear();

                // This is set before ConnectSocketClient runs, so the queue clear it can trigger
                // happens before the new driver-list message is enqueued.
                RaceFeedConnectionStatus.Set(
                    RaceFeedConnectionStatus.Status.CONNECTING,
                    string.Format("Reconnecting attempt {0}/{1}...", _retries, RVConfig.Instance.ReconnectAttempts),
                    (float)_retries / RVConfig.Instance.ReconnectAttempts
                );

                float timeSinceLastAttempt = Time.time - _lastConnectionAttempt;
                if (timeSinceLastAttempt > RVConfig.Instance.ReconnectInterval)
                {
                    // The count goes up before connecting; a received buffer sets it back to 0 in
                    // AssembleRacecastPackets.
                    ++_retries;
                    ConnectSocketClient(_lastHost);
                }
            }
            else
            {
                AlertPopupController.ShowAlert(BelleBex.Config.RVConfig.Instance.GetSettingString("strings.connectionAlertNoop"));

                RaceFeedConnectionStatus.Set(
                    RaceFeedConnectionStatus.Status.DISCONNECTED,
                    "Disconnected...",
                    0
                );

                // reset to give the user some manual recourse
                _retries = 0;
            }
        }

        public void OnApplicationFocus(bool focus)
        {
            _inFocus = focus;
            // Update makes no reconnect attempts while focus is lost; after focus returns,
            // ProcessReconnects reopens _lastHost once the interval has passed.
            if (!_inFocus)
            {
                _client.Shutdown();
                _inputQueue.Clear();
                RaceFeedConnectionStatus.Set(RaceFeedConnectionStatus.Status.DISCONNECTED, "Disconnected...", 0);
            }
        }

        /// <summary>
        /// Each message is dispatched on its own try block, so a failing handler is logged and the
        /// rest of the queue is still processed.
        /// </summary>
        private void ProcessMessages()
        {
            // process the data feed
            while (0 < _inputQueue.Count)
            {
                var msg = (Message<IMessageBody>)_inputQueue.Dequeue();
                try
                {
                    MessageTypeDispatch m = null;
                    if (s_dispatch.TryGetValue(msg.Type, out m))
                    {
                        m(_dataStream, msg.Body);
                    }
                    else
                    {
                        Log.Error("Missing parser for type: ", msg.Type);
                    }
                }
                catch (Exception e)
                {
                    Log.Error(e.ToString());
                }
            }

            // This runs after the drain, so records produced here are dispatched on a later Update
            // at the earliest.
            AssembleRacecastPackets();
        }

        public void Run()
        {
            Send(MessageFactory.EVENT_SIMULATION_READY);

            if (CONNECT_RACECAST)
            {
                // Queued instead of dispatched directly, so it reaches the DataStream on the next
                // ProcessMessages.
                _inputQueue.Enqueue(new Message<IMessageBody>(MessageType.RENDER_FOREGROUND, 0.0, new MsgForeBackGround(BelleBex.Data.Messages.MsgForeBackGround.SSType.FOREGROUND)));
            }
        }
        
        private void AssembleRacecastPackets()
        {
            if (_client != null)
            {
                // With WebSocket framing, raw bytes must pass through the WebSocket assembler
                // first, because it forwards payloads to the Racecast assembler.
                IRecordAssembler assembler = _websocketAssembler == null
                    ? _racecastAssembler
                    : _websocketAssembler;

                byte[] nextBuffer = _client.NextBuffer;
                while (nextBuffer != null)
                {
                    _retries = 0;
                    // Any buffer counts as proof of connection, so the status is set again on
                    // every buffer read.
                    RaceFeedConnectionStatus.Set(RaceFeedConnectionStatus.Status.CONNECTED, "Connected", 1);

                    _readNew++;
                    _readTotal++;
                    //the buffer may be reused, so needs to be copied before exiting this loop
                    assembler.BytesReceived(null, nextBuffer, nextBuffer.Length);

                    //Log resource pressure
                    int now = System.Environment.TickCount;
                    // TickCount is in milliseconds, so _readNew restarts every 30 seconds.
                    if (now - _lastLog > 30 * 1000)
                    {
                        _readNew = 0;
                        _lastLog = now;
                    }

                    nextBuffer = _client.NextBuffer;
                }
            }
        }

        public void ProcessBrowserMessage(string message)
        {
            HandleBase64Message(this, message);
        }

        /// <summary>
        /// Every message that Parse returns is enqueued in order, and all of them are dispatched on
        /// the next ProcessMessages.
        /// </summary>
        private void HandleBase64Message(object sender, string data)
        {
            var msgs = MessageFactory.Parse(data);
            foreach (var msg in msgs)
            {
                _inputQueue.Enqueue(msg);
            }
        }

        public void Shutdown()
        {
            if (_base64Client != null)
            {
                _base64Client.Shutdown();
            }

            if (_client != null)
            {
                _client.Shutdown();
            }
            RaceFeedConnectionStatus.Set(RaceFeedConnectionStatus.Status.DISCONNECTED, "Disconnected...", 0);
            // Unsubscribes last, so the DISCONNECTED change above still reaches OnStatusChange and
            // clears the queue.
            OnDestroy();
        }

        public static void Send(string message)
        {
            if (_base64Client != null)
            {
                _base64Client.Send(message);
            }
        }

        public static void Send(int command)
        {
            Send(command, new int[0]);
        }

        /// <summary>
        /// Encodes the command and its arguments with MakeFlashMessage and wraps the result in
        /// UNITY_BASE64_MESSAGE(...) for the base64 client.
        /// </summary>
        public static void Send(int command, int[] args)
        {
            var data = MessageFactory.MakeFlashMessage(command, args);
            Send("UNITY_BASE64_MESSAGE(" + data + ")");
        }
        
        /// <summary>
        /// Splits a feed URI into the address parts that ConnectSocketClient needs.
        /// </summary>
        internal sealed class Host
        {
            public readonly string host;
            public readonly int port;
            public readonly string websocketPath;
            
            public Host(string feed)
            {
                try
                {
                    var uri = new Uri(feed);
                    host = uri.Host;

                    int defaultPort = 0;
                    if (uri.Scheme == "ws")
                    {
                        websocketPath = uri.AbsolutePath;
                        defaultPort = 80;
                    }
                    else
                    {
                        defaultPort = 5013;
                    }

                    // Uri.Port is -1 when the scheme has no known default, so a URI without a port
                    // and with an unknown scheme falls back to 5013.
                    port = uri.Port >= 0 ? uri.Port : defaultPort;
                }
                catch (Exception e)
                {
                    // If parsing fails, host and websocketPath stay null and port stays 0.
                    Debug.LogError($"error parsing feed {feed} , {e.Message}");
                }
            }
        }

		private delegate void MessageTypeDispatch(DataStream stream, IMessageBody body);

        /// <summary>
        /// Each entry casts the body to the type its handler expects, and both render types share
        /// DoForeBackGround. Types missing from this table are logged by ProcessMessages and not
        /// dispatched.
        /// </summary>
        private static Dictionary<MessageType, MessageTypeDispatch> s_dispatch = new Dictionary<MessageType, MessageTypeDispatch>() {
            { MessageType.RACE_STATUS, (DataStream stream, IMessageBody body) => stream.DoRaceStatus((MsgRaceStatus)body) },
            { MessageType.CAR_POSITION, (DataStream stream, IMessageBody body) => stream.DoCarPosition((MsgCarPosition)body) },
            { MessageType.CAMERA_CONFIG, (DataStream stream, IMessageBody body) => stream.DoCameraConfig((MsgCameraConfig)body) },
            { MessageType.CHANGE_QUALITY, (DataStream stream, IMessageBody body) => stream.DoChangeQuality((MsgChangeQuality)body) },
            { MessageType.RENDER_FOREGROUND, (DataStream stream, IMessageBody body) => stream.DoForeBackGround((MsgForeBackGround)body) },
            { MessageType.RENDER_BACKGROUND, (DataStream stream, IMessageBody body) => stream.DoForeBackGround((MsgForeBackGround)body) },
            { MessageType.DRIVER_LIST, (DataStream stream, IMessageBody body) => stream.DoDriverList((MsgDriverList)body) },
            { MessageType.VIEWPORT_DIMS, (DataStream stream, IMessageBody body) => stream.DoViewportDims((MsgViewportDims)body) },
            { MessageType.EXTENDED_PIT, (DataStream stream, IMessageBody body) => stream.DoExtendedPit((MsgExtendedPit)body) },
            { MessageType.RACECAST, (DataStream stream, IMessageBody body) => stream.DoRacecast((MsgRacecast)body) },
            { MessageType.DRIVER_LINES, (DataStream stream, IMessageBody body) => stream.DoDriverLines((MsgDriverLines)body) },
        };
    }
}
