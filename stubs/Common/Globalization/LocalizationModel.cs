// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
namespace JALNOREL.Common.Globalization
{
    public class LocalizationModel
    {
        public string PluginName { get; set; }

        public string Language { get; set; }
    }
}
