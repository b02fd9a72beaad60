// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
using System;
using System.ComponentModel;

namespace JALNOREL.Common.Extension
{
    public static class ObjectExtension
    {
        /// <summary>
        /// True for null, and for an empty string.
        /// </summary>
        public static bool IsNull(this object obj)
        {
            if (obj == null)
            {
                return true;
            }
            var text = obj as string;
            return text != null && text.Length == 0;
        }

        public static bool IsNotNull(this object obj)
        {
            return !obj.IsNull();
        }

        /// <summary>
        /// Sets every writable property that carries a [DefaultValue] to that value.
        /// </summary>
        public static void ApplyDefaultValues(this object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(obj))
            {
                var attribute = property.Attributes[typeof(DefaultValueAttribute)] as DefaultValueAttribute;
                if (attribute == null || property.IsReadOnly)
                {
                    continue;
                }
                var value = attribute.Value;
                if (value != null && !property.PropertyType.IsInstanceOfType(value))
                {
                    var targetType = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    value = targetType.IsEnum
                        ? Enum.Parse(targetType, value.ToString())
                        : Convert.ChangeType(value, targetType, System.Globalization.CultureInfo.InvariantCulture);
                }
                property.SetValue(obj, value);
            }
        }
    }
}
