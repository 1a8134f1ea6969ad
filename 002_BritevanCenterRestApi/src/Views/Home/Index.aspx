<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<%@ Import Namespace="System.Web.Http" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title><%: ViewBag.Title %></title>
</head>
<body>
    <h1><%: ViewBag.Title %></h1>
    <table>
        <% foreach (var api in GlobalConfiguration.Configuration.Services.GetApiExplorer().ApiDescriptions) { %>
        <tr><td><%: api.HttpMethod %></td><td><%: api.RelativePath %></td></tr>
        <% } %>
    </table>
</body>
</html>
