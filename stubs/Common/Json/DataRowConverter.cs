// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
using System;
using System.Data;
using Newtonsoft.Json;

namespace JALNOREL.Common.Json
{
    /// <summary>
    /// Writes a DataRow as one JSON object of column name to value (DBNull as null).
    /// </summary>
    public class DataRowConverter : JsonConverter
    {
        public override bool CanRead
        {
            get { return false; }
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(DataRow).IsAssignableFrom(objectType);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var row = (DataRow)value;
            writer.WriteStartObject();
            foreach (DataColumn column in row.Table.Columns)
            {
                writer.WritePropertyName(column.ColumnName);
                var cell = row[column];
                serializer.Serialize(writer, cell == DBNull.Value ? null : cell);
            }
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException("DataRowConverter only writes.");
        }
    }
}
