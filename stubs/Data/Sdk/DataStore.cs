// Stand-in for Jalnorel.Sdk, the client of the CMS data server: the in-memory table store behind TalnovioObject, seeded from App_Data/data.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Jalnorel.Sdk
{
    /// <summary>
    /// Tables of rows; a row is a dictionary of column name to value. Table and column names are
    /// case-insensitive. Every row has an int Id and a Guid ContentId. One store per AppDomain,
    /// loaded on first use; every access goes through <see cref="Sync"/>.
    /// </summary>
    internal static class DataStore
    {
        internal static readonly object Sync = new object();

        private static Dictionary<string, List<Dictionary<string, object>>> _tables;

        /// <summary>
        /// The data file: App_Data/data.json under the application root.
        /// </summary>
        internal static string DataFilePath
        {
            get
            {
                string root = System.Web.Hosting.HostingEnvironment.IsHosted
                    ? System.Web.Hosting.HostingEnvironment.ApplicationPhysicalPath
                    : AppDomain.CurrentDomain.BaseDirectory;
                return Path.Combine(root, "App_Data", "data.json");
            }
        }

        private static Dictionary<string, List<Dictionary<string, object>>> Tables
        {
            get
            {
                if (_tables == null)
                {
                    _tables = Load(DataFilePath);
                }
                return _tables;
            }
        }

        /// <summary>
        /// Rows of a table; an unknown table gives null unless create is set.
        /// </summary>
        internal static List<Dictionary<string, object>> Table(string name, bool create)
        {
            List<Dictionary<string, object>> rows;
            if (!Tables.TryGetValue(name, out rows) && create)
            {
                rows = new List<Dictionary<string, object>>();
                Tables[name] = rows;
            }
            return rows;
        }

        internal static Dictionary<string, object> NewRow()
        {
            return new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        }

        internal static int NextId(List<Dictionary<string, object>> rows)
        {
            int max = 0;
            foreach (var row in rows)
            {
                object id;
                if (row.TryGetValue("Id", out id) && id != null)
                {
                    int value;
                    if (int.TryParse(ToInvariantString(id), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) && value > max)
                    {
                        max = value;
                    }
                }
            }
            return max + 1;
        }

        /// <summary>
        /// Adds the row to the table, giving it an Id, a ContentId and a CreateDate unless it has them.
        /// </summary>
        internal static Dictionary<string, object> AddRow(string table, Dictionary<string, object> row)
        {
            var rows = Table(table, true);
            if (!HasValue(row, "Id"))
            {
                row["Id"] = NextId(rows);
            }
            if (!HasValue(row, "ContentId"))
            {
                row["ContentId"] = Guid.NewGuid();
            }
            if (!HasValue(row, "CreateDate"))
            {
                row["CreateDate"] = DateTime.Now;
            }
            // Like the data server, a row with a title and no slug gets one made from its title.
            if (HasValue(row, "Title") && !HasValue(row, "Slug"))
            {
                row["Slug"] = ToInvariantString(row["Title"]).Trim().ToLowerInvariant().Replace(' ', '-');
            }
            rows.Add(row);
            return row;
        }

        private static bool HasValue(Dictionary<string, object> row, string column)
        {
            object value;
            return row.TryGetValue(column, out value) && value != null && ToInvariantString(value) != string.Empty;
        }

        private static Dictionary<string, List<Dictionary<string, object>>> Load(string path)
        {
            var tables = new Dictionary<string, List<Dictionary<string, object>>>(StringComparer.OrdinalIgnoreCase);
            if (!File.Exists(path))
            {
                return tables;
            }

            var root = JObject.Parse(File.ReadAllText(path));
            foreach (var property in root.Properties())
            {
                var rows = new List<Dictionary<string, object>>();
                tables[property.Name] = rows;
                var array = property.Value as JArray;
                if (array == null)
                {
                    continue;
                }

                foreach (var item in array.OfType<JObject>())
                {
                    var row = NewRow();
                    foreach (var cell in item.Properties())
                    {
                        row[cell.Name] = FromToken(cell.Value);
                    }
                    rows.Add(row);
                }

                // Rows of the data server always carry an Id and a ContentId.
                foreach (var row in rows)
                {
                    if (!HasValue(row, "Id"))
                    {
                        row["Id"] = NextId(rows);
                    }
                    if (!HasValue(row, "ContentId"))
                    {
                        row["ContentId"] = Guid.NewGuid();
                    }
                }
            }
            return tables;
        }

        private static object FromToken(JToken token)
        {
            var value = token as JValue;
            if (value != null)
            {
                return value.Value;
            }
            return token.ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>
        /// The form values are compared by: invariant culture, Guid in "D" format.
        /// </summary>
        internal static string ToInvariantString(object value)
        {
            if (value == null)
            {
                return null;
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Equal when both are null, or their invariant string forms match ignoring case, so a Guid
        /// matches its string and true matches "True".
        /// </summary>
        internal static bool ValuesEqual(object left, object right)
        {
            if (left == null || right == null)
            {
                return left == null && right == null;
            }
            return string.Equals(ToInvariantString(left), ToInvariantString(right), StringComparison.OrdinalIgnoreCase);
        }

        internal static bool IsSimpleType(Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            return target.IsPrimitive || target.IsEnum || target == typeof(string) || target == typeof(Guid)
                || target == typeof(DateTime) || target == typeof(decimal) || target == typeof(object);
        }

        /// <summary>
        /// Converts a stored value to a property type: Guid, numbers, bool, DateTime, enums, strings
        /// and their nullable forms. Null (and "" for a nullable or non-string type) gives null.
        /// </summary>
        internal static object ConvertTo(object value, Type type)
        {
            if (value == null)
            {
                return null;
            }

            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target == typeof(object) || target.IsInstanceOfType(value))
            {
                return value;
            }

            string text = ToInvariantString(value);
            if (target == typeof(string))
            {
                return text;
            }
            if (text.Trim().Length == 0)
            {
                return null;
            }
            if (target == typeof(Guid))
            {
                return Guid.Parse(text);
            }
            if (target == typeof(bool))
            {
                if (text == "1")
                {
                    return true;
                }
                if (text == "0")
                {
                    return false;
                }
                return bool.Parse(text);
            }
            if (target == typeof(DateTime))
            {
                return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            if (target.IsEnum)
            {
                long number;
                if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                {
                    return Enum.ToObject(target, number);
                }
                return Enum.Parse(target, text, true);
            }
            return Convert.ChangeType(value is string ? (object)text : value, target, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Maps a row onto a new T: each writable property of a simple type takes the column of the
        /// same name (case-insensitive); missing or null columns leave the property as it is.
        /// </summary>
        internal static T Map<T>(IDictionary<string, object> row) where T : new()
        {
            var entity = new T();
            foreach (var property in typeof(T).GetProperties())
            {
                object value;
                if (!property.CanWrite || property.GetIndexParameters().Length > 0 || !IsSimpleType(property.PropertyType)
                    || !row.TryGetValue(property.Name, out value) || value == null)
                {
                    continue;
                }

                object converted;
                try
                {
                    converted = ConvertTo(value, property.PropertyType);
                }
                catch (Exception ex)
                {
                    throw new InvalidCastException(
                        $"Column '{property.Name}' value '{ToInvariantString(value)}' cannot be read as {property.PropertyType.Name} of {typeof(T).Name}.", ex);
                }

                if (converted != null)
                {
                    property.SetValue(entity, converted, null);
                }
            }
            return entity;
        }
    }
}
