/*
 * Request body with a required Email and Password and an optional AppName.
 */
namespace Britevan.Center.RestApi.Models.Kernel
{
    using System.ComponentModel.DataAnnotations;

    public class OneTimeAccessCodeModel
    {
        [Required] public string Email { get; set; }

        [Required] public string Password { get; set; }

        public string AppName { get; set; }
    }
}
