/*
 * Holds the old password, the new password and its repeat, and all three must be non-empty strings
 * to pass validation.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Britevan.Center.RestApi.Models.Kernel
{
    public class ChangePasswordModel
    {
        [Required]
        public string OldPassword { get; set; }

        [Required]
        public string NewPassword { get; set; }

        /// <summary>
        /// Only Required applies to ReNewPassword, so no attribute here compares it with
        /// NewPassword.
        /// </summary>
        [Required]
        public string ReNewPassword { get; set; }
    }
}
