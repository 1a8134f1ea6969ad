namespace Britevan.Center.RestApi.Results.Interface
{
    /// <summary>
    /// Reply of an endpoint that carries data and, for lists, paging.
    /// </summary>
    public interface IDataResult<T> : IResult
    {
        T Data { get; }
        PageInfoDto PageInfo { get; }
    }
}
