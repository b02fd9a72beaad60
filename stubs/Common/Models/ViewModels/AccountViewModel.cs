// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
using JALNOREL.Common.Models.DbModels;

namespace JALNOREL.Common.Models.ViewModels
{
    /// <summary>
    /// The signed-in account kept in Session["Account"].
    /// </summary>
    public class AccountViewModel
    {
        public User User { get; set; }
    }
}
