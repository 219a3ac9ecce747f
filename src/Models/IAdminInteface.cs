/*
 * Contract for adding, updating, deleting and verifying User records.
 */
namespace ProV2.Models
{
    public interface IAdminInteface
    {
        void AddAdmin(User u);
        void UpdateAdmin(User u);
        void DeleteAdmin(User u);
        bool FindUser(User u);
    }
}
