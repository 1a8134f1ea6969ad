namespace Britevan.Center.RestApi.Results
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

// Half the controllers find the interfaces through Results, the other half through Results.Interface.
namespace Britevan.Center.RestApi.Results.Interface { }
