using System.Reflection;
using SubC.Core.Enums;

namespace SubC.Core
{
    public static class Deploy
    {
        /// <summary>
        /// Development when the program was built in the Debug configuration, else Production.
        /// </summary>
        public static DeploymentEnvironments GetDeploymentEnvironment()
        {
            string configuration = Assembly.GetEntryAssembly()?.GetCustomAttribute<AssemblyConfigurationAttribute>()?.Configuration;
            return configuration == "Debug" ? DeploymentEnvironments.Development : DeploymentEnvironments.Production;
        }
    }
}
