/*
 * Serves the public side: movie queries pass straight through to a MovieRepository held in a
 * field, while tickets, customers and feedback are written through a new context in each call.
 * AddTicket and AddCustomerInfo return integers read after SaveChanges.
 */
using System.Collections.Generic;
using System.Linq;
using ProV2.Models;

namespace ProV2.Models
{
    public class HomeReopository : IHomeInterface
    {
        /// <summary>
        /// Each HomeReopository builds its own MovieRepository, and every movie call below goes
        /// through it.
        /// </summary>
        IMovieInterface movie = new MovieRepository();
        public List<Movie> GetMoviesList()
        {
            return movie.GetMoviesList();
        }

        public List<Movie> GetAnimatedMovies()
        {
            return movie.GetAnimatedMovies();
        }
        public List<Movie> GetAdventureMovies()
        {
            return movie.GetAdventureMovies();
        }
        public List<Movie> GetActionMovies()
        {
            return movie.GetActionMovies();
        }

        public bool CheckMovie(string m)
        {
            return movie.CheckMovie(m);
        }

        public Movie FindMovie(string m)
        {
            return movie.FindMovie(m);
        }
        public int AddTicket(int id)
        {
            var re = new MyDbEntities1();
            var ticket = new Ticket();
            ticket.MovieId = id;
            // Price is always the text "500", and Date is the current local time formatted as a
            // string.
            ticket.Price = "500";
            ticket.Date = System.DateTime.Now.ToString();
            re.Tickets.Add(ticket);
            re.SaveChanges();
            re.Dispose();
            // Id is read after SaveChanges, so a key assigned on insert is already on the entity.
            return ticket.Id;
        }
        public int AddCustomerInfo(Customer cust)
        {
            var re = new MyDbEntities1();
            re.Customers.Add(cust);
            re.SaveChanges();
            re.Dispose();
            // Returns the TicketId the caller set on cust, not a key of the customer row.
            return cust.TicketId;
        }

        public void AddFeedback(Feedback feed)
        {
            var re = new MyDbEntities1();
            re.Feedbacks.Add(feed);
            re.SaveChanges();
            re.Dispose();
        }
    }
}
