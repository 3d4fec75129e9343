/*
 * Rebuilds WebSocket frames from a raw byte stream fed one byte at a time. Bytes count as the HTTP
 * handshake response until a blank line, two CRLFs in a row, is seen. After that, a frame parser
 * reads the 2-byte base header, any extended length and mask key, then collects exactly the stated
 * payload. It raises each finished payload through AssembledPayload and resets the frame state for
 * the next frame.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using BelleBex.Config;

namespace BelleBex.Data
{
    public sealed class WebSocketAssembler : IRecordAssembler
    {
        /// <summary>
        /// Builds the client upgrade request with a fixed key, version 13 and an Origin taken from
        /// the configured feed; the final empty line ends the request headers.
        /// </summary>
        public static string GetHello(string path, string host)
        {
            StringBuilder requestBuilder = new StringBuilder();
            requestBuilder.Append(String.Format("GET {0} HTTP/1.1\r\n", path));
            requestBuilder.Append(String.Format("Host: {0}\r\n", host));
            requestBuilder.Append("Connection: Upgrade\r\n");
            requestBuilder.Append("Upgrade: websocket\r\n");
            requestBuilder.Append("Sec-WebSocket-Key: dGhlIHNhbXBsZSBub25jZQ==\r\n");
            requestBuilder.Append(String.Format("Origin: {0}\r\n", RVConfig.Instance.Feed));
            requestBuilder.Append("Sec-WebSocket-Version: 13\r\n");
            requestBuilder.Append("\r\n");

            return requestBuilder.ToString();
        }


        public void BytesReceived(object sender, byte[] bytes, int length)
        {
            // Only the first length bytes are fed, so a reused, larger buffer is fine.
            for (int i = 0; i < length; i++) { AddByte(bytes[i]); }
        }

        public void AddByte(byte b)
        {
            // Once the count reaches 2 the line tracker is no longer fed, so it stays at 2 and
            // every later byte is frame data.
            if (_headerLineEndings.ConsecutiveCRLFs < 2)
                _headerLineEndings.AddByte(b);
            else
                AddPayloadByte(b);
        }

        private void AddPayloadByte(byte b)
        {
            // Computed from the frame state before this byte: 2 until the base header is parsed,
            // then 2 plus 0, 2 or 8 length bytes, plus 4 if the frame is masked.
            int totalHeaderBytes = WebSocketFrame.MINIMUM_HEADER_BYTES + _frame.ExtendedPayloadLengthBytes + _frame.MaskBytes;

            if (_headerBytesRead < WebSocketFrame.MINIMUM_HEADER_BYTES)
            {
                _header[_headerBytesRead++] = b;

                if (_headerBytesRead == WebSocketFrame.MINIMUM_HEADER_BYTES)
                {
                    // E.g. header 0x81 0x05 means fin set, opcode 1, unmasked and a 5-byte
                    // payload, so the next five bytes complete the frame.
                    _frame.fin = (0x80 & _header[0]) == 0 ? false : true;
                    _frame.opcode = 0x0F & _header[0];
                    _frame.mask = (0x80 & _header[1]) == 0 ? false : true;
                    _frame.payloadLength = (byte)(0x7F & _header[1]);
                }
            }
            else if (_headerBytesRead < totalHeaderBytes)
            {
                // Add all length bytes.
                _header[_headerBytesRead++] = b;

                // The extended length is decoded only once any mask key is also in, and it is read
                // big-endian from offset 2; e.g. 0x82 0x7E 0x01 0x00 gives 256.
                if (_headerBytesRead == totalHeaderBytes)
                    switch (_frame.ExtendedPayloadLengthBytes)
                    {
                        case 2:
                            _frame.extendedPayloadLength = (UInt16)IPAddress.NetworkToHostOrder(BitConverter.ToInt16(_header, WebSocketFrame.MINIMUM_HEADER_BYTES));
                            break;
                        case 8:
                            _frame.extendedPayloadLength = (UInt64)IPAddress.NetworkToHostOrder(BitConverter.ToInt64(_header, WebSocketFrame.MINIMUM_HEADER_BYTES));
                            break;
                    }
            }
            else
            {
                // Add payload.
                _payload.WriteByte(b);

                _payloadRead++;
                if (_payloadRead == (long)_frame.ResolvedPayloadLength)
                {
                    // GetBuffer returns the whole backing array, so only Position bytes are copied
                    // out.
                    byte[] array = _payload.GetBuffer();
                    byte[] dest = new byte[_payload.Position];
                    Buffer.BlockCopy(array, 0, dest, 0, dest.Length);

                    AssembledPayload(dest);

                    ResetFrameAndPayload();
                }
            }

            // A frame with no payload, such as an empty ping or close, is complete with its header.
            if (_headerBytesRead == WebSocketFrame.MINIMUM_HEADER_BYTES + _frame.ExtendedPayloadLengthBytes + _frame.MaskBytes && _frame.ResolvedPayloadLength == 0)
            {
                // For 0x89 0x00 this fires right after the second byte and raises an empty array.
                AssembledPayload(new byte[0]);
                ResetFrameAndPayload();
            }
        }

        private void ResetFrameAndPayload()
        {
            _headerBytesRead = 0;
            _payload.Position = 0;

            _payloadRead = 0;

            // A fresh frame has length 0 and no mask, so the next header is again read as 2 bytes
            // first.
            _frame = new WebSocketFrame();
        }

        //
        // Event used to notify subscribers that assembly of a data record is complete.
        public event Action<byte[]> AssembledPayload = delegate(byte[] fb)
        {
        };

        //
        //
        // LineEndingAssembler 
        private LineEndingAssembler _headerLineEndings;
        /// <summary>
        /// Counts CRLF pairs in a row: any other byte resets the count, while a CR or LF on its own
        /// leaves it alone; 'X\r\n\r\n' ends at 2.
        /// </summary>
        private struct LineEndingAssembler
        {
            public void AddByte(byte b)
            {
                if (b != CR && b != LF)
                    _consecutiveCRLFs = 0;
                else if (b == LF && _lastChar == CR)
                    _consecutiveCRLFs++;

                _lastChar = b;
            }
            private static readonly byte CR = (byte)'\r';
            private static readonly byte LF = (byte)'\n';

            public int ConsecutiveCRLFs { get { return _consecutiveCRLFs; } }
            private byte _lastChar;
            private int _consecutiveCRLFs;
        }

        //
        //
        // WebSocketFrame 
        private byte[] _header = new byte[WebSocketFrame.MAX_HEADER_BYTES];
        private int _headerBytesRead;
        private WebSocketFrame _frame;
        /// <summary>
        /// Parsed fields of the current frame header; the length marker 126 means 2 extra length
        /// bytes, 127 means 8, and anything else means none.
        /// </summary>
        struct WebSocketFrame
        {
            public bool fin;
            public int opcode;
            public bool mask;

            public byte payloadLength;
            public UInt64 extendedPayloadLength;

            public int ExtendedPayloadLengthBytes { 
                get 
                { 
                    if (payloadLength == TWO_BYTE_LENGTH_MARKER)
                        return 2;
                    else if (payloadLength == EIGHT_BYTE_LENGTH_MARKER)
                        return 8;

                    return 0;
                } 
            }

            /// <summary>
            /// Below 126 the 7-bit field is the length itself.
            /// </summary>
            public UInt64 ResolvedPayloadLength { get { return (ExtendedPayloadLengthBytes == 0) ? payloadLength : extendedPayloadLength; } }

            public int MaskBytes { get { return (mask) ? 4 : 0; } }

            public static readonly int MINIMUM_HEADER_BYTES = 2;
            public static readonly int MAX_LENGTH_BYTES = 8;
            public static readonly int MAX_MASK_BYTES = 4;
            public static readonly int MAX_HEADER_BYTES = MINIMUM_HEADER_BYTES + MAX_LENGTH_BYTES + MAX_MASK_BYTES;

            private static readonly byte TWO_BYTE_LENGTH_MARKER = 126;
            private static readonly byte EIGHT_BYTE_LENGTH_MARKER = 127;

        }


        // MemoryStream used to buffer message body.
        private MemoryStream _payload = new MemoryStream(256);
        private int _payloadRead;

    }
}
