/*
 * Describes an item loaded from a URL by stepping an enumerator, reporting progress and an error
 * string.
 */
using System;
using System.Collections;

namespace BelleBex.Config
{	
	public interface IConfigItem {
		IEnumerator Load(string url);
		float Progress { get; }
		string Error { get; }
	}
}
