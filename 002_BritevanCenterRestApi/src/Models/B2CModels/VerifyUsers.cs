/*
 * Pairs a contact value and its integer CommunicationType with a numeric verification code and a
 * Verified flag.
 */
namespace Britevan.Center.RestApi.Models.B2CModels;

#nullable disable

using System;

public partial class VerifyUsers
{
    public System.Guid Guid { get; set; }
    public int CommunicationType { get; set; }
    public string Communication { get; set; }
    public long VerificationCode { get; set; }
    public bool Verified { get; set; }
}
