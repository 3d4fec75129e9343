/*
 * Reads a TCP stream on a background thread and passes received chunks to another thread through a
 * synchronized queue. The constructor starts the thread at once. The thread connects, sends the
 * hello string as ASCII if one is given, then reads up to 4096 bytes at a time. It enqueues a
 * fresh copy of each chunk until the peer closes, an error occurs or Shutdown clears the running
 * flag. Callers poll NextBuffer, which returns chunks in the order they arrived.
 */
using System;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Text;

namespace BelleBex.Data   
{
	public sealed class SimpleSocketClient
	{
		private readonly Thread _worker;
		private readonly string _host;
		private readonly int _port;
		private readonly string _hello;
		/// <summary>
		/// Set only after the connection succeeds and cleared when the read loop ends; it is
		/// volatile so the reader thread sees the write made by Shutdown.
		/// </summary>
		private volatile bool _running;

		public SimpleSocketClient(string host, int port, string hello = null)
		{
			_host = host;
			_port = port;
			_hello = hello;
			_running = false;
			_worker = new Thread(ReadThread);
			_worker.IsBackground = true;	// Don't block app exit on this thread closing
			_worker.Start();
		}

		public bool Running { get { return _running; } }

		public void Shutdown()
		{
			try
			{
				UnityEngine.Debug.Log("SimpleSocketClient.Shutdown");
				_running = false;
			}
			catch
			{
			}
		}

		public byte[] NextBuffer 
		{ 
			get 
			{ 
				// Null means nothing is queued, not an error.
				return (_received.Count > 0)? (byte[])_received.Dequeue() : null; 
			} 
		}

		private Queue _received = Queue.Synchronized(new Queue());

		int _lastOut = 0;
		int _reads = 0;
		int _totalRead = 0;

		private void ReadThread()
		{
			TcpClient client = new TcpClient();
			try
			{
				client.Connect(_host, _port);

				UnityEngine.Debug.Log(String.Format("ReadThread connecting to {0}:{1}, status {2}", _host, _port, client.Connected));

				_running = true;
				NetworkStream stream = client.GetStream();

				if (_hello != null)
				{
					UnityEngine.Debug.Log("ReadThread writing hello");
					byte[] data = Encoding.ASCII.GetBytes(_hello);
					stream.Write(data, 0, data.Length);
				}

				// Read until closed
				byte[] buf = new byte[4096];
				// The flag is checked only between reads, so Shutdown takes effect after a blocked
				// Read returns.
				while (_running && client.Connected && stream.CanRead)
				{ 
                    int read = stream.Read(buf, 0, buf.Length);
                    if (read == 0)
			        {
				        UnityEngine.Debug.Log("ReadThread received a ZERO read, exiting out");
				        break;
			        }

					_reads++;
					_totalRead += read;
					if (Environment.TickCount - _lastOut > 2000)
					{
						_lastOut = Environment.TickCount;
					}

					if (read > 0)
					{
                        // Make a copy of what was received so it can be reused
                        byte[] copy = new byte[read];
                        Array.Copy(buf, copy, read);

                        _received.Enqueue(copy);
					}
				}
            }
            catch (Exception e)
			{
				// Socket error
                UnityEngine.Debug.Log("ReadThread excepting out: " + e);
            }
			finally
			{
				if (client != null)
					client.Close();
			}

			UnityEngine.Debug.Log("ReadThread exiting");

			_running = false;
		}
	}
}
