/*
 * Records one access by a user: the access type, the location and an optional login time, with a
 * reference to the Users object.
 */
namespace Britevan.Center.RestApi.Models.B2CModels;

#nullable disable

using System;

public partial class UserLogins
{
    public System.Guid Guid { get; set; }
    public System.Guid UserGuid { get; set; }
    public string AccessType { get; set; }
    public string Location { get; set; }
    public Nullable<System.DateTime> LoginTime { get; set; }

    public virtual Users UserGu { get; set; }
}
