/*
 * Entity Framework Core context over a PostgreSQL database, with one table per model; its
 * connection string is read from the application's configuration under the name MyDbEntities1 each
 * time a context is configured.
 */
using System.Configuration;
using Microsoft.EntityFrameworkCore;

namespace ProV2.Models
{
    public class MyDbEntities1 : DbContext
    {
        public DbSet<Movie> Movies { get; set; }
        public DbSet<User> Users { get; set; }
        public DbSet<Ticket> Tickets { get; set; }
        public DbSet<Customer> Customers { get; set; }
        public DbSet<Feedback> Feedbacks { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder options)
        {
            options.UseNpgsql(ConfigurationManager.ConnectionStrings["MyDbEntities1"].ConnectionString);
        }
    }
}
