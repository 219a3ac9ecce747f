/*
 * Contract for managing Movie records: add, update and delete, find or check one by a string, and
 * list all movies or one of three categories.
 */
using System.Collections.Generic;

namespace ProV2.Models
{
    public interface IMovieInterface
    {
        void AddMovie(Movie m);
        void UpdateMovie(Movie m);
        void DeleteMovie(Movie m);
        Movie FindMovie(string m);
        bool CheckMovie(string m);
        List<Movie> GetMoviesList();
        List<Movie> GetAnimatedMovies();
        List<Movie> GetActionMovies();
        List<Movie> GetAdventureMovies();
    }
}
