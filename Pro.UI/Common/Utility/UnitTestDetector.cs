using System;
using System.Linq;

namespace Pro.Common.Utility
{
    public static class UnitTestDetector
    {
        /// <summary>Whether the program runs under a test runner (xunit is loaded).</summary>
        public static bool IsInUnitTest { get; } = AppDomain.CurrentDomain.GetAssemblies().Any(a => a.FullName?.StartsWith("xunit", StringComparison.OrdinalIgnoreCase) == true);
    }
}
