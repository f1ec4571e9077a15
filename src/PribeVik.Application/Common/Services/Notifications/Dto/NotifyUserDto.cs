/*
 * Holds a list of user entries, each giving an integer id and a first name.
 */
using System.Collections.Generic;

namespace PribeVik.Application.Common.Services.Notifications.Dto
{
    public class NotifyUserDto
    {
        public List<Users> Users { get; set; }
    }

    public class Users
    {
        public int Id { get; set; }
        public string FirstName { get; set; }
    }
}
