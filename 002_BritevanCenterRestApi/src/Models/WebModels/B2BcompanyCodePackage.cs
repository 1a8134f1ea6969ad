/*
 * Header row that owns a set of B2BcompanyCodes. Adet is a plain int stored separately, so nothing
 * keeps it equal to the number of entries in companyCodes.
 */
using System;
using System.Collections.Generic;

namespace Britevan.Center.RestApi.Models.WebModels
{
    public class B2BcompanyCodePackage
    {
        /// <summary>
        /// B2BcompanyCodes has no Equals override, so two distinct code objects with the same Code
        /// both stay in the set.
        /// </summary>
        public B2BcompanyCodePackage()
        {
            companyCodes = new HashSet<B2BcompanyCodes>();
        }
        public long Id { get; set; }
        public Guid FirmaGuid { get; set; }
        public long CompanyId { get; set; }
        public string Title { get; set; }
        public DateTime Tarih { get; set; }
        public int Adet { get; set; }
        public string Link { get; set; }

        public virtual B2BCompany company { get; set; }
        public virtual ICollection<B2BcompanyCodes> companyCodes { get; set; }
    }
}
