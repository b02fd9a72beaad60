/*
 * A short-backed enumeration of seven codes, numbered one through seven.
 */
namespace Jalnorel.UI.Framework.Enums
{
    public enum UGStatusCode : short
    {
        UG1 = 1,
        UG2 = 2,
        UG3 = 3,
        UG4 = 4,
        UG5 = 5,
        UG6 = 6,
        UG7 = 7,
    }
}
