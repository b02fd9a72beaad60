using System;
using System.Web.Hosting;

namespace Jalnorel.UI.Framework.Common.Runtime
{
    /// <summary>
    /// The site's root folder when hosted by ASP.NET, otherwise the application domain's base folder.
    /// </summary>
    public class BaseDir : IBaseDir
    {
        public string CmsPhysicalPath
        {
            get
            {
                if (HostingEnvironment.IsHosted && !string.IsNullOrEmpty(HostingEnvironment.ApplicationPhysicalPath))
                    return HostingEnvironment.ApplicationPhysicalPath;

                return AppDomain.CurrentDomain.BaseDirectory;
            }
        }
    }
}
