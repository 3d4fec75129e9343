using System.Collections.Generic;

namespace BelleBex
{
    /// <summary>
    /// The asset requests of one cache location, with the progress message ("Loading drivers {0}/{1}")
    /// shown while they load.
    /// </summary>
    public class AssetRequestCollection
    {
        public readonly LOCATION Location;
        public readonly string Message;
        public readonly Queue<AssetRequest> Requests;

        public AssetRequestCollection(LOCATION location, string message, Queue<AssetRequest> requests)
        {
            Location = location;
            Message = message;
            Requests = requests;
        }
    }
}
