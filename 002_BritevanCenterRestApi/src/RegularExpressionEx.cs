/*
 * Holds anchored regular-expression strings for character-set checks, plus a validation attribute
 * whose pattern comes from a resource named by name and type. The attribute reloads that pattern
 * and rebuilds its Regex on every Pattern read and every IsValid call, so server checks and the
 * MVC client rule both use the resource's current value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Mvc;

/// <summary>
/// Each pattern is wrapped in ^ and $ with +, so a value passes only if it has at least one
/// character and every character is in the set; Turkish letters sit in the classes beside ASCII.
/// </summary>
public static class CheckCharacters
{
    // Sayı
    public static string OnlyNumeric { get; } = "^[0-9]+$";
    // büyük harf ve rakam
    public static string UpperAlphanumeric { get; } = "^[A-Z0-9]+$";
    // büyük ve küçük harf  ve rakam
    public static string UpperAndLowerAlphanumeric { get; } = @"^[a-zA-Z0-9_ğüşıöçĞÜŞİÖÇ]+$";
    // büyük ve küçük harf 
    public static string OnlyTextWithSpace { get; } = @"^[a-zA-ZğüşıöçĞÜŞİÖÇ\s ]+$";
    public static string EmailPattern { get; } = @"^[a-zA-Z0-9_\s.\-_@+]+$";
    public static string GroupA { get; } = @"^[a-zA-Z0-9ğüşıöçĞÜŞİÖÇ_\s .,\-_]+$";
    public static string GroupB { get; } = @"^[a-zA-ZğüşıöçĞÜŞİÖÇ\s ]+$";
    public static string GroupC { get; } = @"^[a-zA-ZğüşıöçĞÜŞİÖÇ0-9_\s .,\-/&'();:]+$";
    public static string GroupD { get; } = @"^[a-zA-ZğüşıöçĞÜŞİÖÇ0-9_\s \-]+$";
    public static string GroupE { get; } = @"^[a-zA-ZğüşıöçĞÜŞİÖÇ0-9_]+$";
    public static string GroupF { get; } = @"^[a-zA-ZğüşıöçĞÜŞİÖÇ0-9_\s .,\-_/#'+!();:?%]+$";
    public static string GroupG { get; } = @"^[a-zA-ZğüşıöçĞÜŞİÖÇ0-9_\s.,\-'&_]+$";
    public static string GroupH { get; } = @"^[a-zA-ZğüşıöçĞÜŞİÖÇ0-9_]+$";
    public static string GroupI { get; } = @"^[a-zA-ZğüşıöçĞÜŞİÖÇ0-9_\s ]+$";
    public static string GroupJ { get; } = @"^[a-zA-ZğüşıöçĞÜŞİÖÇ0-9_\s.,\-;""'’“”&?!%_]+$";
}
public class RegularExpressionExAttribute : RegularExpressionAttribute, IClientValidatable  // Web projelerinde
{
    private string pattern;
    private string resourceName;
    private Type resourceType;

    private Regex regex { get; set; }

    /// <summary>
    /// IsValid is overridden, so the ".*" given to the base constructor is not what this class
    /// checks.
    /// </summary>
    public RegularExpressionExAttribute(string resName, Type resType) : base(".*")
    {
        resourceName = resName;
        resourceType = resType;
    }

    public string Pattern
    {
        get
        {
            SetupRegex();
            return pattern;
        }
    }
    private void SetupRegex()
    {
        ResourceAccessor res = new ResourceAccessor(resourceName, resourceType);
        this.pattern = res.resourceValue;
        this.regex = new Regex(this.pattern);
    }
    public override bool IsValid(object value)
    {
        SetupRegex();
        string val = Convert.ToString(value);

        // Null or empty input counts as valid, so a required-value check must come from another
        // attribute.
        if (string.IsNullOrEmpty(val))
            return true;
        Match match = regex.Match(val);

        // Index 0 fixes only the start; the end is fixed only if the pattern has $. With [0-9]+,
        // "12a" passes while "a12" matches at index 1 and fails.
        return match.Success && match.Index == 0;
    }
    #region IClientValidatable Members
    public IEnumerable<ModelClientValidationRule> GetClientValidationRules(ModelMetadata metaData, ControllerContext controllerContext)
    {
        // Reading Pattern reloads the resource, so the client receives the same pattern the server
        // uses.
        yield return new ModelClientValidationRegexRule(this.ErrorMessageString, this.Pattern);
    }
    #endregion
}
