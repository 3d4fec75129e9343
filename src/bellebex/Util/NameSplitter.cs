/*
 * Splits Name at spaces into first and last words on every read.
 */
using System;

namespace BelleBex.Util
{
	public class NameSplitter
	{
		public string Name;

		public NameSplitter (string name)
		{
			Name = name;
		}

		public string FirstName {
			get {
				return Name.Split (' ') [0];
			}
		}

		public string LastName {
			get {
				// A name without a space throws IndexOutOfRangeException.
				return Name.Split (' ') [1];
			}
		}
	}
}
