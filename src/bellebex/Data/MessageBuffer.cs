using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelleBex.Data
{
    /// <summary>
    /// Keeps a history of messages (which have a timestamp).
    /// New messgaes are added via Add.  when sync is called messages older than the
    /// "current" time will be removed.  Gives direct access to the oldest, newest,
    /// and two of the messages themselves.
    /// Used to hold Car Positions and allow interpolation (to smooth out display updatea)
    /// </summary>
	public sealed class MessageBuffer<T>
	where T: ITimestamped
	{ 
        private readonly LinkedList<T> _buffer = new LinkedList<T>();

		public MessageBuffer()
		{
		}
		
		public void Add(T msg)
        {
            _buffer.AddLast(msg);
		}
		
		public void SyncTo(double time)
        {
            // Drops the oldest entry only when the second is already older than time, so at least
            // two remain for interpolation whenever possible.
            while(2 <= _buffer.Count)
            {
                var preOrOld = _buffer.First;
                var postOrNew = preOrOld.Next;
                // With timestamps 1, 2, 3 and time 2.5, entry 1 is dropped and Pre=2, Post=3
                // bracket the time.
                if(time > postOrNew.Value.Timestamp)
                {
                    _buffer.RemoveFirst();
                }
                else
                {
                    break;
                }
            }
		}
		
		public bool HasTime(double time)
        {
            if(2 <= _buffer.Count)
            {
				var preOrOld = _buffer.First;
				var postOrNew = preOrOld.Next;
                // Both ends are inclusive, so a time equal to either timestamp is covered.
                return time >= preOrOld.Value.Timestamp && time <= postOrNew.Value.Timestamp;
            }
            return false;
        }
	
        /// <summary>
        /// The oldest message in the buffer (which depending on the currentTime)
        /// may be "before" the current time (they move along in time as messages
        /// are added.
        /// SEE! <see cref="SyncTo"/>
        /// </summary>
        public T Pre
        {
            // Throws when the buffer is empty; check Count or HasTime first.
            get { return _buffer.First.Value; }
        }
        
        /// <summary>
        /// The newest message in the buffer (which depending on the currentTime)
        /// may be "after" the current time (they move along in time as messages
        /// are added.
        /// </summary>
        public T Post
        {
            // Throws unless at least two entries exist; this is the second entry, not the newest.
            get { return _buffer.First.Next.Value; }
        }

        public double TotalBuffered
        {
			// Span from oldest to newest; 0 with fewer than two entries.
			get { return 2 <= _buffer.Count ? _buffer.Last.Value.Timestamp - _buffer.First.Value.Timestamp : 0; }
        }

        public double OldestTime
        {
            get { return 0 < _buffer.Count ? _buffer.First.Value.Timestamp : 0; }
        }

        public double NewestTime
        {
            get { return 0 < _buffer.Count ? _buffer.Last.Value.Timestamp : 0; }
        }

        /// <summary>
        /// The oldest message still in the buffer (which in most cases is the
        /// same as Pre (because the buffer is cleared up after SyncTo is called
        /// </summary>
		public T Oldest
		{
            get { return 0 < _buffer.Count ? _buffer.First.Value : default(T); }
		}
		
        /// <summary>
        /// The newest message still in the buffer (which in most cases is the
        /// same as Post (because the buffer is cleared up after SyncTo is called
        /// </summary>
		public T Newest
		{
            get { return 0 < _buffer.Count ? _buffer.Last.Value : default(T); }
		}

		public int Count
		{
            get { return _buffer.Count; }
		}

		/// <summary>
		/// Returns up to count messages, the oldest will be at [0] and the newest at [count - 1]
		/// NOTE returns null if insufficent entries are available!
		/// </summary>
		public T[] Tail(int count)
		{
			if(count <= _buffer.Count)
			{
				// The walk runs backward from the last node to fill the array from the end.
				var array = new T[count];
				var walk = _buffer.Last;
				for(var index = count - 1; 0 <= index; --index)
				{
					array[index] = walk.Value;
					walk = walk.Previous;
				}
				return array;
			}
			else
			{
				return null;
			}
		}
	}
}
