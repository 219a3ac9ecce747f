/*
 * Holds a user's name and password, keyed by a numeric id.
 */
namespace ProV2.Models
{
    public class User
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Password { get; set; }
    }
}
