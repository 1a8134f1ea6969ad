/*
 * Records one password reset request for a user: when it was made, where it came from, whether the
 * password was then changed, and when.
 */
namespace Britevan.Center.RestApi.Models.B2CModels;

#nullable disable

using System;

public partial class PasswordResetRequest
{
    public System.Guid Guid { get; set; }
    public System.Guid UserGuid { get; set; }
    public System.DateTime RequestTime { get; set; }
    public Nullable<System.DateTime> ChangedTime { get; set; }
    public string Location { get; set; }
    public bool PasswordChanged { get; set; }

    public virtual Users UserGu { get; set; }
}
