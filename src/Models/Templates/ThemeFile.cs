/*
 * ThemeFile is a file resource inside a Theme's folder, so its relative path is built from that
 * theme's path and the theme's name.
 */
using System.Collections.Generic;
using System.Linq;
using JALNOREL.Common.Resources;

namespace Jalnorel.UI.Framework.Models.Templates
{
    public class ThemeFile : FileResource
    {
        public ThemeFile()
        {
        }

        public ThemeFile(string physicalPath)
            : base(physicalPath)
        {
        }

        public ThemeFile(Theme theme, string fileName)
            : base(fileName)
        {
            Theme = theme;
        }

        public override IEnumerable<string> RelativePaths
        {
            get
            {
                // Gives Themes plus the theme name, for example Themes and Blue; Theme must be set
                // before this is read.
                return Theme.RelativePaths.Concat(new[] { Theme.Name });
            }
        }

        public Theme Theme { get; set; }

        public override IEnumerable<string> ParseObject(IEnumerable<string> relativePaths)
        {
            // The base parse runs first, and a new theme then parses whatever segments it leaves.
            relativePaths = base.ParseObject(relativePaths);

            Theme = new Theme();
            return Theme.ParseObject(relativePaths);
        }
    }
}
