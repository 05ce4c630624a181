/*
 * Event data for a motor, carrying a signed position and velocity and an unsigned acceleration,
 * each defaulting to zero and settable later.
 */
using System;

namespace SymeBex.Extras.Devices.Models
{
    public class MotorEventArgs : EventArgs
    {
        public MotorEventArgs(int position = 0, int velocity = 0, uint acceleration = 0)
        {
            Position = position;
            Velocity = velocity;
            Acceleration = acceleration;
        }

        public Int32 Position { get; set; }

        public Int32 Velocity { get; set; }

        public uint Acceleration { get; set; }
    }
}
