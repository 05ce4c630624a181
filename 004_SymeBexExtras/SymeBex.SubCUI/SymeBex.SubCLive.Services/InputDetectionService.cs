/*
 * Declares an input detector type with no members of its own.
 */
using SymeBex.SubCLive.Interfaces;

namespace SymeBex.SubCLive.Services
{
    public class InputDetectionService : IInputDetector
    {
    }
}
