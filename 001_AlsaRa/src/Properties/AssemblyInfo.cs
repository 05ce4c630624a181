using System;

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
internal sealed class AssemblyFlagAttribute : Attribute
{
    private bool enabled;
    private bool allowClicks;

    public AssemblyFlagAttribute(bool enabled)
    {
        this.enabled = enabled;
        allowClicks = true;
    }
}
