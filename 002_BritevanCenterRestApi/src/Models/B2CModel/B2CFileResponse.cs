/*
 * Describes a file by name, MIME type, extension and URL. The class is internal to this assembly.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.B2CModel
{
    class B2CFileResponse
    {
        public string name { get; set; }
        public string mimeType { get; set; }
        public string extension { get; set; }
        public string url { get; set; }
    }
}
