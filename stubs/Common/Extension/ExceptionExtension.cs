// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
using System;
using System.Text;

namespace JALNOREL.Common.Extension
{
    public static class ExceptionExtension
    {
        /// <summary>
        /// The message of the exception and of each inner exception, one per line, outermost
        /// first.
        /// </summary>
        public static string FullExceptionMessage(this Exception exception)
        {
            var builder = new StringBuilder();
            for (var current = exception; current != null; current = current.InnerException)
            {
                if (builder.Length > 0)
                {
                    builder.Append(Environment.NewLine);
                }
                builder.Append(current.Message);
            }
            return builder.ToString();
        }
    }
}
