/*
 * Connects to a fixed local TCP port on a background thread and raises Message once for each
 * newline-ended ASCII line it reads, while Send writes a line back over the same client. The
 * constructor starts the worker thread, so Send can run before the connection exists. Any
 * exception there or in the read loop is logged and not thrown. Shutdown clears the flag and
 * closes the client, which ends the loop.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace BelleBex.Data
{
    /// <summary>
    /// Editor-only data feed: a local tool sends base64 flash messages, one per line, and gets
    /// the app's messages back the same way.
    /// </summary>
    public sealed class Base64Client
    {
        private const string HOST = "127.0.0.1";
        private const int PORT = 5014;

        private readonly TcpClient _client = new TcpClient();
        private readonly Thread _worker;
        private volatile bool _running = true;

        /// <summary>
        /// Starts with an empty handler so raising it needs no null check; handlers run on the
        /// worker thread.
        /// </summary>
        public event Base64MessageHandler Message = delegate { };

        public Base64Client()
        {
            _worker = new Thread(ReadThread);
            _worker.IsBackground = true;
            _worker.Start();
        }

        public void Send(string message)
        {
            try
            {
                byte[] data = Encoding.ASCII.GetBytes(message + "\n");
                _client.GetStream().Write(data, 0, data.Length);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("Base64Client.Send failed: " + e.Message);
            }
        }

        public void Shutdown()
        {
            _running = false;
            _client.Close();
        }

        private void ReadThread()
        {
            try
            {
                _client.Connect(HOST, PORT);
                var reader = new StreamReader(_client.GetStream(), Encoding.ASCII);
                string line;
                while (_running && (line = reader.ReadLine()) != null)
                {
                    Message(this, line);
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("Base64Client excepting out: " + e.Message);
            }
        }
    }
}
