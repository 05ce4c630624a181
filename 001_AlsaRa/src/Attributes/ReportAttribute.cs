/*
 * Declares an attribute that can be applied more than once to nearly any code element and is not
 * inherited. Each instance starts with both access flags and the random flag true and a file name
 * of NONE.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct |
       AttributeTargets.Enum |
       AttributeTargets.Method | AttributeTargets.Property |
       AttributeTargets.Field | AttributeTargets.Event |
       AttributeTargets.Interface | AttributeTargets.Parameter |
       AttributeTargets.Delegate,
       AllowMultiple = true, Inherited = false)]
sealed class ReportAttribute : Attribute
{
    bool allowWrite, 
        allowRead;
    string filename;
    bool random;

    public ReportAttribute()
    {
        allowWrite = true;
        allowRead = true;
        filename = "NONE";
        random = true;
    }
}
