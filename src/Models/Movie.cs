/*
 * Holds a movie's title, description, category and the file name of its poster.
 */
namespace ProV2.Models
{
    public class Movie
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public string FilePath { get; set; }
    }
}
