using System.Collections.Generic;

namespace Jalnorel.UI.Framework.View
{
    /// <summary>
    /// Finds the position ids a layout body holds.
    /// </summary>
    public interface ILayoutPositionParser
    {
        IEnumerable<string> Parse(string body);
    }
}
