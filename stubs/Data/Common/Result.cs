// Stand-in for JALNOREL.Common (Result), the maker's common library: outcomes of operations and of the data server.
using System.Collections.Generic;

namespace JALNOREL.Common.Result
{
    /// <summary>
    /// Callers name the good outcome both Successful and Success: one value, two names.
    /// </summary>
    public enum ResultType
    {
        Successful = 0,
        Success = Successful,
        Unsuccessful = 1
    }

    /// <summary>
    /// The data server's code; callers name the good one both Successful and Ok.
    /// </summary>
    public enum ResultCode
    {
        Successful = 0,
        Ok = Successful,
        Error = 1
    }

    public class Alert
    {
        public Alert(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
    }

    /// <summary>
    /// An outcome with messages for the user; Entity, when set, is a NameValueCollection
    /// (OperationHttpResult casts it).
    /// </summary>
    public class OperationResult
    {
        public OperationResult(ResultType resultType)
        {
            ResultType = resultType;
            Alerts = new List<Alert>();
        }

        public ResultType ResultType { get; set; }

        public List<Alert> Alerts { get; set; }

        public object Entity { get; set; }
    }
}
