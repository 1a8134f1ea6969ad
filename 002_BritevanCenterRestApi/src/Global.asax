<%@ Application Inherits="Britevan.Center.RestApi.WebApiApplication" Language="C#" %>
