// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
using System;
using System.Collections.Generic;

namespace JALNOREL.Common.Runtime
{
    public interface ITypeFinder
    {
        /// <summary>
        /// Classes assignable to T; with onlyConcreteClasses, abstract classes and open generic
        /// types are left out.
        /// </summary>
        IEnumerable<Type> FindClassesOfType<T>(bool onlyConcreteClasses = true);
    }
}
