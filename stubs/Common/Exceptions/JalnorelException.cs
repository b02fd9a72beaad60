// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
using System;

namespace JALNOREL.Common.Exceptions
{
    public class JalnorelException : Exception
    {
        public JalnorelException(string message)
            : base(message)
        {
        }
    }
}
