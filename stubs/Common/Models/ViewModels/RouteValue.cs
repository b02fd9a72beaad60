// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
namespace JALNOREL.Common.Models.ViewModels
{
    public class RouteValue
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
