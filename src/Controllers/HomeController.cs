/*
 * Serves the public pages of a movie ticket site and passes form input to an injected
 * IHomeInterface service for movie lookup, booking, category lists and feedback. Static pages set
 * a ViewBag key named after the page to "active" and set a title. Booking starts with BuyTicket or
 * TicketsCheck showing CustomerView, then RegisterTickets creates the ticket before saving the
 * customer. GetMovieDetails and AdminPanel query MyDbEntities1 directly and dispose the context on
 * each return path.
 */
using ProV2.Models;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;

namespace ProV2.Controllers
{
    public class HomeController : Controller
    {
        static Movie movieObj;
        IHomeInterface home;
        /// <summary>
        /// The service comes in through the constructor, so MVC needs a dependency resolver that
        /// can supply it; the default activator wants a parameterless constructor.
        /// </summary>
        public HomeController(IHomeInterface i)
        {
            home = i;
        }
        // GET: Home
        public ActionResult Index()
        {
            // Only the current page's key is set, so each page sets a different ViewBag flag.
            ViewBag.Index = "active";
            ViewBag.Title = "Home";

            return View("Index");
        }
        public ActionResult ContactUs()
        {
            ViewBag.ContactUs = "active";
            ViewBag.Title = "Contact Us";
            return View("ContactUs");
        }
        public ActionResult AboutUs()
        {
            ViewBag.AboutUs = "active";
            ViewBag.Title = "About Us";
            return View("AboutUs");
        }
        public ActionResult Tickets()
        {
            ViewBag.Tickets = "active";
            ViewBag.Title = "Tickets";
            return View("Tickets");
        }
        public ActionResult BuyTicket(int Id)
        {
            // The movie id reaches CustomerView only through ViewBag.mid; no model is passed here,
            // unlike TicketsCheck.
            ViewBag.mid = Id;
            return View("CustomerView");
        }
        public ActionResult TicketsCheck()
        {
            string movie = Request["movie"];
            // The Error view is shown when CheckMovie returns false or when FindMovie yields null.
            if (home.CheckMovie(movie))
            {
                Movie m = home.FindMovie(movie);
                ViewBag.MovieObj = m;
                if (ViewBag.MovieObj != null)
                    return View("CustomerView", m);
                else
                    return View("Error");
            }
            return View("Error");

        }

        public JsonResult GetMovieDetails(string movie)
        {
            MyDbEntities1 context = new MyDbEntities1();
            // Title must match exactly. The first match is returned, otherwise JSON null. AllowGet
            // lets GET requests receive the JSON.
            var result = context.Movies.FirstOrDefault(n => n.Title == movie);
            if (result != null)
            {
                movieObj = result;
                context.Dispose();
                return Json(result, JsonRequestBehavior.AllowGet);
            }
            context.Dispose();
            return Json(null, JsonRequestBehavior.AllowGet);
        }
        public ActionResult RegisterTickets()
        {
            string name = Request["name"];
            string address = Request["addr"];
            string phone = Request["phone"];
            string id = Request["mid"];
            Customer c = new Customer()
            {
                Name = name,
                Address = address,
                Phone = phone
            };
            // AddTicket runs first so its returned value becomes the customer's TicketId before
            // AddCustomerInfo saves the customer. The ID shown to the user is the value
            // AddCustomerInfo returns. Int32.Parse throws if "mid" is absent or not numeric.
            c.TicketId = home.AddTicket(Int32.Parse(id));
            int ticketId = home.AddCustomerInfo(c);
            ViewBag.Status = "You Have Successfully Registered Your Ticket\nYour Ticket ID is :" + ticketId;
            return View("Success");
        }

        public ActionResult Categories()
        {
            ViewBag.Categories = "active";
            ViewBag.Title = "Categories";
            ViewBag.Action = home.GetActionMovies();
            ViewBag.Animated = home.GetAnimatedMovies();
            ViewBag.Adventure = home.GetAdventureMovies();
            return View("Categories");
        }
        public ActionResult Login()
        {
            return View("Login");
        }
        public ActionResult AdminPanel()
        {
            string username = Request["user"];
            string password = Request["pass"];
            MyDbEntities1 context = new MyDbEntities1();
            // Users are enumerated and compared on Name and Password. The first match stores the
            // username in Session["User"] and redirects to Index on AdminPanel. No match shows
            // InvalidUser.
            var users = context.Users.Select(x => x);
            foreach(var user in users)
            {
                if(user.Name == username && user.Password == password)
                {
                    Session["User"] = username;
                    context.Dispose();
                    return RedirectToAction("Index", "AdminPanel");
                }
                
            }
            context.Dispose();
            return View("InvalidUser");
        }
        public ActionResult Search()
        {
            string name = Request["name"];
            // The name is lowercased before FindMovie, so "Up" is looked up as "up".
            name = name.ToLower();
            Movie result = home.FindMovie(name);
            if(result != null)
            {
                ViewBag.Movie = result;
                return View("Search");
            }
            ViewBag.Movie = null;
            return View("Error");
        }
        public ActionResult Feedback()
        {
            string name = Request["name"];
            string phone = Request["phone"];
            string email = Request["email"];
            string message = Request["message"];
            string subject = Request["subject"];
            Feedback feedback = new Feedback()
            {
                Name = name,
                Phone = phone,
                Email = email,
                Message = message,
                Subject = subject
            };
            // Posted fields are copied as they arrive, and any absent field stays null.
            home.AddFeedback(feedback);
            ViewBag.Status = "Your Message is recorded";
            return View("Success");
        }
    }
}
