/*
 * Holds licence details: domain names, a trial end date, and developer and trial flags.
 */
using System;

namespace Jalnorel.UI.Framework.Licence
{
   public class LicenceInfo
    {
       public string DomainNames { get; set; }
       public DateTime TrialFinishDate { get; set; }
       public bool IsDeveloper { get; set; }
       public bool IsTrial { get; set; }
    }
}
