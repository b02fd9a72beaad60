// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
using Autofac;

namespace JALNOREL.Common.Runtime
{
    /// <summary>
    /// Found by the start in every loaded assembly and asked to add its registrations.
    /// </summary>
    public interface IDependencyRegistrar
    {
        void Register(ContainerBuilder builder);
    }
}
