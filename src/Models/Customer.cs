/*
 * Holds a ticket buyer's name, address and phone, with an id and a ticket id.
 */
namespace ProV2.Models
{
    public class Customer
    {
        public int Id { get; set; }
        public int TicketId { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
    }
}
