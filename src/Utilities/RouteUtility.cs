/*
 * Works out which site domain a request belongs to, using the page list from PageUtility and the
 * domain aliases in SettingContext. Both convenience entry points wrap the given context, or
 * HttpContext.Current, in an HttpContextWrapper and delegate to the HttpContextBase overload.
 */
using System.Linq;
using System.Web;
using JALNOREL.Common;
using JALNOREL.Common.Models.ViewModels;

namespace Jalnorel.UI.Framework.Utilities
{
    public class RouteUtility
    {
        #region Methods

        public static string DomainName(HttpContext httpContext)
        {
            return DomainName(new HttpContextWrapper(httpContext));
        }

        public static string CurrentDomainName
        {
            get
            {
                return DomainName(new HttpContextWrapper(HttpContext.Current));
            }
        }

        public static string DomainName(HttpContextBase httpContext)
        {
            // Stays empty when there are no root pages, or when neither a root page nor an alias
            // matches the request host.
            var domain = string.Empty;

            var pages = PageUtility.GetAllSites();
            // Root site pages are the ones with no parent page.
            var sitePages = pages.Where(x => x.ParentPageId == null).ToList();

            if (sitePages.Count == 1)
            {
                // With a single site, its FullPath is returned whatever host the request used.
                domain = sitePages.First().FullPath;
            }
            else if (sitePages.Count > 1)
            {
                PageViewModel matchingDomain = sitePages.FirstOrDefault(x => x.FullPath == httpContext.Request.Url.Host);

                if (matchingDomain == null)
                {
                    var requestDomain = httpContext.Request.Url.Host;
                    // On a port other than 80, Authority includes the port (for example
                    // "host:8080"), so an alias must list host and port together to match.
                    if (httpContext.Request.Url.Port != 80)
                    {
                        requestDomain = httpContext.Request.Url.Authority;
                    }
                    var matchingAliasDomain = SettingContext.Current.Domains.ToList().FirstOrDefault(x => x.Aliases.Contains(requestDomain));

                    if (matchingAliasDomain != null)
                    {
                        domain = matchingAliasDomain.Url;
                    }
                }
                else
                {
                    // A direct host match returns the page's RouteValue, while the single-site
                    // branch returns FullPath.
                    domain = matchingDomain.RouteValue;
                }
            }

            return domain;
        }

        #endregion Methods
    }
}
