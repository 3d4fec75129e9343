/*
 * Carries a camera request made of a car ID, a zoom level and a camera type, read as three
 * consecutive native-order 32-bit integers (12 bytes) from the given offset.
 */
using System;
using BelleBex.Simulation.Cameras;

namespace BelleBex.Data.Messages
{
    //Camera Configuration Message
    public struct MsgCameraConfig : IMessageBody
    {
        public readonly int CarID;
        public readonly int ZoomLevel;
        public readonly CameraManager.CameraType CameraType;

        public MsgCameraConfig(int carID, int zoomLevel, CameraManager.CameraType cameraType)
        {
            CarID = carID;
            ZoomLevel = zoomLevel;
            CameraType = cameraType;
        }

        //message is the binary message wholeDataObject index is the place to start reading.
        public static IMessageBody ParseMessage (MessageType type, byte[] message, int index)
        {
            int carId = BitConverter.ToInt32 (message, index);
            index += 4;
            int zoomLevel = BitConverter.ToInt32 (message, index);
            index += 4;
            // Any integer casts to CameraType without a range check, so unknown values pass
            // through unchanged.
            int cameraType = BitConverter.ToInt32 (message, index);
            index += 4;

            return new MsgCameraConfig(carId, zoomLevel, (CameraManager.CameraType)cameraType);
        }
    }
}
