using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SubC.Core.Enums;

namespace SymeBex.Settings
{
    /// <summary>
    /// The features a file turns on, one a line: "Name" turns it on everywhere, "Name=Development,Production"
    /// only in the environments listed. A feature the file does not list, or a missing file, is off.
    /// </summary>
    public class FeatureToggler
    {
        private readonly HashSet<string> features = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public FeatureToggler(FileInfo file, DeploymentEnvironments environment)
        {
            if (!file.Exists)
                return;

            foreach (string line in File.ReadAllLines(file.FullName).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
            {
                string[] parts = line.Split('=');
                if (parts.Length == 1 || parts[1].Split(',').Any(e => e.Trim().Equals(environment.ToString(), StringComparison.OrdinalIgnoreCase)))
                    features.Add(parts[0].Trim());
            }
        }

        public bool IsFeatureOn(string name) => features.Contains(name);
    }
}
