namespace SymeBex.Settings
{
    /// <summary>
    /// The features that Features.txt turns on.
    /// </summary>
    public static class Features
    {
        public static class Names
        {
            public const string InspectionSuite = "InspectionSuite";
        }
    }
}
