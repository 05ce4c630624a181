/*
 * A motor contract: a full-rotation value, a position setter, enable and inversion flags, and an
 * update event.
 */
using SymeBex.Models;
using System;

namespace SymeBex.Extras.Interfaces
{
    public interface IMotor
    {
        int FullRotation { get; }

        void SetPosition(int position);

        bool IsEnabled { get; }

        bool Inverted { get; set; }
        event EventHandler<Devices.Models.MotorEventArgs> UpdateMotor;
    }
}
