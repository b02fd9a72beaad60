/*
 * Exposes this library's assembly version as a string, read once when the class is first used.
 */
using System;
using System.Reflection;

namespace Jalnorel.UI.Framework
{
    public static class JalnorelVersion
    {
        static JalnorelVersion()
        {
            Version = typeof(JalnorelVersion).Assembly.GetName().Version.ToString();
        }
        public static string Version { get; private set; }
    }
}
