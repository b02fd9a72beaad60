// Stand-in for Jalnorel.Sdk, the client of the CMS data server: a query over the in-memory table store (filter, project, join, map to T).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jalnorel.Sdk
{
    /// <summary>
    /// A select on one table. Where filters, Column projects (no Column means every column), Join
    /// adds an inner join; names may be written "Table.Column". Nothing runs until FirstOrDefault,
    /// ToList or Any.
    /// </summary>
    public class Query
    {
        private readonly string _table;
        private readonly List<KeyValuePair<string, string>> _columns = new List<KeyValuePair<string, string>>();
        private readonly List<KeyValuePair<string, object>> _filters = new List<KeyValuePair<string, object>>();
        private readonly List<KeyValuePair<string, string>> _joins = new List<KeyValuePair<string, string>>();

        public Query(string table)
        {
            _table = table;
        }

        /// <summary>
        /// Selects a column under its own name ("Role.Slug" comes back as "Slug").
        /// </summary>
        public Query Column(string name)
        {
            return Column(name, null);
        }

        /// <summary>
        /// Selects a column under another name: Column("ContentId", "Id").
        /// </summary>
        public Query Column(string name, string alias)
        {
            _columns.Add(new KeyValuePair<string, string>(name, alias ?? ColumnPart(name)));
            return this;
        }

        /// <summary>
        /// Keeps the rows whose column equals the value (compared by invariant string, ignoring case).
        /// </summary>
        public Query Where(string column, object value)
        {
            _filters.Add(new KeyValuePair<string, object>(column, value));
            return this;
        }

        /// <summary>
        /// Inner join on a condition written "Left.Column=Right.Column".
        /// </summary>
        public Query Join(string table, string on)
        {
            if (on == null || on.IndexOf('=') < 0)
            {
                throw new ArgumentException("A join condition is written \"Table.Column=Table.Column\".", "on");
            }
            _joins.Add(new KeyValuePair<string, string>(table, on));
            return this;
        }

        public T FirstOrDefault<T>() where T : new()
        {
            var rows = Run();
            return rows.Count == 0 ? default(T) : DataStore.Map<T>(rows[0]);
        }

        public List<T> ToList<T>() where T : new()
        {
            return Run().Select(DataStore.Map<T>).ToList();
        }

        public bool Any()
        {
            lock (DataStore.Sync)
            {
                return Matches().Any();
            }
        }

        /// <summary>
        /// The projected rows, copied out of the store.
        /// </summary>
        internal List<Dictionary<string, object>> Run()
        {
            lock (DataStore.Sync)
            {
                return Matches().Select(Project).ToList();
            }
        }

        private IEnumerable<Dictionary<string, Dictionary<string, object>>> Matches()
        {
            var baseRows = DataStore.Table(_table, false) ?? new List<Dictionary<string, object>>();
            IEnumerable<Dictionary<string, Dictionary<string, object>>> rows = baseRows.Select(row =>
            {
                var joined = new Dictionary<string, Dictionary<string, object>>(StringComparer.OrdinalIgnoreCase);
                joined[_table] = row;
                return joined;
            }).ToList();

            foreach (var join in _joins)
            {
                var joinRows = DataStore.Table(join.Key, false) ?? new List<Dictionary<string, object>>();
                var sides = join.Value.Split(new[] { '=' }, 2);
                string left = sides[0].Trim();
                string right = sides[1].Trim();
                string joinTable = join.Key;
                rows = rows.SelectMany(current => joinRows.Select(joinRow =>
                {
                    var extended = new Dictionary<string, Dictionary<string, object>>(current, StringComparer.OrdinalIgnoreCase);
                    extended[joinTable] = joinRow;
                    return extended;
                })).Where(extended => DataStore.ValuesEqual(Resolve(extended, left), Resolve(extended, right))).ToList();
            }

            return rows.Where(row => _filters.All(filter => DataStore.ValuesEqual(Resolve(row, filter.Key), filter.Value)));
        }

        private Dictionary<string, object> Project(Dictionary<string, Dictionary<string, object>> joined)
        {
            var result = DataStore.NewRow();
            if (_columns.Count == 0)
            {
                // Every column of the table, then the joined tables' columns it does not have.
                foreach (var table in new[] { _table }.Concat(_joins.Select(j => j.Key)))
                {
                    foreach (var cell in joined[table])
                    {
                        if (!result.ContainsKey(cell.Key))
                        {
                            result[cell.Key] = cell.Value;
                        }
                    }
                }
                return result;
            }

            foreach (var column in _columns)
            {
                result[column.Value] = Resolve(joined, column.Key);
            }
            return result;
        }

        /// <summary>
        /// "Table.Column" reads that table's cell; a bare name reads the first table (the queried
        /// one, then the joins in order) that has the column. A missing cell is null.
        /// </summary>
        private object Resolve(Dictionary<string, Dictionary<string, object>> joined, string name)
        {
            object value;
            int dot = name.IndexOf('.');
            if (dot > 0)
            {
                Dictionary<string, object> row;
                if (joined.TryGetValue(name.Substring(0, dot), out row))
                {
                    return row.TryGetValue(name.Substring(dot + 1), out value) ? value : null;
                }
            }

            foreach (var table in new[] { _table }.Concat(_joins.Select(j => j.Key)))
            {
                if (joined[table].TryGetValue(name, out value))
                {
                    return value;
                }
            }
            return null;
        }

        private static string ColumnPart(string name)
        {
            int dot = name.IndexOf('.');
            return dot > 0 ? name.Substring(dot + 1) : name;
        }
    }
}
