using System;

using UnityEngine;

using BelleBex.Data.Messages;

namespace BelleBex.Data
{
	/// <summary>
	/// Message is an internal representation of a Message from the BelleBexServer.
	/// </summary>
	public class Message<T>
	{
		public readonly MessageType Type;
		public readonly double FlashTime;
		private T _body;

		public Message(MessageType type, double flashTime, T body)
		{
			Type = type;
			FlashTime = flashTime;
			_body = body;
		}
		
		public T Body
		{
            get { return _body; }
		}
	}
}
