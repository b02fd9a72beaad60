/*
 * Gives the signed-in account stored in the session under "Account", or null when nothing is
 * stored there.
 */
using JALNOREL.Common.Models.ViewModels;
using System.Web;

namespace Jalnorel.UI.Framework.Utilities
{
    public class UserUtility
    {
        public static AccountViewModel CurrentUser
        {
            get
            {
                if (HttpContext.Current.Session["Account"] == null)
                    return null;

                return (AccountViewModel)HttpContext.Current.Session["Account"];
            }
        }
    }
}
