/*
 * Wraps an operation outcome in a Result with a typed payload. Each constructor fills one of Data
 * (optionally with PageInfo), ValidateError, Error or InvalidToken, and leaves the rest at their
 * defaults. All properties are get-only, so none can be reassigned after construction.
 */
using Britevan.Center.RestApi.Results.Interface;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Britevan.Center.RestApi.Results
{
    public class DataResult<T> : Result, IDataResult<T>
    {
        public DataResult(T data, PageInfoDto pageInfo, bool status, string description) : base(status, description)
        {
            PageInfo = pageInfo;
            Data = data;
        }

        public DataResult(T data, bool status, string description) : base(status, description)
        {
            Data = data;
        }

        public DataResult(Dictionary<string, string[]> validate, bool status, string description) : base(status, description)
        {
            ValidateError = validate;
        }

        /// <summary>
        /// This constructor uses the one-argument Result constructor, so Description stays null
        /// next to the exception.
        /// </summary>
        public DataResult(Exception exception, bool status) : base(status)
        {
            Error = exception;
        }

        /// <summary>
        /// InvalidToken stays null unless this constructor runs; NullValueHandling.Ignore then
        /// drops it from Newtonsoft.Json output whenever it is null.
        /// </summary>
        public DataResult(bool tokenExpired, bool status, string description) : base(status, description)
        {
            InvalidToken = tokenExpired;
        }

        public PageInfoDto PageInfo { get; }
        public T Data { get; }
        public Dictionary<string, string[]> ValidateError { get; }
        public Exception Error { get; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool? InvalidToken { get; }
    }
}
