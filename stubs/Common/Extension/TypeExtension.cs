// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
using System;
using System.Linq;

namespace JALNOREL.Common.Extension
{
    public static class TypeExtension
    {
        /// <summary>
        /// Reads a value from the type's first TAttribute (inherited ones included); default of
        /// TValue when the type has none.
        /// </summary>
        public static TValue GetAttributeValue<TAttribute, TValue>(this Type type, Func<TAttribute, TValue> valueSelector)
            where TAttribute : Attribute
        {
            var attribute = type.GetCustomAttributes(typeof(TAttribute), true).OfType<TAttribute>().FirstOrDefault();
            return attribute != null ? valueSelector(attribute) : default(TValue);
        }
    }
}
