/*
 * Describes one search condition: a column name, a FilterOperator and one or two string values.
 */
namespace Britevan.Center.RestApi.Models.Genel
{
    public class SearchModel
    {
        public string Column { get; set; }

        public FilterOperator Operator { get; set; }

        public string Value { get; set; }

        public string Value2 { get; set; }

        /// <summary>
        /// Members are numbered 0 to 11 in declaration order (Equals is 0, In is 8), so reordering
        /// them changes what a numeric operator value means.
        /// </summary>
        public enum FilterOperator
        {
            Equals,
            DoesNotEqual,
            LessThan,
            GreaterThan,
            LessThanOrEqualTo,
            GreaterThanOrEqualTo,
            Between,
            Contains,
            In,
            NotIn,
            StartWith,
            EndWith,
        }
    }
}
