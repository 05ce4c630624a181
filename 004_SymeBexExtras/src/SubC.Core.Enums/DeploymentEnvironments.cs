namespace SubC.Core.Enums
{
    /// <summary>
    /// Where the running program was built for: a developer's build or a release.
    /// </summary>
    public enum DeploymentEnvironments
    {
        Development,
        Production
    }
}
