/*
 * Holds an Id, a parentId and a child string, with no validation.
 */
namespace Britevan.Center.RestApi.Models.Kernel
{
    public class ModulModel
    {
        public int Id { get; set; }

        public int parentId { get; set; }

        public string child { get; set; }
    }
}
