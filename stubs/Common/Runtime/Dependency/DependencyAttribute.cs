// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
using System;

namespace JALNOREL.Common.Runtime.Dependency
{
    /// <summary>
    /// Marks a class as a component of the given service type and life style.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type serviceType, ComponentLifeStyle lifeStyle)
        {
            ServiceType = serviceType;
            LifeStyle = lifeStyle;
        }

        public Type ServiceType { get; private set; }

        public ComponentLifeStyle LifeStyle { get; private set; }
    }
}
