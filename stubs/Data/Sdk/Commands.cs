// Stand-in for Jalnorel.Sdk, the client of the CMS data server: insert, update and delete commands on the in-memory table store.
using System;
using System.Collections.Generic;
using System.Linq;
using JALNOREL.Common.Models.ViewModels;
using JALNOREL.Common.Result;

namespace Jalnorel.Sdk
{
    /// <summary>
    /// Adds one row. The result's OutParameters carry the new "Id" (int) and "ContentId" (Guid).
    /// </summary>
    public class InsertCommand
    {
        private readonly string _table;
        private readonly Dictionary<string, object> _values = DataStore.NewRow();

        public InsertCommand(string table)
        {
            _table = table;
        }

        public InsertCommand Column(string name, object value)
        {
            _values[name] = value;
            return this;
        }

        /// <summary>
        /// The user who writes the row: its CreatedBy.
        /// </summary>
        public InsertCommand User(string userId)
        {
            _values["CreatedBy"] = userId;
            return this;
        }

        public MDataSourceResult Execute()
        {
            lock (DataStore.Sync)
            {
                var row = DataStore.AddRow(_table, new Dictionary<string, object>(_values, StringComparer.OrdinalIgnoreCase));
                var result = new MDataSourceResult { ResultCode = ResultCode.Successful, ResultMessage = "1 row inserted." };
                result.OutParameters["Id"] = DataStore.ConvertTo(row["Id"], typeof(int));
                result.OutParameters["ContentId"] = DataStore.ConvertTo(row["ContentId"], typeof(Guid));
                return result;
            }
        }
    }

    /// <summary>
    /// Sets columns on every row that matches all Where conditions. The result's OutParameters
    /// carry "AffectedRows".
    /// </summary>
    public class UpdateCommand
    {
        private readonly string _table;
        private readonly Dictionary<string, object> _values = DataStore.NewRow();
        private readonly List<KeyValuePair<string, object>> _filters = new List<KeyValuePair<string, object>>();

        public UpdateCommand(string table)
        {
            _table = table;
        }

        public UpdateCommand Column(string name, object value)
        {
            _values[name] = value;
            return this;
        }

        public UpdateCommand Where(string column, object value)
        {
            _filters.Add(new KeyValuePair<string, object>(column, value));
            return this;
        }

        /// <summary>
        /// The user who changes the rows: their UpdatedBy (and UpdateDate is set to now).
        /// </summary>
        public UpdateCommand User(string userId)
        {
            _values["UpdatedBy"] = userId;
            _values["UpdateDate"] = DateTime.Now;
            return this;
        }

        public MDataSourceResult Execute()
        {
            lock (DataStore.Sync)
            {
                return TalnovioObject.UpdateRows(_table, _values, row => TalnovioObject.Passes(row, _filters));
            }
        }
    }

    /// <summary>
    /// Removes every row that matches all Where conditions. The result's OutParameters carry
    /// "AffectedRows".
    /// </summary>
    public class DeleteCommand
    {
        private readonly string _table;
        private readonly List<KeyValuePair<string, object>> _filters = new List<KeyValuePair<string, object>>();

        public DeleteCommand(string table)
        {
            _table = table;
        }

        public DeleteCommand Where(string column, object value)
        {
            _filters.Add(new KeyValuePair<string, object>(column, value));
            return this;
        }

        public MDataSourceResult Execute()
        {
            lock (DataStore.Sync)
            {
                return TalnovioObject.DeleteRows(_table, row => TalnovioObject.Passes(row, _filters));
            }
        }
    }
}
