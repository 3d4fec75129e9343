using System;
using System.IO;

namespace BelleBex.Data.Racecast
{
    /// <summary>
    /// Cuts a byte stream into racecast records (int32 byte count, then the record; see
    /// RacecastRecord). A record may arrive split over several buffers, and the caller may reuse
    /// its buffer, so the bytes are copied.
    /// </summary>
    public sealed class RacecastRecordAssembler : IRecordAssembler
    {
        private const int LENGTH_BYTES = 4;

        private MemoryStream _pending = new MemoryStream();

        /// <summary>
        /// Raised once per complete record with its own copy of the record bytes and their count.
        /// </summary>
        public event Action<object, byte[], int> AssembledRecord = delegate { };

        public void BytesReceived(object sender, byte[] bytes, int length)
        {
            _pending.Write(bytes, 0, length);

            byte[] data = _pending.GetBuffer();
            int available = (int)_pending.Length;
            int offset = 0;
            while (available - offset >= LENGTH_BYTES)
            {
                int recordLength = BitConverter.ToInt32(data, offset);
                if (available - offset - LENGTH_BYTES < recordLength)
                {
                    break;
                }

                byte[] record = new byte[recordLength];
                Buffer.BlockCopy(data, offset + LENGTH_BYTES, record, 0, recordLength);
                offset += LENGTH_BYTES + recordLength;
                AssembledRecord(this, record, recordLength);
            }

            // Keep only the bytes of the record not yet complete.
            var rest = new MemoryStream();
            rest.Write(data, offset, available - offset);
            _pending = rest;
        }
    }
}
