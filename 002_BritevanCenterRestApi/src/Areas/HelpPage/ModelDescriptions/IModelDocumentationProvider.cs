/*
 * Supplies documentation text for reflected members and types through two overloads, each
 * returning a string.
 */
using System;
using System.Reflection;

namespace Britevan.Center.RestApi.Areas.HelpPage.ModelDescriptions
{
    public interface IModelDocumentationProvider
    {
        string GetDocumentation(MemberInfo member);

        string GetDocumentation(Type type);
    }
}
