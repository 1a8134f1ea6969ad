/*
 * Wraps a file's raw bytes in one property named file.
 */
namespace Britevan.Center.RestApi.Models.Genel
{
    public class FileModel
    {
        public byte[] file { get; set; }
    }
}
