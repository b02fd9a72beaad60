// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
using System.Collections.Generic;

namespace JALNOREL.Common.Models.ViewModels
{
    /// <summary>
    /// A plugin's administration menu, as read from plugin.json.
    /// </summary>
    public class Menu
    {
        public Menu()
        {
            Items = new List<Item>();
        }

        public string Title { get; set; }

        public string Icon { get; set; }

        public List<Item> Items { get; set; }
    }
}
