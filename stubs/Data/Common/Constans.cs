// Stand-in for JALNOREL.Common (Constans, Enumeration, KeyValue), the maker's common library: the small shared names of the data side.
namespace JALNOREL.Common.Constans
{
    /// <summary>
    /// What a JSonObject asks of the data server.
    /// </summary>
    public enum ActionType
    {
        List,
        Add,
        Update,
        Delete
    }

    /// <summary>
    /// How a JSonObject Filter compares a column with its value.
    /// </summary>
    public enum Operator
    {
        Equal,
        NotEqual
    }
}

namespace JALNOREL.Common.Models.Enumeration
{
    public enum SocialProvider
    {
        Facebook,
        Twitter
    }
}

namespace JALNOREL.Common
{
    /// <summary>
    /// A form value: name and text.
    /// </summary>
    public class KeyValue
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
