/*
 * StyleFile adds nothing to ThemeFile; each constructor forwards straight to the matching
 * ThemeFile constructor.
 */
namespace Jalnorel.UI.Framework.Models.Templates
{
    public class StyleFile : ThemeFile
    {
        public StyleFile()
        {
        }

        public StyleFile(string physicalPath) : base(physicalPath)
        {
        }

        public StyleFile(Theme theme, string fileName) : base(theme, fileName)
        {
        }
    }
}
