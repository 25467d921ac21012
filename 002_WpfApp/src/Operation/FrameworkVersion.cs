using System;
using System.Collections.Generic;

namespace WpfApp.Operation
{
    /// <summary>
    /// The .NET version check of the start: the registry lists entries such as "v4 4.8.09032" or
    /// "v4.0 4.0.0.0" (key name, Version value, optional " SP&lt;n&gt;").
    /// </summary>
    public static class FrameworkVersion
    {
        /// <summary>The Version value of .NET Framework 4.5.2.</summary>
        public static readonly Version Net452 = new Version(4, 5, 51209);

        public static bool IsNet452OrLater(IEnumerable<string> installed)
        {
            foreach (string entry in installed)
            {
                string[] parts = entry.Split(' ');
                Version v;
                if (parts.Length > 1 && Version.TryParse(parts[1], out v) && v >= Net452)
                    return true;
            }
            return false;
        }
    }
}
