/*
 * Entity with a required name, an Active flag and a collection of CompanyApplications links.
 */
using System.Collections.Generic;
using Britevan.Center.RestApi.Models.B2CModels;

namespace Britevan.Center.RestApi.Models.GlobalModels
{
    public class Applications
    {
        /// <summary>
        /// Starts the collection as an empty HashSet, so Add works without a null check.
        /// </summary>
        public Applications()
        {
            this.CompanyApplications = new HashSet<CompanyApplications>();
        }

        public int Id { get; set; }

        /// <summary>
        /// DataAnnotations validation reports the given message when AppName is null or empty.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required(ErrorMessage = "AppName boş geçilemez...")]
        public string AppName { get; set; }
        public string AppLink { get; set; }
        public string AppLogo { get; set; }

        [System.ComponentModel.DataAnnotations.Required(ErrorMessage = "Active boş geçilemez...")]
        public bool Active { get; set; }

        public virtual ICollection<CompanyApplications> CompanyApplications { get; set; }
    }
}
