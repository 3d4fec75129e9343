using System;
using System.Collections;
using System.IO;

using BelleBex.Util;

namespace BelleBex.Config
{
    /// <summary>
    /// A config item read from a local JSON file. After Load, Data holds
    /// the decoded object, or Error tells why there is none.
    /// </summary>
    public class JsonConfigItem : IConfigItem
    {
        public float Progress { get; private set; }
        public string Error { get; private set; }
        public RVConfig.LoadErrorType ErrorType { get; private set; }
        public Hashtable Data { get; private set; }

        public IEnumerator Load(string url)
        {
            Progress = 0f;
            Error = null;
            Data = null;
            yield return null;

            string text = null;
            try
            {
                text = File.ReadAllText(url);
            }
            catch (Exception e)
            {
                ErrorType = RVConfig.LoadErrorType.LOAD_FAILED;
                Error = "Could not read " + url + ": " + e.Message;
            }

            if (text != null)
            {
                // The JSON decode may throw or give null on bad input; either way it is a parse error.
                try
                {
                    Data = text.hashtableFromJson();
                }
                catch (Exception e)
                {
                    Error = e.Message;
                }
                if (Data == null)
                {
                    ErrorType = RVConfig.LoadErrorType.PARSE_FAILED;
                    Error = "Invalid JSON in " + url + (Error != null ? ": " + Error : string.Empty);
                }
            }
            Progress = 1f;
        }
    }
}
