using System.Collections.Specialized;
using System.Text;
using System.Web;

namespace Jalnorel.UI.Framework.Collection
{
    /// <summary>
    /// Name/value pairs of a query string, parsed as System.Web's internal HttpValueCollection
    /// does: "a=1&amp;b=2&amp;a=3" gives a = "1,3" and b = "2"; a part without '=' is a value with a
    /// null key.
    /// </summary>
    public class HttpValueCollection : NameValueCollection
    {
        public HttpValueCollection(string query, bool readOnly, bool urlencoded, Encoding encoding)
            : base(System.StringComparer.OrdinalIgnoreCase)
        {
            if (!string.IsNullOrEmpty(query))
            {
                FillFromString(query, urlencoded, encoding ?? Encoding.UTF8);
            }

            IsReadOnly = readOnly;
        }

        private void FillFromString(string query, bool urlencoded, Encoding encoding)
        {
            var length = query.Length;
            var i = 0;

            while (i < length)
            {
                // Find the next '&', noting the first '=' on the way.
                var start = i;
                var equalsIndex = -1;

                while (i < length)
                {
                    var ch = query[i];

                    if (ch == '=')
                    {
                        if (equalsIndex < 0)
                            equalsIndex = i;
                    }
                    else if (ch == '&')
                    {
                        break;
                    }

                    i++;
                }

                string name = null;
                string value;

                if (equalsIndex >= 0)
                {
                    name = query.Substring(start, equalsIndex - start);
                    value = query.Substring(equalsIndex + 1, i - equalsIndex - 1);
                }
                else
                {
                    value = query.Substring(start, i - start);
                }

                if (urlencoded)
                {
                    Add(HttpUtility.UrlDecode(name, encoding), HttpUtility.UrlDecode(value, encoding));
                }
                else
                {
                    Add(name, value);
                }

                // A trailing '&' adds an empty value with a null key.
                if (i == length - 1 && query[i] == '&')
                {
                    Add(null, string.Empty);
                }

                i++;
            }
        }
    }
}
