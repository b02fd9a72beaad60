/*
 * Finds the value that a Kendo filter set holds for a field name by walking the filter tree
 * depth-first and descending into composite filters.
 */
using System.Collections.Generic;
using System.Linq;
using Kendo.Mvc;

namespace Jalnorel.UI.Framework.Helper
{
	public static class KendoHelper
	{
		private static void GetFilterValue(IEnumerable<IFilterDescriptor> filters, string fieldName, ref string result)
		{
			if (filters.Any())
			{
				foreach (var filter in filters)
				{
					var descriptor = filter as FilterDescriptor;
					// Matching does not stop at the first hit: later matches overwrite `result`,
					// so the last matching descriptor in traversal order wins.
					if (descriptor != null && descriptor.Member == fieldName)
					{
						// A matching descriptor with a null value yields an empty string.
						result = descriptor.Value == null ? string.Empty : descriptor.Value.ToString();
					}
					else if (filter is CompositeFilterDescriptor)
					{
						GetFilterValue(((CompositeFilterDescriptor)filter).FilterDescriptors, fieldName, ref result);
					}
				}
			}
		}

		public static string GetFilterValue(this IList<IFilterDescriptor> filter, string fieldName)
		{
			// Stays empty when no descriptor names the field.
			string result = string.Empty;
			GetFilterValue(filter, fieldName, ref result);
			return result;
		}
	}
}
