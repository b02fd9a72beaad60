// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
using System.Collections.Generic;

namespace JALNOREL.Common.Models.ViewModels
{
    /// <summary>
    /// A menu entry. Items (the sub-entries) may be null.
    /// </summary>
    public class Item
    {
        public Item()
        {
            Visible = true;
            RouteValues = new List<RouteValue>();
        }

        public string Title { get; set; }

        public string Icon { get; set; }

        public string Controller { get; set; }

        public string Action { get; set; }

        public string Role { get; set; }

        public bool Visible { get; set; }

        public List<Item> Items { get; set; }

        public List<RouteValue> RouteValues { get; set; }
    }
}
