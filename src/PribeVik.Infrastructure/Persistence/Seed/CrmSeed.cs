/*
 * Seeds fixed CRM lookup rows through HasData, one Configure per entity type; AppDbContext picks
 * the class up with ApplyConfigurationsFromAssembly. Migrations insert these rows directly, so
 * Stamp never runs for them and only the columns set here are filled. TenantId is not set here,
 * and each table numbers its own Ids from 1.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using PribeVik.Domain.Entities.Crm;

namespace PribeVik.Infrastructure.Persistence.Seed;

/// <summary>Shared (tenant 0) rows of the CRM lookup tables.</summary>
public class CrmSeed : IEntityTypeConfiguration<CustomerType>, IEntityTypeConfiguration<AddressType>,
    IEntityTypeConfiguration<ContactType>, IEntityTypeConfiguration<RelationshipType>, IEntityTypeConfiguration<Country>
{
    /// <summary>
    /// A constant rather than the current time, because HasData values are stored in the migration
    /// model and a changing value would produce a new data migration on every build.
    /// </summary>
    private static readonly DateTime Seeded = new(2025, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Ids are given explicitly because HasData needs key values; changing one makes the next
    /// migration delete and re-insert that row.
    /// </summary>
    public void Configure(EntityTypeBuilder<CustomerType> b) => b.HasData(
        new CustomerType { Id = 1, Name = "Individual", CreatedDate = Seeded },
        new CustomerType { Id = 2, Name = "Company", CreatedDate = Seeded });

    public void Configure(EntityTypeBuilder<AddressType> b) => b.HasData(
        new AddressType { Id = 1, Name = "Permanent", CreatedDate = Seeded },
        new AddressType { Id = 2, Name = "Mailing", CreatedDate = Seeded },
        new AddressType { Id = 3, Name = "Office", CreatedDate = Seeded });

    public void Configure(EntityTypeBuilder<ContactType> b) => b.HasData(
        new ContactType { Id = 1, Name = "Mobile", CreatedDate = Seeded },
        new ContactType { Id = 2, Name = "Landline", CreatedDate = Seeded },
        new ContactType { Id = 3, Name = "Email", CreatedDate = Seeded });

    public void Configure(EntityTypeBuilder<RelationshipType> b) => b.HasData(
        new RelationshipType { Id = 1, Name = "Father", CreatedDate = Seeded },
        new RelationshipType { Id = 2, Name = "Mother", CreatedDate = Seeded },
        new RelationshipType { Id = 3, Name = "Spouse", CreatedDate = Seeded },
        new RelationshipType { Id = 4, Name = "Son", CreatedDate = Seeded },
        new RelationshipType { Id = 5, Name = "Daughter", CreatedDate = Seeded },
        new RelationshipType { Id = 6, Name = "Sibling", CreatedDate = Seeded },
        new RelationshipType { Id = 7, Name = "Nominee", CreatedDate = Seeded });

    public void Configure(EntityTypeBuilder<Country> b) => b.HasData(
        new Country { Id = 1, Name = "Pakistan", CreatedDate = Seeded });
}
