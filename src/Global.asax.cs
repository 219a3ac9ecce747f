/*
 * Sets up the web application once at start: URLs map to controller, action and optional id
 * (Home/Index by default), MVC gets controllers built with their repositories, and the database
 * and its tables are made to exist before requests arrive.
 */
using ProV2.Controllers;
using ProV2.Models;
using System.Linq;
using System.Web.Mvc;
using System.Web.Routing;

namespace ProV2
{
    public class MvcApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}",
                new { controller = "Home", action = "Index", id = UrlParameter.Optional });
            // Each request for a controller builds a fresh one with new repositories; any other
            // type gets null, which makes MVC fall back to its default creation.
            DependencyResolver.SetResolver(
                t => t == typeof(HomeController) ? new HomeController(new HomeReopository())
                    : t == typeof(AdminPanelController) ? new AdminPanelController(new AdminReopository(), new MovieRepository())
                    : (object)null,
                t => Enumerable.Empty<object>());
            using (var db = new MyDbEntities1())
                db.Database.EnsureCreated();
        }
    }
}
