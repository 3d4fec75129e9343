// Stand-in for the race data feed server (the game's racecast server, which is not part of this
// project). It listens on 127.0.0.1, answers a websocket upgrade when the client sends one, and
// sends the records of a race script in real time, looping, in the feed's framing: an int32
// little-endian byte count, then the record; over a websocket each framed record is one binary
// frame.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace RacecastFeed
{
    public sealed class RacecastFeedServer
    {
        private const string WEBSOCKET_GUID = "258EAFA5-E914-47DA-95CA-C5AB0DC85B11";
        private const int HELLO_WAIT_MS = 500;

        private readonly RaceScript _script;
        private readonly double _speed;
        private readonly List<Socket> _clients = new List<Socket>();
        private TcpListener _listener;
        private Thread _acceptThread;
        private volatile bool _running;

        /// <param name="port">0 picks a free port (see Port).</param>
        /// <param name="speed">2 plays the script twice as fast.</param>
        public RacecastFeedServer(int port, RaceScript script, double speed = 1.0)
        {
            Port = port;
            _script = script;
            _speed = speed;
        }

        public int Port { get; private set; }

        public void Start()
        {
            _listener = new TcpListener(IPAddress.Loopback, Port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            _running = true;
            _acceptThread = new Thread(AcceptLoop) { IsBackground = true };
            _acceptThread.Start();
        }

        /// <summary>
        /// Stops listening and drops every client.
        /// </summary>
        public void Stop()
        {
            _running = false;
            _listener.Stop();
            lock (_clients)
            {
                foreach (Socket client in _clients)
                {
                    client.Close();
                }
                _clients.Clear();
            }
            _acceptThread.Join();
        }

        private void AcceptLoop()
        {
            while (_running)
            {
                Socket client;
                try
                {
                    client = _listener.AcceptSocket();
                }
                catch (SocketException)
                {
                    break;
                }
                lock (_clients)
                {
                    _clients.Add(client);
                }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(Socket client)
        {
            try
            {
                bool websocket = AnswerUpgrade(client);
                Console.WriteLine("RacecastFeed: client connected ({0})", websocket ? "websocket" : "plain socket");
                DateTime start = DateTime.UtcNow;
                double passStart = 0;
                while (_running && _script.Lines.Count > 0)
                {
                    foreach (RaceScript.Line line in _script.Lines)
                    {
                        double clock = passStart + line.Time;
                        double wait = clock / _speed - (DateTime.UtcNow - start).TotalSeconds;
                        if (wait > 0)
                        {
                            Thread.Sleep(TimeSpan.FromSeconds(wait));
                        }
                        byte[] framed = Frame(RaceScript.ToRecord(line, clock));
                        client.Send(websocket ? WebSocketFrame(framed) : framed);
                    }
                    // The race clock keeps running into the next pass, one second after the last line.
                    passStart += _script.Duration + 1.0;
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
            }
            Console.WriteLine("RacecastFeed: client gone");
            lock (_clients)
            {
                _clients.Remove(client);
            }
            client.Close();
        }

        /// <summary>
        /// Waits briefly for a websocket upgrade request and answers it; a client that sends
        /// nothing gets the raw records.
        /// </summary>
        private static bool AnswerUpgrade(Socket client)
        {
            if (!client.Poll(HELLO_WAIT_MS * 1000, SelectMode.SelectRead) || client.Available == 0)
            {
                return false;
            }

            var request = new StringBuilder();
            var buffer = new byte[1];
            while (!request.ToString().EndsWith("\r\n\r\n") && client.Receive(buffer) == 1)
            {
                request.Append((char)buffer[0]);
            }

            string key = null;
            foreach (string header in request.ToString().Split("\r\n"))
            {
                if (header.StartsWith("Sec-WebSocket-Key:", StringComparison.OrdinalIgnoreCase))
                {
                    key = header.Substring("Sec-WebSocket-Key:".Length).Trim();
                }
            }
            if (key == null)
            {
                return false;
            }

            string accept = Convert.ToBase64String(SHA1.HashData(Encoding.ASCII.GetBytes(key + WEBSOCKET_GUID)));
            string response = "HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\n"
                + "Sec-WebSocket-Accept: " + accept + "\r\n\r\n";
            client.Send(Encoding.ASCII.GetBytes(response));
            return true;
        }

        /// <summary>
        /// The feed's framing: int32 little-endian byte count, then the record.
        /// </summary>
        public static byte[] Frame(byte[] record)
        {
            byte[] framed = new byte[4 + record.Length];
            BitConverter.GetBytes(record.Length).CopyTo(framed, 0);
            record.CopyTo(framed, 4);
            return framed;
        }

        /// <summary>
        /// One final, unmasked binary websocket frame holding payload (RFC 6455 section 5.2).
        /// </summary>
        public static byte[] WebSocketFrame(byte[] payload)
        {
            var frame = new List<byte> { 0x82 };
            if (payload.Length < 126)
            {
                frame.Add((byte)payload.Length);
            }
            else if (payload.Length <= ushort.MaxValue)
            {
                frame.Add(126);
                frame.Add((byte)(payload.Length >> 8));
                frame.Add((byte)payload.Length);
            }
            else
            {
                frame.Add(127);
                for (int shift = 56; shift >= 0; shift -= 8)
                {
                    frame.Add((byte)((long)payload.Length >> shift));
                }
            }
            frame.AddRange(payload);
            return frame.ToArray();
        }
    }
}
