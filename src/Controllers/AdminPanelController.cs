/*
 * Runs the admin panel's movie and admin-account pages. GET actions render the input forms. The
 * matching actions read the posted fields, call the injected movie or admin service, and render
 * the shared Success view with a status message in ViewBag. OnActionExecuting checks the session
 * before each action and may redirect to the Home login. Movie adds and updates also save an
 * uploaded poster under ~/Images. Admin updates and deletes first confirm the name exists through
 * CheckAdmin, which also works as a JSON endpoint.
 */
using ProV2.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace ProV2.Controllers
{
    public class AdminPanelController : Controller
    {
        /// <summary>
        /// Admin-account service supplied through the constructor; it handles add, update and
        /// delete of User records.
        /// </summary>
        private IAdminInteface admin;
        /// <summary>
        /// Movie service supplied through the constructor; it handles the existence check and the
        /// add, update and delete calls for movies.
        /// </summary>
        private IMovieInterface movie;
        /// <summary>
        /// Allowed poster extensions, all lowercase. Callers lowercase the uploaded extension
        /// before the lookup, so "Poster.JPG" matches ".jpg".
        /// </summary>
        private static readonly string[] posterTypes = { ".png", ".jpg", ".jpeg", ".gif", ".bmp", ".webp" };


        public AdminPanelController(IAdminInteface o, IMovieInterface m)
        {
            admin = o;
            movie= m;
        }

        //admin pages need a logged in admin, once there is one
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // A new context is opened and disposed for each action. Setting filterContext.Result
            // stops the action from running. With an empty Users table nothing is redirected, so
            // the first account can still be created.
            using (var db = new MyDbEntities1())
                if (Session["User"] == null && db.Users.Any())
                    filterContext.Result = RedirectToAction("Login", "Home");
        }

        public ActionResult Index()
        {
            ViewBag.Index = "active";
            return View("Index");
        }

        public ActionResult Logout()
        {

            Session.Clear();
            return RedirectToAction("Index", "Home");
        }

        public ActionResult AddMovie()
        {
            ViewBag.Title = "Add Movie";
            ViewBag.Movie = "active";
            return View();
        }

        [HttpPost]
        public ActionResult NewMovie()
        {
            ViewBag.Title = "Add Movie";
            ViewBag.Movie = "active";
            // The form fields are named title, desc and cate. A missing field comes back as null
            // and is stored as is.
            string title = Request["title"];
            string desc = Request["desc"];
            string category = Request["cate"];


            Movie m = new Movie()
            {
                Title = title,
                Description = desc,
                Category = category
            };
            HttpPostedFileBase file = Request.Files[0];
            // The poster is required. If the upload is empty or has an extension outside
            // posterTypes, the movie is not added and nothing is written to disk.
            if (file != null && file.ContentLength > 0 && posterTypes.Contains(Path.GetExtension(file.FileName).ToLower()))
            {

                m.FilePath = file.FileName;
                //save file 
                var fileName = Path.GetFileName(file.FileName);
                // Only the bare file name is kept for the saved path, so an upload with the same
                // name replaces the existing image in ~/Images.
                var path = Path.Combine(Server.MapPath("~/Images"), fileName);

                file.SaveAs(path);

                // The movie is added only after the poster file has been saved.
                movie.AddMovie(m);
                ViewBag.Status = "Movie Added Successfully";
                
                
            }
            else
            {

                ViewBag.Status = "Movie Not added";
            }
            return View("Success");
        }
        
        public ActionResult UpdateMovie()
        {
            ViewBag.Movie = "active";
            return View("UpdateMovie");
        }

        public ActionResult UpMovie()
        {
            ViewBag.Title = "Update Movie";
            ViewBag.Movie = "active";

            string title = Request["title"];
            string desc = Request["desc"];
            string category = Request["cate"];


            Movie m = new Movie();
            m.Title = title;
            m.Description = desc;
            m.Category = category;
   

            HttpPostedFileBase file = Request.Files[0];
            // An update needs both a valid poster and an existing movie with this title. The title
            // identifies the record, so it cannot be changed through this form.
            if (file != null && file.ContentLength > 0 && posterTypes.Contains(Path.GetExtension(file.FileName).ToLower()) && movie.CheckMovie(title))
            {

                m.FilePath = file.FileName;
                //save file 
                var fileName = Path.GetFileName(file.FileName);
                var path = Path.Combine(Server.MapPath("~/Images"), fileName);

                file.SaveAs(path);

            
                movie.UpdateMovie(m);
                ViewBag.Status = "Movie Updated Successfully";
            }
            else
            {
                ViewBag.Status = "Movie Not Updated";
            }
            return View("Success");
        }

        public ActionResult DeleteMovie()
        {
            ViewBag.Movie = "active";
            return View("DeleteMovie");
        }

        public ActionResult DelMovie()
        {
            ViewBag.Title = "Update Movie";
            ViewBag.Movie = "active";

            string title = Request["title"];
            // Only Title is set, because the title alone identifies the movie passed to
            // DeleteMovie.
            Movie m = new Movie();
            m.Title = title;
            // CheckMovie runs first, so an unknown title renders "Movie Not Found" instead of
            // calling DeleteMovie.
            if (!movie.CheckMovie(title))
            {
                ViewBag.Status = "Movie Not Found";
                return View("Success");
            }

            movie.DeleteMovie(m);
            ViewBag.Status = "Deleted Succesfully";
            ViewBag.Index = "active";
            return View("Success");

        }

        // adding admin
        public ActionResult AddAdmin()
        {
            ViewBag.Title = "Add Admin";
            ViewBag.Admin = "active";
            return View("AddAdmin");
        }

        public ActionResult UpdateAdmin()
        {


            ViewBag.Admin = "active";
            return View("UpdateAdmin");
        }


        public ActionResult DeleteAdmin()
        {
            ViewBag.Admin = "active";
            return View("DeleteAdmin");
        }

        public ActionResult NewAdmin(User u)
        {

            admin.AddAdmin(u);
            ViewBag.Status = "Added Succesfully";
            ViewBag.Index = "active";
            return View("Success");

        }

        public ActionResult UpAdmin(User u)
        {
            // Calls the CheckAdmin action directly and unboxes the bool stored in its
            // JsonResult.Data.
            if (!(bool)CheckAdmin(u.Name).Data)
            {
                ViewBag.Status = "Admin Not Found";
                ViewBag.Index = "active";
                return View("Success");
            }

            admin.UpdateAdmin(u);
            ViewBag.Status = "Password Updated Succesfully";
            ViewBag.Index = "active";
            return View("Success");
        }

        public ActionResult DelAdmin(User u)
        {
            // This reads the session key "user" (lowercase) and compares the posted name against
            // it.
            string user = (string)(Session["user"]);
            
            //can't delete already loged in user
            if (u.Name.Equals(user))
            {
                ViewBag.Status = "Cannot delete Already Loged in user";
                ViewBag.Index = "active";
                return View("Success");
            }
            if (!(bool)CheckAdmin(u.Name).Data)
            {
                ViewBag.Status = "Admin Not Found";
                ViewBag.Index = "active";
                return View("Success");
            }
            

            admin.DeleteAdmin(u);
            ViewBag.Status = "Deleted Succesfully";
            ViewBag.Index = "active";
            return View("Success");
        }


        /// <summary>
        /// Loads every user and compares Name with C# string equality, which is ordinal and
        /// case-sensitive. It returns JSON true on the first match, otherwise false. AllowGet lets
        /// the action answer GET requests.
        /// </summary>
        public JsonResult CheckAdmin(String user)
        {
            MyDbEntities1 db = new MyDbEntities1();
            List<User> lu = db.Users.ToList<User>();

            foreach (User u in lu)
            {
                if (u.Name == user)
                {
                    return Json(true, JsonRequestBehavior.AllowGet);
                }
            }

            return Json(false, JsonRequestBehavior.AllowGet);
        }


    }
}
