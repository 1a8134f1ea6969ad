namespace Britevan.Center.RestApi.Results
{
    /// <summary>
    /// İşlemin sonucunda HATA olmaması durumunda veri taşımayan dönüş nesnesi
    /// </summary>
    public class SuccessResult : Result
    {
        public SuccessResult(string description) : base(true, description)
        {
        }

        public SuccessResult() : base(true)
        {
        }
    }
}
