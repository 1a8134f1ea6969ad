  /*
   * Gates MVC actions with a fixed user name and password. Before the action runs,
   * OnActionExecuting reads credentials from a Basic Authorization header, or from the session
   * only when that header is absent. On a match the action proceeds; otherwise its result is
   * replaced with a 403.
   */
  using System;
  using System.Net;
  using System.Net.Http;
  using System.Net.Http.Headers;
  using System.Text;
  using System.Web;
  using System.Web.Http.Controllers;
  using System.Web.Http.Filters;
  using System.Web.Http.Results;
  using System.Web.Mvc;
  using ActionFilterAttribute = System.Web.Mvc.ActionFilterAttribute;

  public class BasicAuthenticationAttribute : ActionFilterAttribute
  {
      public override void OnActionExecuting(ActionExecutingContext filterContext)
      {
          var request = filterContext.HttpContext.Request;
          var session = filterContext.HttpContext.Session;

          if (request.Headers["Authorization"] != null)
          {
              // A header that is present but fails to match is refused outright; the session value
              // is never tried as a fallback.
              var authHeader = AuthenticationHeaderValue.Parse(request.Headers["Authorization"]);

              if (authHeader.Scheme.Equals("Basic", StringComparison.OrdinalIgnoreCase) && authHeader.Parameter != null)
              {
                  // The header parameter is Base64 of user:password; splitting on ':' gives the
                  // user name in parts[0] and the password in parts[1].
                  var credentials = Encoding.UTF8.GetString(Convert.FromBase64String(authHeader.Parameter));
                  var parts = credentials.Split(':');
                  var username = parts[0];
                  var password = parts[1];

                  if (IsAuthorizedUser(username, password))
                  {
                      return;
                  }
              }
          }
          else if (session["Username"] != null)
          {
                // Session["Username"] is expected to hold the same Base64 user:password text as a
                // Basic header, and it is decoded the same way.
                var credentials = Encoding.UTF8.GetString(Convert.FromBase64String(Convert.ToString(session["Username"])));
                var parts = credentials.Split(':');
                var username = parts[0];
                var password = parts[1];

                if (IsAuthorizedUser(username, password))
                {
                    return;
                }
          }

          HandleUnauthorizedRequest(filterContext);
      }

      private bool IsAuthorizedUser(string username, string password)
      {
          // Hard-coded username and password

            if (username == "<USERNAME>" && password == "<PASSWORD>")
            {
                return true;
            }

            return false;
      }

      protected void HandleUnauthorizedRequest(ActionExecutingContext filterContext)
      {
        // Setting Result stops MVC from running the action; the text is also written straight into
        // the response body.
        filterContext.Result = new HttpStatusCodeResult((int)System.Net.HttpStatusCode.Forbidden, "Access is Denied");
        filterContext.HttpContext.Response.Write("Access is Denied");
    }
}
