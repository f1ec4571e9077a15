/*
 * Lookup entity naming an address type, referenced from CustomerAddress.AddressTypeId.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Crm;

public class AddressType : BaseEntity
{
    public string Name { get; set; } = null!;
}
