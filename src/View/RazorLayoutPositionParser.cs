using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Jalnorel.UI.Framework.View
{
    /// <summary>
    /// Reads the positions of a Razor layout, which fills them with
    /// @Html.FrontHtml().Position("main") or Position("main", "default").
    /// </summary>
    public class RazorLayoutPositionParser : ILayoutPositionParser
    {
        private static readonly Regex PositionRegex = new Regex(@"\.Position\s*\(\s*@?""(?<id>[^""]*)""", RegexOptions.Compiled);

        /// <summary>
        /// The first string argument of every .Position( call, in order of appearance, each id
        /// once; an empty or null body has none.
        /// </summary>
        public IEnumerable<string> Parse(string body)
        {
            var positions = new List<string>();

            if (string.IsNullOrEmpty(body))
                return positions;

            foreach (Match match in PositionRegex.Matches(body))
            {
                var id = match.Groups["id"].Value;
                if (!positions.Contains(id))
                    positions.Add(id);
            }

            return positions;
        }
    }
}
