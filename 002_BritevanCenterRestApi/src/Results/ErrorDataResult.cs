/*
 * Builds a DataResult whose Status is false in every overload, choosing the payload by
 * constructor: an invalid-token flag, validation errors, an exception, or only a description.
 */
using System;
using System.Collections.Generic;

namespace Britevan.Center.RestApi.Results
{
    /// <summary>
    /// İşlemin sonucunda HATA olması durumunda dönüş nesnesi
    /// </summary>
    public class ErrorDataResult<T> : DataResult<T>
    {
        public ErrorDataResult(bool tokenExpired, string description) : base(tokenExpired, false, description)
        {

        }

        public ErrorDataResult(Dictionary<string, string[]> validate, string description) : base(validate, false, description)
        {
        }

        public ErrorDataResult(Exception exception) : base(exception, false)
        {
        }

        /// <summary>
        /// Data is default(T), which is null for reference types and zero for numeric types, and
        /// PageInfo is null.
        /// </summary>
        public ErrorDataResult(string description) : base(default, null, false, description)
        {
        }

        public ErrorDataResult() : base(default, null, false, null)
        {
        }
    }
}
