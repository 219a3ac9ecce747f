/*
 * Stores and checks User rows, opening a new MyDbEntities1 context in each call, so calls share no
 * state. UpdateAdmin and DeleteAdmin find the stored row by Name alone, while FindUser needs both
 * Name and Password to match.
 */
using System.Linq;
using ProV2.Models;
using System.Collections.Generic;

namespace ProV2.Models
{
    public class AdminReopository : IAdminInteface
    {
        public void AddAdmin(User u)
        {
            var re = new MyDbEntities1();
            re.Users.Add(u);
            re.SaveChanges();
            re.Dispose();
        }

        public void UpdateAdmin(User u)
        {
            var re = new MyDbEntities1();
            // First throws InvalidOperationException when no user has this name. Only Password is
            // copied from the argument; every other field of u is ignored.
            var user = re.Users.Where(y => y.Name == u.Name).First();
            user.Password = u.Password;
            re.SaveChanges();
            re.Dispose();
        }

        public void DeleteAdmin(User u)
        {
            var re = new MyDbEntities1();
            var user = re.Users.Where(y => y.Name == u.Name).First();
            re.Users.Remove(user);
            re.SaveChanges();
            re.Dispose();
        }

        public bool FindUser(User u)
        {
            var re = new MyDbEntities1();
            // Every user is loaded and compared in memory, and the loop stops at the first row
            // whose Name and Password both equal u's.
            var user = from x in re.Users select x;
            foreach (var q in user)
            {
                if (q.Name == u.Name && q.Password == u.Password)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
