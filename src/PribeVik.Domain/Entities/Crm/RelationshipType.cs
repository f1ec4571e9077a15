/*
 * Lookup entity naming a relationship kind, required by every CustomerRelationship.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Crm;

public class RelationshipType : BaseEntity
{
    public string Name { get; set; } = null!;
}
