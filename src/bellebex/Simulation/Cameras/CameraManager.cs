namespace BelleBex.Simulation.Cameras
{
    public class CameraManager
    {
        /// <summary>
        /// The camera a camera-config message asks for, by the feed's camera code.
        /// </summary>
        public enum CameraType
        {
        }
    }
}
