/*
 * MVC page whose Index action puts a title in ViewBag and renders its default view.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace Britevan.Center.RestApi.Controllers
{
    public class HomeController : Controller
    {
        public ActionResult Index()
        {
            ViewBag.Title = "Pridetec WebAPIs Dökümanı";

            return View();
        }
    }
}
