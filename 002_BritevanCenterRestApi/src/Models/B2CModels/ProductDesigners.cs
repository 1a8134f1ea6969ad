/*
 * Names one product designer of a company; the Key attribute marks Guid as its key.
 */
namespace Britevan.Center.RestApi.Models.B2CModels;

#nullable enable

using System;
using System.ComponentModel.DataAnnotations;

public partial class ProductDesigners
{
    [Key]
    public System.Guid Guid { get; set; }
    public System.Guid CompanyGuid { get; set; }
    public string Name { get; set; }
}
