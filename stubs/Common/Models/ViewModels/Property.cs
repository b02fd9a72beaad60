// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
namespace JALNOREL.Common.Models.ViewModels
{
    /// <summary>
    /// A property a plugin declares in plugin.json, with its default value.
    /// </summary>
    public class Property
    {
        public string Name { get; set; }

        public string Key { get; set; }

        public string Type { get; set; }

        public string Value { get; set; }
    }
}
