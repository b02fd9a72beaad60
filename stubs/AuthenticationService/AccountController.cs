// Stand-in for the CMS sign-in service (route "Auth/{controller}/{action}/{id}"): it is not rebuilt,
// this only signs a user in through the framework's IUserRepository.
using System.Net;
using System.Web;
using System.Web.Http;
using System.Web.Mvc;
using System.Web.Security;
using JALNOREL.Common.Models.ViewModels;
using Jalnorel.UI.Framework.Repository;

namespace Jalnorel.AuthenticationService.Controllers
{
    public class AccountController : ApiController
    {
        [System.Web.Http.HttpPost]
        public IHttpActionResult Login(LoginModel model)
        {
            var userRepository = DependencyResolver.Current.GetService<IUserRepository>();
            var user = model == null || string.IsNullOrEmpty(model.Password) ? null : userRepository.SelectUser(model.UserName, model.Password);
            if (user == null)
            {
                return StatusCode(HttpStatusCode.Unauthorized);
            }

            FormsAuthentication.SetAuthCookie(user.Slug, false);
            HttpContext.Current.Session["Account"] = new AccountViewModel { User = user };
            return Ok(user.Title);
        }
    }

    public class LoginModel
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
