/*
 * Models a user account: names, contact details, password, profile fields, active and API-access
 * flags, and creation time. Its validation attributes give short keys as error messages. It holds
 * the user's company links, password reset requests and login records.
 */
namespace Britevan.Center.RestApi.Models.B2CModels;

using System.ComponentModel.DataAnnotations;
using System;
using System.Collections.Generic;

#nullable enable

public partial class Users
{
    public Users()
    {
        // All three collections start empty. The properties are nullable, so they may still be set
        // to null later.
        this.CompanyUsers = new HashSet<CompanyUsers>();
        this.PasswordResetRequest = new HashSet<PasswordResetRequest>();
        this.UserLogins = new HashSet<UserLogins>();
    }

    [Required(ErrorMessage = "guidRequired")]
    public System.Guid Guid { get; set; }

    /// <summary>
    /// StringLength(50) allows up to 50 characters: 50 passes, while 51 fails with string50. A null
    /// value passes this check and is left to Required.
    /// </summary>
    [StringLength(50, ErrorMessage = "string50")]
    [Required(ErrorMessage = "userNameRequired")]
    public string UserName { get; set; }

    [StringLength(50, ErrorMessage = "string50")]
    [Required(ErrorMessage = "eMailRequired")]
    public string Email { get; set; }

    public string Password { get; set; }

    [StringLength(50, ErrorMessage = "string50")]
    [Required(ErrorMessage = "firstNameRequired")]
    public string FirstName { get; set; }

    [StringLength(50, ErrorMessage = "string50")]
    [Required(ErrorMessage = "lastNameRequired")]
    public string LastName { get; set; }

    /// <summary>
    /// Not required, so null passes, while 16 characters fail with string15.
    /// </summary>
    [StringLength(15, ErrorMessage = "string15")]
    public string Telephone { get; set; }

    [StringLength(10, ErrorMessage = "string10")]
    public string Gender { get; set; }

    [StringLength(50, ErrorMessage = "string50")]
    public string? Title { get; set; }

    public Nullable<System.DateTime> Birthdate { get; set; }
    public string UserImage { get; set; }

    [Required(ErrorMessage = "activeRequired")]
    public bool Active { get; set; }

    [Required(ErrorMessage = "hasApiAccessRequired")]
    public bool HasApiAccess { get; set; }
    public System.DateTime CreatedTime { get; set; }

    public virtual ICollection<CompanyUsers>? CompanyUsers { get; set; }
    public virtual ICollection<PasswordResetRequest>? PasswordResetRequest { get; set; }
    public virtual ICollection<UserLogins>? UserLogins { get; set; }
}
