// Stand-in for JALNOREL.Common (Helper.CommonHelper), the maker's common library: the helpers the data side calls.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace JALNOREL.Common.Helper
{
    /// <summary>
    /// The property values of the new object, split by whether they differ from the old object's.
    /// </summary>
    public class PropertyChange
    {
        public PropertyChange()
        {
            Modified = new Dictionary<string, object>();
            UnModified = new Dictionary<string, object>();
        }

        /// <summary>
        /// Properties whose new value differs from the old one (new values, null included).
        /// </summary>
        public Dictionary<string, object> Modified { get; private set; }

        /// <summary>
        /// Properties whose value is the same on both and is set: not null and not the type's
        /// default (Guid.Empty, 0, false), since a default carries nothing to match on.
        /// </summary>
        public Dictionary<string, object> UnModified { get; private set; }
    }

    public static class CommonHelper
    {
        private const string AlphaNumeric = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        /// <summary>
        /// A random string of letters and digits, from a cryptographic generator.
        /// </summary>
        public static string GenerateAlphaNumericString(int length)
        {
            var builder = new StringBuilder(length);
            var buffer = new byte[4];
            using (var random = RandomNumberGenerator.Create())
            {
                for (int i = 0; i < length; i++)
                {
                    random.GetBytes(buffer);
                    uint value = BitConverter.ToUInt32(buffer, 0);
                    builder.Append(AlphaNumeric[(int)(value % (uint)AlphaNumeric.Length)]);
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Compares the public readable properties of two objects of one type. GenericRepository
        /// writes Modified (against new T() on Add, against the stored row on Update) and filters
        /// by UnModified on Update.
        /// </summary>
        public static PropertyChange PropertyToChangeDictionary<T>(T oldObj, T newObj)
        {
            var change = new PropertyChange();
            var type = newObj != null ? newObj.GetType() : typeof(T);
            foreach (var property in type.GetProperties())
            {
                if (!property.CanRead || property.GetIndexParameters().Length > 0)
                {
                    continue;
                }

                object oldValue = oldObj == null ? null : property.GetValue(oldObj, null);
                object newValue = newObj == null ? null : property.GetValue(newObj, null);
                if (!Equals(oldValue, newValue))
                {
                    change.Modified[property.Name] = newValue;
                }
                else if (newValue != null && !IsDefault(newValue))
                {
                    change.UnModified[property.Name] = newValue;
                }
            }
            return change;
        }

        private static bool IsDefault(object value)
        {
            var type = value.GetType();
            return type.IsValueType && Equals(value, Activator.CreateInstance(type));
        }
    }
}
