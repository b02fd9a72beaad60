/*
 * Registers TalnovioResponseModule as an HTTP module at runtime when Start is called.
 */
using Microsoft.Web.Infrastructure.DynamicModuleHelper;
using System.Web;

namespace Jalnorel.UI.Framework.Initialize
{
    public class ResponseModuleInitialize
    {
        public static void Start()
        {
            DynamicModuleUtility.RegisterModule(typeof(TalnovioResponseModule));

        }
    }
}
