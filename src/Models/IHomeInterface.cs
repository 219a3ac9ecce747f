/*
 * Contract for the public side: listing and looking up movies, and recording tickets, customer
 * details and feedback, with the ticket and customer calls returning integers.
 */
using System.Collections.Generic;

namespace ProV2.Models
{
    public interface IHomeInterface
    {
        List<Movie> GetMoviesList();
        List<Movie> GetAnimatedMovies();
        List<Movie> GetAdventureMovies();
        List<Movie> GetActionMovies();
        bool CheckMovie(string movie);
        Movie FindMovie(string movie);
        int AddTicket(int id);
        int AddCustomerInfo(Customer cust);
        void AddFeedback(Feedback feed);
    }
}
