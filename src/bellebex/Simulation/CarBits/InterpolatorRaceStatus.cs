/*
 * Produces race-level and per-car status for a requested vitc from the two buffered MsgRaceStatus
 * messages around it. Samples reads the buffer's Pre and Post messages and how far vitc lies
 * between their timestamps. GetCarStatus blends continuous car readings by that fraction through
 * interp, while GetRaceStatus copies the earlier message's fields under the requested time. When
 * the buffer cannot supply a pair, both methods count the miss and log a throttled warning.
 */
using BelleBex.Data;
using BelleBex.Data.Messages;
using UnityEngine;
using BelleBex.Util;

namespace BelleBex.Simulation.CarBits
{
    /// <summary>
    /// Interpolator for RaceStatus messages.
    /// Setting missing data heavily influences how this class should be designed
    /// since it is possible for RaceStatus messages to be sparsely represent in a file.
    /// This way, car status messages might not have a corresponding race status for the time
    /// in question.
    ///
    /// In this case, the 'nearest' neighbor approach is taken so that overall race status data 
    /// is always current.
    /// </summary>
    internal sealed class InterpolatorRaceStatus
    {
        /// <summary>
        /// Compared against UnityEngine.Time.time, which counts seconds, so each kind of warning is
        /// logged at most once per 1000 seconds.
        /// </summary>
        private const float MIN_WARNING_PERIOD = 1000f;

        private struct Samples
        {
            public readonly MsgRaceStatus first;
            public readonly MsgRaceStatus second;
            public readonly double vitc;
            public readonly float ratio;

            public Samples(MessageBuffer<MsgRaceStatus> buffer, double vitc)
            {
                first = buffer.Pre;
                second = buffer.Post;

                double tsfirst = first.Timestamp;
                double tssecond = second.Timestamp;

                var gap = tssecond - tsfirst;

                // Example: Pre at 10.0, Post at 12.0 and vitc 10.5 give (10.5 - 10.0) / 2.0 =
                // 0.25.
                ratio = (float)((vitc - tsfirst) / gap);
                // Rebuilds the time from the float ratio, so the stored vitc is the requested one
                // after float rounding: 0.25 * 2.0 + 10.0 = 10.5.
                this.vitc = interp(ratio, tsfirst, tssecond);
            }
        }

        static public MsgRaceStatus.CarStatus GetCarStatus(MessageBuffer<MsgRaceStatus> buffer, double vitc, int carID)
        {
            if (buffer.HasTime(vitc)) { 
                Samples s = new Samples(buffer, vitc);
                MsgRaceStatus.CarStatus first = s.first.GetCarStatusByID(carID);
                MsgRaceStatus.CarStatus second = s.second.GetCarStatusByID(carID);

                // Both messages must carry the car, or the invalid marker is returned. The int
                // casts truncate, so throttle 40 to 51 at ratio 0.5 gives 45.5 and then 45.
                if (first.isValid && second.isValid)
                {
                    // Computed
                    var throttle = (int) interp(s.ratio, first.throttle, second.throttle);
                    var brake = (int) interp(s.ratio, first.brake, second.brake);
                    var rpm = (int) interp(s.ratio, first.rpm, second.rpm);
                    var speed = interp(s.ratio, first.speed, second.speed);
                    var fuel = (int) interp(s.ratio, first.fuel, second.fuel);
                    var steerAngle = (float)interp(s.ratio, first.steerAngle, second.steerAngle);                 

                    // tol is blended only while LapsOffLeader is zero in both samples; otherwise
                    // the earlier value is kept as is.
                    var tol = (first.LapsOffLeader == 0 && second.LapsOffLeader == 0) ? interp(s.ratio, first.tol, second.tol) : first.tol;

                    // Rank, status, events and lapfraction come from the earlier sample without
                    // blending.
                    return new MsgRaceStatus.CarStatus(
                        first.carID,
                        first.rank,
                        first.status,
                        first.tolType,
                        tol,
                        first.evt,
                        speed,
                        throttle,
                        brake,
                        rpm,
                        fuel,
                        first.lapfraction,
                        steerAngle);

                }
                return MsgRaceStatus.InvalidCarStatus;
            }

            // Missing info
            ++_missedCarStatuses;
            // Every miss is counted, but a warning is written only after MIN_WARNING_PERIOD has
            // passed. The last-warning time starts at 0, so nothing is logged until Time.time
            // exceeds 1000, and logging resets the count.
            var now = UnityEngine.Time.time;
            if (now - _lastCarStatusWarning > MIN_WARNING_PERIOD)
            {
                Log.Warning("No car status for", carID, vitc, "missed", _missedCarStatuses);
                _missedCarStatuses = 0;  
                _lastCarStatusWarning = now;
            }
            return MsgRaceStatus.InvalidCarStatus;
        }

        static public MsgRaceStatus GetRaceStatus(MessageBuffer<MsgRaceStatus> buffer, double vitc)
        {
            if (buffer.HasTime(vitc))
            { 
                Samples s = new Samples(buffer, vitc);
                // The result holds the interpolated time, every other field from the earlier
                // message, and null as the final constructor argument.
                return new MsgRaceStatus(
                    s.vitc,
                    s.first.lap,
                    s.first.flag,
                    s.first.numberCautions,
                    s.first.lastFlagChangeLap,
                    s.first.numberOfCars,
                    s.first.sunsetValue,
                    s.first.clock,
                    null);
            }

            // Missing info
            ++_missedRaceStatuses;
            var now = UnityEngine.Time.time;
            if (now - _lastRaceStatusWarning > MIN_WARNING_PERIOD)
            {
                Log.Warning("No race status for vitc", vitc, "missed", _missedRaceStatuses);
                _missedRaceStatuses = 0;
                _lastRaceStatusWarning = now;
            }
            // Callers get null when no pair exists and must check for it.
            return null;
        }
               
        /// <summary>
        /// Linear blend: ratio 0 yields first, 1 yields second, and ratios outside 0..1
        /// extrapolate.
        /// </summary>
        static private double interp(double ratio, double first, double second)
        {
            return ratio * (second - first) + first;
        }

        /// <summary>
        /// Static, so counts and warning times are shared by every buffer and car.
        /// </summary>
        private static int _missedCarStatuses;
        private static float _lastCarStatusWarning = 0;

        private static float _lastRaceStatusWarning = 0;
        private static int _missedRaceStatuses;
    }
}
