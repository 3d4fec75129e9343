/*
 * Turns the binary protocol into typed message objects and back. Parse decodes a Base64 string
 * into a run of framed messages, each made of a two-byte AB CD marker, a four-byte type, a
 * four-byte payload size and the payload. It hands each payload to the parser registered for its
 * type in the static table. ConvertRacecast builds the same Message objects from serialized
 * racecast records, converting race status and car position records field by field.
 * MakeFlashMessage goes the other way: it frames a command with integer arguments and
 * Base64-encodes the result. All integers go through BitConverter in the platform's native byte
 * order.
 */
using System.Collections.Generic;
using BelleBex.Data.Messages;
using BelleBex.Util;
using System;
using UnityEngine;

namespace BelleBex.Data
{
    public class MessageFactory
    {
        public delegate IMessageBody ParseMessage(MessageType type, byte[] binaryData, int offset);
        /// <summary>
        /// Event codes as plain integers; the values jump from 17 to 20, then to 40–41 and 100, so
        /// codes are not contiguous.
        /// </summary>
        public static int EVENT_INITIALIZED = 0;
        public static int EVENT_ASSETS_READY = 1;
        public static int EVENT_SIMULATION_READY = 2;
        public static int EVENT_CAR_POSITION_DATA_DEPLETING = 3;
        public static int EVENT_INVALID_CAR_NUMBER = 4;
        public static int EVENT_COMMAND_CAMERA_CONFIG_RECVD = 5;
        public static int EVENT_COMMAND_RENDER_START_RECVD = 6;
        public static int EVENT_COMMAND_RENDER_STOP_RECVD = 7;
        public static int EVENT_COMMAND_RENDER_PAUSE_RECVD = 8;
        public static int EVENT_COMMAND_RENDER_RESUME_RECVD = 9;
        public static int EVENT_COMMAND_CHANGE_QUALITY_RECVD = 10;
        public static int EVENT_COMMAND_SHUTDOWN_RECVD = 11;
        public static int EVENT_SHOWING_CAR = 12;
        public static int EVENT_HIDING_CAR = 13;
        public static int EVENT_COMMAND_CONFIG_RECVD = 14;
        public static int EVENT_COMMAND_WINDOW_DIMS_RECVD = 15;
        public static int EVENT_SIMULATION_RESET = 16;
        public static int EVENT_QUALITY_CHANGED = 17;
        public static int EVENT_CHANGED_FULLSCREEN = 20;
        public static int EVENT_STATS_TELEMETRY = 40;
        public static int EVENT_STATS_DRIVERLINE = 41;
        public static int EVENT_SIMULATION_NOT_READY = 100;

        /// <summary>
        /// Maps each wire message type to its body parser. It is filled once by the static
        /// constructor and read by ParseMessageBody; types missing from it still frame correctly
        /// but get a null body.
        /// </summary>
        private static Dictionary<MessageType, ParseMessage> _typeMap = new Dictionary<MessageType, ParseMessage>();
        /// <summary>
        /// Last type number read by Parse. It persists across calls and only feeds error logs, so
        /// for a frame cut off before its type, the log shows the type of an earlier frame.
        /// </summary>
        private static int _lastType;

        /// <summary>
        /// Subtracted from the racecast steering angle so its neutral reading maps to zero, e.g. a
        /// raw 70 becomes 6 and a raw 64 becomes 0.
        /// </summary>
        private static readonly float STEERING_NEUTRAL_DEGREES = 64f;

        static MessageFactory()
        {
            _typeMap[MessageType.RACE_STATUS] = MsgRaceStatus.ParseMessage;
            _typeMap[MessageType.CAR_POSITION] = MsgCarPosition.ParseMessage;
            _typeMap[MessageType.CAMERA_CONFIG] = MsgCameraConfig.ParseMessage;
            _typeMap[MessageType.CHANGE_QUALITY] = MsgChangeQuality.ParseMessage;
            _typeMap[MessageType.RENDER_FOREGROUND] = MsgForeBackGround.ParseMessage;
            // Both render types share one parser, which picks foreground or background from the
            // message type it is passed.
            _typeMap[MessageType.RENDER_BACKGROUND] = MsgForeBackGround.ParseMessage;
            _typeMap[MessageType.DRIVER_LINES] = MsgDriverLines.ParseMessage;
            _typeMap[MessageType.DRIVER_LIST] = MsgDriverList.ParseMessage;
            _typeMap[MessageType.APP_MODE] = MsgLiveRaceMode.ParseMessage;
            _typeMap[MessageType.VIEWPORT_DIMS] = MsgViewportDims.ParseMessage;
            _typeMap[MessageType.EXTENDED_PIT] = MsgExtendedPit.ParseMessage;
        }

        //Parses flash messages.
        public static Queue<Message<IMessageBody>> Parse(string input)
        {
            // Messages are queued in wire order. On any exception the queue built so far is still
            // returned, so a failing frame loses itself and everything after it but keeps earlier
            // frames.
            Queue<Message<IMessageBody>> returnQueue = new Queue<Message<IMessageBody>>();
            try
            {
                char[] charsToParse = input.ToCharArray();
                // Invalid Base64 throws here, and Parse then returns an empty queue.
                byte[] binaryData = Convert.FromBase64CharArray(charsToParse, 0, charsToParse.Length);
                int byteOffset = 0;
                byte[] msgHeader = new byte[7];

                while (byteOffset < binaryData.Length)
                {
                    // Bytes are consumed one at a time until 0xAB followed by 0xCD is seen, so
                    // stray bytes between frames are skipped; a 0xAB not followed by 0xCD consumes
                    // both bytes.
                    msgHeader[0] = binaryData[byteOffset++];
                    if (msgHeader[0] == 0xAB)
                    {
                        msgHeader[1] = binaryData[byteOffset++];
                        if (msgHeader[1] == 0xcd)
                        {
                            //OK we have the header hopefully.
                            //Next we need to see what type this is and _m get the payload size.
                            if (binaryData.Length - byteOffset < 4)
                            {
                                // The continue leaves the offset just after the marker, so the
                                // scan for the next marker resumes over the few remaining bytes.
                                Log.Error("HandleIncommingConnectionBase64 (Error): Binary data is incomplete (incomplete message type length). LastType:", _lastType);
                                continue;
                            }

                            // After the marker come a 4-byte type and a 4-byte size, so a minimal
                            // frame is 10 bytes. An undefined number still casts to MessageType
                            // and later reaches the missing-handler warning.
                            int iMessageType = BitConverter.ToInt32(binaryData, byteOffset);
                            _lastType = iMessageType;

                            MessageType msgType = (MessageType)iMessageType;

                            byteOffset += 4;

                            //We have message we can get the size
                            if (binaryData.Length - byteOffset < 4)
                            {
                                Log.Error("HandleIncommingConnectionBase64 (Error): Binary data is incomplete (incomplete data size length). LastType:", _lastType);
                                continue;
                            }

                            int size = BitConverter.ToInt32(binaryData, byteOffset);
                            byteOffset += 4;

                            // A size of zero or less produces no message, and the offset stays
                            // just after the size field, so the next pass looks for a marker
                            // there.
                            if (size > 0)
                            {
                                // Race status and car position arrive constantly, so only the
                                // other types are traced.
                                if (msgType != MessageType.RACE_STATUS && msgType != MessageType.CAR_POSITION)
                                {
                                    Log.Trace("Message Type = ",msgType, " Payload size = ",size);
                                }                                
                                //do payload.
                                if (binaryData.Length - byteOffset < size)
                                {
                                    // The check compares size with the bytes left after the size
                                    // field, before the 8-byte time of timed types is taken.
                                    Log.Error("HandleIncommingConnectionBase64 (Error): Binary data is incomplete (incomplete payload). Type:", iMessageType);
                                    continue;
                                }

                                // Only race status and car position frames carry a leading 8-byte
                                // time in milliseconds; other messages keep NaN. Example: 125000.0
                                // becomes 125.0 seconds. A non-positive value is logged but still
                                // used.
                                double flashTime = Double.NaN;
                                if (msgType == MessageType.RACE_STATUS || msgType == MessageType.CAR_POSITION)
                                {
                                    flashTime = BitConverter.ToDouble(binaryData, byteOffset);

                                    if (flashTime <= 0)
                                    {
                                        Log.Error("Flash time is not valid", flashTime, msgType);
                                    }

                                    //Convert milliseconds to seconds
                                    flashTime = flashTime * 0.001;
                                    byteOffset += 8;
                                }

                                // For timed types the body parser starts after the 8-byte time,
                                // and the offset then advances by size from there, so the next
                                // search starts 8 + size bytes past the size field.
                                IMessageBody parsedMessages = ParseMessageBody(msgType, binaryData, byteOffset);

                                // A null body, from an unknown type or a parser that caught its
                                // own failure, is still queued.
                                Message<IMessageBody> aMsg = new Message<IMessageBody>(msgType, flashTime, parsedMessages);
                                returnQueue.Enqueue(aMsg);
                                byteOffset += size; //_m move to the next header
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                Log.Error(e.ToString());
                Log.Error(e.StackTrace);
            }

            return returnQueue;
        }

        //Racecast record conversion
        public static Message<IMessageBody> ConvertRacecast(byte[] bytes, int length)
        {
            Message<IMessageBody> retVal = null;

            // Deserializes one record from the start of the buffer. A null record gives a null
            // result, race status and car position records become their flash equivalents, and any
            // other record is wrapped in a RACECAST message. All of these use 0.0 as their time.
            Racecast.RacecastRecord record = Racecast.RacecastRecord.Deserialize(new System.IO.BinaryReader(new System.IO.MemoryStream(bytes)));

            if (record is Data.Racecast.RaceStatusRacecastRecord) {
                retVal = ConvertRacecastRaceStatus(record as Data.Racecast.RaceStatusRacecastRecord);
            } else if (record is Data.Racecast.CarPositionRacecastRecord) {
                retVal = ConvertRacecastCarPosition(record as Data.Racecast.CarPositionRacecastRecord);
            } else if (record != null) {
                retVal = new Message<IMessageBody>(MessageType.RACECAST, 0.0, new MsgRacecast(record));
            }

            return retVal;
        }
        /// <summary>
        /// Position is the leaderboard index plus one, so the record's leaderboard order is taken
        /// as running order. Times arrive in milliseconds and are divided by 1000, e.g. a tol of
        /// 2500 becomes 2.5. Background data age has no racecast source and is set to NaN.
        /// </summary>
        private static Message<IMessageBody> ConvertRacecastRaceStatus(Data.Racecast.RaceStatusRacecastRecord recIn)
        {
            MsgRaceStatus.CarStatus [] carStatuses = new MsgRaceStatus.CarStatus[recIn.leaderboard.Count];
            int ind = 0;
            foreach(var car in recIn.leaderboard) {
                var carStatus = new MsgRaceStatus.CarStatus(
                        car.carID, // carNumber.
                        ind + 1, // position.
                        (MsgRaceStatus.CarStatus.STATE)car.status, // carStatus.
                        car.tolType, // timeType.
                        car.tol / 1000.0, // timeToEvent.
                        car.evt,// event is a keyword.
                        car.telemetry.mph, // speedMph.
                        car.telemetry.throttle, // acceleratorPosition.
                        car.telemetry.brake, // brakePosition.
                        car.telemetry.rpm, // rpm.
                        car.telemetry.fuel, // fuelLevel.
                        car.telemetry.lapFraction, // circleDistance.
                        car.telemetry.steerAngle - STEERING_NEUTRAL_DEGREES // steeringAngle.
                );
                carStatuses[ind++] = carStatus;
            }

            return new Message<IMessageBody>(MessageType.RACE_STATUS, 0.0, new MsgRaceStatus(
                                recIn.vitc/1000.0, // vitc.
                                recIn.lap, // currentLapNumber.
                    (MsgRaceStatus.Flag)recIn.flag, // flagState.
                                recIn.cautions, // cautionCount.
                                recIn.lastFlagChangeLap, // cautionStartLap.
                                recIn.leaderboard.Count, // carCount.
                                recIn.skyDarkness, // backgroundLighting.
                                double.NaN, // backgroundDataAge.
                                carStatuses // carStatus
            ));
        }
        /// <summary>
        /// Builds the same per-car frame that MsgCarPosition.ParseMessage builds from the binary
        /// stream: a position, a unit normal, a right-side vector and a heading lying in the track
        /// surface.
        /// </summary>
        private static Message<IMessageBody> ConvertRacecastCarPosition(Data.Racecast.CarPositionRacecastRecord recIn)
        {
            MsgCarPosition.CarPosition[] carPositions = new MsgCarPosition.CarPosition[recIn.cars.Length];
            int ind = 0;

            foreach(var car in recIn.cars) {
                var cx = (float)car.x;
                var cy = (float)car.y;
                // Racecast z goes to Unity y and racecast y to Unity z.
                var pos = new Vector3(cx, (float)car.z, cy);

                // cx and cy are reused here: cy now holds the normal's x and cx its z.
                cy = (float)Math.Cos(car.xRadians);
                cx = (float)Math.Cos(car.yRadians);
                var norm = new Vector3(cy, 0.0f, cx);
                // The vertical part is rebuilt so the normal has unit length and points upward,
                // e.g. x 0.6 and z 0 give y 0.8; if x²+z² exceeds 1, Math.Sqrt returns NaN.
                norm.y = (float)Math.Sqrt(1 - norm.x * norm.x - norm.z * norm.z);

                cx = (float)Math.Cos(car.hRadians);
                cy = (float)Math.Sin(car.hRadians);
                // A flat heading from the heading angle; cos and sin already give unit length.
                var heading = new Vector3(cx, 0.0f, cy);
                heading.Normalize();

                // Heading × normal is normalized and negated the same way as in
                // MsgCarPosition.ParseMessage, so both sources yield matching frames.
                var rightSide = Vector3.Cross(heading, norm);
                rightSide.Normalize();
                rightSide *= -1;

                // RightSide × normal gives a heading perpendicular to the normal, i.e. the flat
                // heading tilted into the track surface.
                var nonOrthogonalHeading = Vector3.Cross(rightSide, norm);
                nonOrthogonalHeading.Normalize();

                var carPosition = new MsgCarPosition.CarPosition(
                    car.carID, pos, norm, rightSide, nonOrthogonalHeading
                );

                carPositions[ind++] = carPosition;
            }

            // vitc arrives in milliseconds and is stored in seconds.
            return new Message<IMessageBody>(
                MessageType.CAR_POSITION, 0.0,
                new MsgCarPosition(recIn.vitc/1000.0, carPositions.Length, carPositions) );
        }

        //Send a flash message.
        public static string MakeFlashMessage(int command, int[] args)
        {
            int byteOffset = 0;

            // The frame is 2 marker bytes, 4 command bytes, 4 size bytes and 4 bytes per argument,
            // e.g. two arguments give 18 bytes with a data size of 8. args must not be null.
            int size = 10 + ((args.Length)*4);
            byte[] payload = new byte[size];
            // Only the first two bytes of the native encoding of 0xABCD are copied into the frame.
            byte[] hdr = BitConverter.GetBytes(0xABCD);

            Buffer.BlockCopy(hdr, 0, payload, byteOffset, 2);
            byteOffset += 2;

            byte[] cmd = BitConverter.GetBytes(command);
            Buffer.BlockCopy(cmd, 0, payload, byteOffset, cmd.Length);
            byteOffset += cmd.Length;

            int dataSize = args.Length * 4;
            byte[] dataSizeBytes = BitConverter.GetBytes(dataSize);
            Buffer.BlockCopy(dataSizeBytes, 0, payload, byteOffset, dataSizeBytes.Length);
            byteOffset += dataSizeBytes.Length;

            foreach (int arg in args)
            {
                byte[] argBytes = BitConverter.GetBytes(arg);
                Buffer.BlockCopy(argBytes, 0, payload, byteOffset, argBytes.Length);
                byteOffset += argBytes.Length;
            }

            string outputString = Convert.ToBase64String(payload, 0, payload.Length);
            return outputString;
        }

        /// <summary>
        /// Looks up the parser for the type and returns its result, or logs a warning and returns
        /// null when none is registered.
        /// </summary>
        private static IMessageBody ParseMessageBody(MessageType msgType, byte[] binaryData, int offset)
        {
            ParseMessage handler;
            IMessageBody result = null;

            if (_typeMap.TryGetValue(msgType, out handler))
            {
                result = handler(msgType, binaryData, offset);
            }
            else
            {
                Log.Warning("No handler for message type", msgType);
            }
            return result;
        }
    }
}
