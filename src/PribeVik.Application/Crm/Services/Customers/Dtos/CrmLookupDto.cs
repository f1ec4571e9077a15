/*
 * Id and name pairs for contact, address, relationship and customer type pick lists, one class per
 * kind so each can be mapped on its own.
 */
namespace PribeVik.Application.Crm.Services.Customers.Dtos
{
    public class ContactTypeLookupResDto
    {
        public long Id { get; set; }
        public string Name { get; set; } = null!;
    }

    public class AddressTypeLookupResDto
    {
        public long Id { get; set; }
        public string Name { get; set; } = null!;
    }

    public class RelationshipTypeLookupResDto
    {
        public long Id { get; set; }
        public string Name { get; set; } = null!;
    }

    public class CustomerTypeLookupResDto
    {
        public long Id { get; set; }
        public string Name { get; set; } = null!;
    }
}
