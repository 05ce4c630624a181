/*
 * Names the two motor axes used here: Pan and Tilt.
 */
namespace SymeBex.Extras.Models
{
    public enum MotorTypes
    {
        Pan, Tilt
    }
}
