// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
using System.IO;
using Newtonsoft.Json;

namespace JALNOREL.Common.Runtime.Serialization
{
    public static class JsonSerializationHelper
    {
        public static T DeserializeFile<T>(string path)
        {
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
        }
    }
}
