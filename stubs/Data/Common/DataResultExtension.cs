// Stand-in for JALNOREL.Common (Extension, Result), the maker's common library: reading a data server result.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using JALNOREL.Common.Models.ViewModels;

namespace JALNOREL.Common.Extension
{
    public static class DataResultExtension
    {
        /// <summary>
        /// The int Id of the inserted row; 0 when the result has none.
        /// </summary>
        public static int InsertedId(this Dictionary<string, object> outParameters)
        {
            object value;
            if (outParameters == null || !outParameters.TryGetValue("Id", out value) || value == null)
            {
                return 0;
            }
            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The Guid ContentId of the inserted row; Guid.Empty when the result has none.
        /// </summary>
        public static Guid ContentId(this Dictionary<string, object> outParameters)
        {
            object value;
            if (outParameters == null || !outParameters.TryGetValue("ContentId", out value) || value == null)
            {
                return Guid.Empty;
            }
            return value is Guid ? (Guid)value : Guid.Parse(Convert.ToString(value, CultureInfo.InvariantCulture));
        }
    }
}

namespace JALNOREL.Common.Result
{
    /// <summary>
    /// In the Result namespace, not Extension, because MembershipRepository calls ToOperationResult
    /// without a using of JALNOREL.Common.Extension.
    /// </summary>
    public static class OperationResultExtension
    {
        /// <summary>
        /// Successful when the data server's code is, else Unsuccessful with its message as an
        /// Alert. The output values (Id, ContentId...) go into Entity as a NameValueCollection.
        /// </summary>
        public static OperationResult ToOperationResult(this MDataSourceResult dataResult)
        {
            var result = new OperationResult(dataResult.ResultCode == ResultCode.Successful ? ResultType.Successful : ResultType.Unsuccessful);
            if (result.ResultType == ResultType.Unsuccessful)
            {
                result.Alerts.Add(new Alert(dataResult.ResultMessage));
            }

            if (dataResult.OutParameters != null && dataResult.OutParameters.Count > 0)
            {
                var values = new NameValueCollection();
                foreach (var parameter in dataResult.OutParameters)
                {
                    values.Add(parameter.Key, Convert.ToString(parameter.Value, CultureInfo.InvariantCulture));
                }
                result.Entity = values;
            }
            return result;
        }
    }
}
