using System.Collections.Generic;

namespace BelleBex
{
    /// <summary>
    /// The asset requests of one cache location.
    /// </summary>
    public class AssetRequestCollection
    {
        public readonly LOCATION Location;
        public readonly Queue<AssetRequest> Requests;

        public AssetRequestCollection(LOCATION location, string message, Queue<AssetRequest> requests)
        {
            Location = location;
            Requests = requests;
        }
    }
}
