/*
 * Theme is a named directory under Themes, and ParseObject finds that directory within a path that
 * has been split into segments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALNOREL.Common.Resources;

namespace Jalnorel.UI.Framework.Models.Templates
{
    public class Theme : DirectoryResource
    {
        public static string PathName = "Themes";

        public Theme()
        {
        }

        public Theme(string name) : base(name)
        {
        }

        public override IEnumerable<string> RelativePaths
        {
            get { return new[] { PathName }; }
        }

        public override IEnumerable<string> ParseObject(IEnumerable<string> relativePaths)
        {
            var paths = relativePaths as IList<string> ?? relativePaths.ToList();

            // Trace: Sites, A, Themes, Blue, css keeps Sites, A, Themes, Blue, names the theme
            // Blue and returns Sites, A. The match ignores case and uses the last Themes segment.
            var index = Array.LastIndexOf(paths.Select(it => it.ToLower()).ToArray(), PathName.ToLower());
            relativePaths = paths.Take(index + 2);
            Name = relativePaths.Last();
            return relativePaths.Take(relativePaths.Count() - 2);
        }
    }
}
