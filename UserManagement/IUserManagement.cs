/*
 * Declares the user-management state: current user, list index, password hash, tier and title, all
 * read-write.
 */
using System;

namespace UserManagement
{
    public interface IUserManagement
    {
        string CurrentUser { get; set; }
        int Index { get; set; }
        string HashPassword { get; set; }
        string Tier { get; set; }
        string Title { get; set; }
        
    }

}
