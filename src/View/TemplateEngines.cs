using System;
using System.Collections.Generic;
using System.Linq;

namespace Jalnorel.UI.Framework.View
{
    /// <summary>
    /// The registered template engines; Razor is the one there is.
    /// </summary>
    public static class TemplateEngines
    {
        private static readonly List<ITemplateEngine> Engines = new List<ITemplateEngine>
        {
            new RazorTemplateEngine()
        };

        /// <summary>
        /// Name is compared without case ("razor" finds Razor); null when no engine has it.
        /// </summary>
        public static ITemplateEngine GetEngineByName(string name)
        {
            return Engines.FirstOrDefault(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The extension is given with its dot (".cshtml") and compared without case; null when no
        /// engine has it.
        /// </summary>
        public static ITemplateEngine GetEngineByFileExtension(string fileExtension)
        {
            if (string.IsNullOrEmpty(fileExtension))
                return null;

            return Engines.FirstOrDefault(i => string.Equals(i.GetFileExtensionForLayout(), fileExtension, StringComparison.OrdinalIgnoreCase));
        }
    }
}
