namespace Britevan.Center.RestApi.Results.Interface
{
    /// <summary>
    /// Reply of an endpoint that carries no data.
    /// </summary>
    public interface IResult
    {
        bool Status { get; }
        string Description { get; }
    }
}
