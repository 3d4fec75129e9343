namespace BelleBex
{
    /// <summary>
    /// One asset to fetch into the local cache: its key (a car number or headshot name) and remote URL.
    /// </summary>
    public class AssetRequest
    {
        public readonly string Key;
        public readonly string URL;

        public AssetRequest(string key, string url)
        {
            Key = key;
            URL = url;
        }
    }
}
