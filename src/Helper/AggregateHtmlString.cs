/*
 * Collects HTML fragments in insertion order and renders them as one HTML string by concatenating
 * the output of each non-null fragment, so several fragments can be returned where a single
 * IHtmlString is expected.
 */
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace Jalnorel.UI.Framework.Helper
{
	public class AggregateHtmlString : IHtmlString
	{
		private readonly List<IHtmlString> _list;
		public IEnumerable<IHtmlString> HtmlStrings { get { return _list; } }

		public AggregateHtmlString()
			: this(null)
		{
		}

		public AggregateHtmlString(IEnumerable<IHtmlString> htmlStrings)
		{
			// A null sequence gives an empty list; any other sequence is copied into a new list,
			// so later Add calls leave the caller's collection unchanged.
			_list = htmlStrings != null ? new List<IHtmlString>(htmlStrings) : new List<IHtmlString>();
		}

		public void Add(IHtmlString htmlString)
		{
			_list.Add(htmlString);
		}

		public override string ToString()
		{
			return ToHtmlString();
		}

		public string ToHtmlString()
		{
			var buffer = new StringBuilder();
			foreach (var htmlString in HtmlStrings)
			{
				// Add accepts null, so null entries are skipped here rather than rendered.
				if (htmlString != null)
				{
					buffer.Append(htmlString.ToHtmlString());
				}
			}
			return buffer.ToString();
		}
	}
}
