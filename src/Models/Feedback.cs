/*
 * Holds one contact message: the sender, how to reach them, a subject and the text.
 */
namespace ProV2.Models
{
    public class Feedback
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string Message { get; set; }
        public string Subject { get; set; }
    }
}
