/*
 * Reads and writes Movie rows, opening a new MyDbEntities1 context in each call. UpdateMovie and
 * DeleteMovie match Title exactly, CheckMovie matches it exactly too, and FindMovie ignores case,
 * so "toy story" can be found for "Toy Story" yet fail CheckMovie. Category lists filter on fixed
 * strings.
 */
using System.Collections.Generic;
using System.Linq;
using ProV2.Models;

namespace ProV2.Models
{
    public class MovieRepository : IMovieInterface
    {
        public void AddMovie(Movie m)
        {
            var re = new MyDbEntities1();
            re.Movies.Add(m);
            re.SaveChanges();
            re.Dispose();
        }

        public void UpdateMovie(Movie m)
        {
            var re = new MyDbEntities1();
            // First throws InvalidOperationException if no movie has this exact Title. Title
            // itself is not updated.
            var movie = re.Movies.Where(n => n.Title == m.Title).First();
            // Only non-null fields are copied, so a Movie holding just Title and the fields to
            // change is enough; an empty string still overwrites.
            if (m.FilePath != null)
            {
                movie.FilePath = m.FilePath;
            }
            if (m.Description != null)
            {
                movie.Description = m.Description;
            }
            if (m.Category != null)
            {
                movie.Category = m.Category;
            }
            re.SaveChanges();
            re.Dispose();
        }

        public void DeleteMovie(Movie m)
        {
            var re = new MyDbEntities1();
            var movie = re.Movies.Where(n => n.Title == m.Title).First();
            re.Movies.Remove(movie);
            re.SaveChanges();
            re.Dispose();
        }

        public bool CheckMovie(string m)
        {
            var re = new MyDbEntities1();
            var movies = from x in re.Movies select x;
            // Every movie is loaded and compared in memory with case-sensitive equality; a null m
            // matches only a row whose Title is null.
            foreach (var mov in movies)
            {
                if (mov.Title == m)
                {
                    return true;
                }
            }
            return false;
        }

        public Movie FindMovie(string m)
        {
            var re = new MyDbEntities1();
            var movies = from x in re.Movies select x;
            foreach (var mov in movies)
            {
                // Both sides are lowered with the current culture; a null m or a stored null Title
                // throws NullReferenceException here.
                if (mov.Title.ToLower() == m.ToLower())
                {
                    return mov;
                }
            }
            return null;
        }

        public List<Movie> GetMoviesList()
        {
            var re = new MyDbEntities1();
            var l = re.Movies.ToList();
            re.Dispose();
            return l;
        }

        public List<Movie> GetAnimatedMovies()
        {
            var re = new MyDbEntities1();
            // The filter runs in the database, so whether "animated" also matches depends on its
            // collation.
            return re.Movies.Where(m => m.Category == "Animated").ToList();
        }

        public List<Movie> GetActionMovies()
        {
            var re = new MyDbEntities1();
            return re.Movies.Where(m => m.Category == "Action").ToList();
        }

        public List<Movie> GetAdventureMovies()
        {
            var re = new MyDbEntities1();
            return re.Movies.Where(m => m.Category == "Adventure").ToList();
        }
    }
}
