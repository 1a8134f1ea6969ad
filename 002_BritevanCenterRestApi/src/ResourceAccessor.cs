using System;
using System.Reflection;

/// <summary>
/// The string a resource class (e.g. Resources.Resource) holds under a name, as
/// RegularExpressionExAttribute reads its pattern: its static property of that name, public or
/// internal; "" when the class has no such property.
/// </summary>
public class ResourceAccessor
{
    public string resourceValue { get; private set; }

    public ResourceAccessor(string resourceName, Type resourceType)
    {
        PropertyInfo property = resourceType.GetProperty(resourceName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
        resourceValue = property == null ? "" : Convert.ToString(property.GetValue(null, null));
    }
}
