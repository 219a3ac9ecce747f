/*
 * Holds a ticket's movie id, with its price and date as text.
 */
namespace ProV2.Models
{
    public class Ticket
    {
        public int Id { get; set; }
        public int MovieId { get; set; }
        public string Price { get; set; }
        public string Date { get; set; }
    }
}
