/*
 * Key-value pair mapped to a table whose primary key is Key, capped at 50 characters; Value has no
 * length limit.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Britevan.Center.RestApi.Models.Kernel
{
    public class LocalStorageModel
    {
        [Key]
        [Column("Key")]
        [StringLength(50)]
        public string Key { get; set; }

        [Column("Value")]
        public string Value { get; set; }
    }
}
