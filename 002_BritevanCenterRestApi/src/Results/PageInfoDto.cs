namespace Britevan.Center.RestApi.Results
{
    /// <summary>
    /// Paging of a list reply.
    /// </summary>
    public class PageInfoDto
    {
        public int CurrentPage { get; set; }
        public int PageSize { get; set; }
        public int TotalCount { get; set; }
        public int TotalPage { get; set; }
    }
}
