/*
 * Builds a DataResult whose Status is true in every overload, with Data, PageInfo and Description
 * each supplied or left at its default depending on the overload.
 */
namespace Britevan.Center.RestApi.Results
{
    /// <summary>
    /// İşlemin sonucunda HATA olmaması durumunda dönüş nesnesi
    /// </summary>
    public class SuccessDataResult<T> : DataResult<T>
    {
        public SuccessDataResult(T data, PageInfoDto pageInfo, string description) : base(data, pageInfo, true, description)
        {
        }

        public SuccessDataResult(T data, PageInfoDto pageInfo) : base(data, pageInfo, true, null)
        {
        }

        /// <summary>
        /// This overload uses the constructor without PageInfo, so PageInfo stays null.
        /// </summary>
        public SuccessDataResult(T data) : base(data, true, null)
        {
        }

        public SuccessDataResult(T data, string description) : base(data, true, description)
        {
        }

        /// <summary>
        /// These overloads pass default(T) as Data, giving a successful result with no payload, for
        /// example null for a reference-type T.
        /// </summary>
        public SuccessDataResult(string description) : base(default, null, true, description)
        {
        }

        public SuccessDataResult() : base(default, null, true, null)
        {
        }
    }
}
