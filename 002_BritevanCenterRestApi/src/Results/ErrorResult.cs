/*
 * Builds a failed Result: every constructor passes false as the success flag to the base. Each
 * constructor fills at most one extra slot: InvalidToken, ValidateError or Error. InvalidToken is
 * left out of the JSON when null, which is the case for every constructor except the token one.
 * ValidateError and Error have no such setting, so they are written as null when unset.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Britevan.Center.RestApi.Results
{
    /// <summary>
    /// İşlemin sonucunda HATA olması durumunda veri taşımayan dönüş nesnesi; the slots are those of
    /// ErrorDataResult.
    /// </summary>
    public class ErrorResult : Result
    {
        public ErrorResult(bool tokenExpired, string description) : base(false, description)
        {
            InvalidToken = tokenExpired;
        }

        public ErrorResult(Dictionary<string, string[]> validate, string description) : base(false, description)
        {
            ValidateError = validate;
        }

        public ErrorResult(Exception exception) : base(false)
        {
            Error = exception;
        }

        public ErrorResult(string description) : base(false, description)
        {
        }

        public ErrorResult() : base(false)
        {
        }

        public Dictionary<string, string[]> ValidateError { get; }
        public Exception Error { get; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool? InvalidToken { get; }
    }
}
