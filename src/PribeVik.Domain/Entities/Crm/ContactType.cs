/*
 * Lookup entity naming a contact type, referenced from CustomerContact.ContactTypeId.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Crm;

public class ContactType : BaseEntity
{
    public string Name { get; set; } = null!;
}
