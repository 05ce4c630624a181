/*
 * Strobe states numbered from 1: IMAGING_ACTIVE 1 through HCODE_AVAILABLE 3.
 */
namespace SymeBex.Enums
{
    public enum StrobeStates
    {
        IMAGING_ACTIVE = 1,
        TIME_FOR_TP,
        HCODE_AVAILABLE
    }
}
