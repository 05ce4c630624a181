/*
 * Declares an attribute with no data and only a parameterless constructor, so it serves purely as
 * a marker.
 */
using System;

namespace SymeBex.Extras.Attributes
{
    public class Loggable : Attribute
    {

        public Loggable()
        {
        }

    }
}
