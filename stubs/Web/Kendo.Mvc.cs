// Stand-in for Telerik's Kendo.Mvc (Kendo UI for ASP.NET MVC), which is not served here: the filter descriptors src reads.
using System.Collections.Generic;

namespace Kendo.Mvc
{
    public interface IFilterDescriptor
    {
    }

    /// <summary>
    /// One filter on one member, e.g. Member "Title", Value "news".
    /// </summary>
    public class FilterDescriptor : IFilterDescriptor
    {
        public string Member { get; set; }

        public object Value { get; set; }
    }

    /// <summary>
    /// A group of filters, which may themselves be groups.
    /// </summary>
    public class CompositeFilterDescriptor : IFilterDescriptor
    {
        public CompositeFilterDescriptor()
        {
            FilterDescriptors = new List<IFilterDescriptor>();
        }

        public IList<IFilterDescriptor> FilterDescriptors { get; set; }
    }
}
