// Stand-in for Jalnorel.Sdk, the client of the CMS data server: the entry point over the in-memory table store (the server cannot be had).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using JALNOREL.Common.Constans;
using JALNOREL.Common.Models.ViewModels;
using JALNOREL.Common.Result;

namespace Jalnorel.Sdk
{
    /// <summary>
    /// Commands on the tables of the data server; a table is named after the entity type.
    /// </summary>
    public static class TalnovioObject
    {
        public static Query Query(string table)
        {
            return new Query(table);
        }

        public static InsertCommand Insert(string table)
        {
            return new InsertCommand(table);
        }

        public static UpdateCommand Update(string table)
        {
            return new UpdateCommand(table);
        }

        public static DeleteCommand Delete(string table)
        {
            return new DeleteCommand(table);
        }

        /// <summary>
        /// Runs a JSonObject on the table of its first List. List: the rows that pass the Filters,
        /// with every column of the table, in Results[0]. Add: a row of the Columns' values.
        /// Update: the Columns' values on the rows that pass the Filters. Delete: removes those rows.
        /// </summary>
        public static MDataSourceResult Exec(JSonObject jsonObject)
        {
            if (jsonObject == null || jsonObject.Lists == null || jsonObject.Lists.Count == 0 || string.IsNullOrEmpty(jsonObject.Lists[0].Name))
            {
                return Failure("The JSonObject names no table (Lists is empty).");
            }

            string table = jsonObject.Lists[0].Name;
            var filters = (jsonObject.Filters ?? new List<Filter>()).ToList();
            var columns = (jsonObject.Columns ?? new List<JALNOREL.Common.Models.ViewModels.Column>()).ToList();

            lock (DataStore.Sync)
            {
                switch (jsonObject.Action)
                {
                    case ActionType.List:
                        return ListRows(table, filters);
                    case ActionType.Add:
                        var insert = Insert(table);
                        foreach (var column in columns)
                        {
                            insert.Column(column.Name, column.Value);
                        }
                        return insert.Execute();
                    case ActionType.Update:
                        var values = DataStore.NewRow();
                        foreach (var column in columns)
                        {
                            values[column.Name] = column.Value;
                        }
                        return UpdateRows(table, values, row => Passes(row, filters));
                    case ActionType.Delete:
                        return DeleteRows(table, row => Passes(row, filters));
                    default:
                        return Failure("Unknown action " + jsonObject.Action + ".");
                }
            }
        }

        internal static MDataSourceResult UpdateRows(string table, IDictionary<string, object> values, Func<Dictionary<string, object>, bool> predicate)
        {
            var rows = Select(table, predicate);
            foreach (var row in rows)
            {
                foreach (var value in values)
                {
                    row[value.Key] = value.Value;
                }
            }
            return Affected(rows.Count, "updated");
        }

        internal static MDataSourceResult DeleteRows(string table, Func<Dictionary<string, object>, bool> predicate)
        {
            var rows = Select(table, predicate);
            var all = DataStore.Table(table, false);
            foreach (var row in rows)
            {
                all.Remove(row);
            }
            return Affected(rows.Count, "deleted");
        }

        /// <summary>
        /// True when the row's cells equal every (column, value) pair.
        /// </summary>
        internal static bool Passes(Dictionary<string, object> row, List<KeyValuePair<string, object>> filters)
        {
            return filters.All(f => DataStore.ValuesEqual(Cell(row, f.Key), f.Value));
        }

        private static MDataSourceResult ListRows(string table, List<Filter> filters)
        {
            var all = DataStore.Table(table, false) ?? new List<Dictionary<string, object>>();
            var rows = all.Where(row => Passes(row, filters)).ToList();

            // Every column of the table (Id and ContentId first), typed when all values agree.
            var names = new List<string> { "Id", "ContentId" };
            foreach (var key in all.SelectMany(row => row.Keys))
            {
                if (!names.Contains(key, StringComparer.OrdinalIgnoreCase))
                {
                    names.Add(key);
                }
            }

            var dataTable = new DataTable(table);
            foreach (var name in names)
            {
                var types = all.Select(row => Cell(row, name)).Where(v => v != null).Select(v => v.GetType()).Distinct().ToList();
                dataTable.Columns.Add(name, types.Count == 1 ? types[0] : typeof(object));
            }

            foreach (var row in rows)
            {
                var dataRow = dataTable.NewRow();
                foreach (var name in names)
                {
                    dataRow[name] = Cell(row, name) ?? DBNull.Value;
                }
                dataTable.Rows.Add(dataRow);
            }

            var result = new MDataSourceResult { ResultCode = ResultCode.Successful, ResultMessage = rows.Count + " row(s) listed." };
            result.Results.Add(dataTable);
            return result;
        }

        private static bool Passes(Dictionary<string, object> row, List<Filter> filters)
        {
            foreach (var filter in filters)
            {
                bool equal = DataStore.ValuesEqual(Cell(row, filter.Name), filter.Value);
                if (filter.Operator == Operator.NotEqual ? equal : !equal)
                {
                    return false;
                }
            }
            return true;
        }

        private static List<Dictionary<string, object>> Select(string table, Func<Dictionary<string, object>, bool> predicate)
        {
            var all = DataStore.Table(table, false);
            return all == null ? new List<Dictionary<string, object>>() : all.Where(predicate).ToList();
        }

        private static object Cell(Dictionary<string, object> row, string column)
        {
            object value;
            return row.TryGetValue(column, out value) ? value : null;
        }

        private static MDataSourceResult Affected(int count, string verb)
        {
            var result = new MDataSourceResult { ResultCode = ResultCode.Successful, ResultMessage = count + " row(s) " + verb + "." };
            result.OutParameters["AffectedRows"] = count;
            return result;
        }

        private static MDataSourceResult Failure(string message)
        {
            return new MDataSourceResult { ResultCode = ResultCode.Error, ResultMessage = message };
        }
    }
}
