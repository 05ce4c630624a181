using System;

namespace SymeBex.Extras.Exceptions
{
    /// <summary>
    /// An exception thrown specifically by single-set properties when it's attempted to reset them.
    /// </summary>
    public class AlreadySetException : Exception
    {
        /// <summary>
        /// Default message for a single-set property that is assigned a second time; the other
        /// constructors take a custom message.
        /// </summary>
        public AlreadySetException() : base("This Property Implements the Single Set pattern and has already been set, it cannot be set again.")
        {
        }

        public AlreadySetException(string message) : base(message)
        {
        }

        public AlreadySetException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
