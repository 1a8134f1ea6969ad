/*
 * Holds a Status flag and an optional Description, each set once in a constructor. The
 * two-argument constructor chains to the one-argument one and then sets Description.
 */
using Britevan.Center.RestApi.Results.Interface;

namespace Britevan.Center.RestApi.Results
{
    public class Result : IResult
    {
        public Result(bool status, string description) : this(status)
        {
            Description = description;
        }

        public Result(bool status)
        {
            Status = status;
        }

        public bool Status { get; }
        public string Description { get; }
    }
}
