using System;
using System.Linq;
using System.Web.Mvc;
using Jalnorel.UI.Framework.Repository;
using Jalnorel.UI.Framework.Utilities;

namespace Jalnorel.UI.Framework.Authorization
{
    /// <summary>
    /// Lets only signed-in users who hold Role run the action. It is an action filter, because the
    /// plugin invoker runs action filters only.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true)]
    public class AuthorizationAttribute : ActionFilterAttribute
    {
        public string Role { get; set; }

        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            var account = UserUtility.CurrentUser;
            var roles = account == null || account.User == null
                ? null
                : DependencyResolver.Current.GetService<IRoleRepository>().SelectRoleByUser(account.User.Id);

            if (roles == null || !roles.Any(i => string.Equals(i.Slug, Role, StringComparison.OrdinalIgnoreCase)))
            {
                filterContext.Result = new HttpUnauthorizedResult();
            }
        }
    }
}
