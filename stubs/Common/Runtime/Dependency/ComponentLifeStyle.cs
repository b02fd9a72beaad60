// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
namespace JALNOREL.Common.Runtime.Dependency
{
    public enum ComponentLifeStyle
    {
        PerWebRequest,
        Singleton,
        Transient
    }
}
