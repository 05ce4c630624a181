/*
 * Marker attribute with no data, allowed only on constructors; only its presence matters.
 */
using System;

namespace SymeBex.Extras.IOC
{
    [AttributeUsage(AttributeTargets.Constructor)]
    public sealed class PreferredConstructorAttribute : Attribute
    {
        public PreferredConstructorAttribute()
        {

        }
    }
}
