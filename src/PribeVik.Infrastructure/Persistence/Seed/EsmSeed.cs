/*
 * Seeds the ESM lookup tables through HasData, one Configure per entity type, picked up by
 * ApplyConfigurationsFromAssembly in AppDbContext. Rows are written by migrations, skipping
 * SaveChanges, so Stamp leaves their audit and tenant columns as set here. Each table keeps its
 * own Id range starting at 1. Because names are compared in code, a row's Name and Id both have to
 * stay stable once seeded.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using PribeVik.Domain.Entities.Esm;

namespace PribeVik.Infrastructure.Persistence.Seed;

/// <summary>
/// ESM lookup rows (tenant 0, shared) with the names the ESM services compare against.
/// </summary>
public class EsmSeed :
    IEntityTypeConfiguration<VoucherStatus>, IEntityTypeConfiguration<VoucherType>, IEntityTypeConfiguration<OwnershipRole>,
    IEntityTypeConfiguration<PlotFileStatus>, IEntityTypeConfiguration<PremiumMode>, IEntityTypeConfiguration<PlotUseType>,
    IEntityTypeConfiguration<FeatureType>, IEntityTypeConfiguration<BookingStatus>
{
    /// <summary>
    /// Fixed so the seed values, and with them the generated migration, stay the same between
    /// builds.
    /// </summary>
    private static readonly DateTime Seeded = new(2025, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Changing an Id here makes EF delete and re-insert the row in the next migration.
    /// </summary>
    public void Configure(EntityTypeBuilder<VoucherStatus> b) => b.HasData(
        new VoucherStatus { Id = 1, Name = "Unpaid", CreatedDate = Seeded },
        new VoucherStatus { Id = 2, Name = "Paid", CreatedDate = Seeded },
        new VoucherStatus { Id = 3, Name = "Cleared", CreatedDate = Seeded });

    public void Configure(EntityTypeBuilder<VoucherType> b) => b.HasData(
        new VoucherType { Id = 1, Name = "DownPayment", CreatedDate = Seeded },
        new VoucherType { Id = 2, Name = "Installment", CreatedDate = Seeded });

    public void Configure(EntityTypeBuilder<OwnershipRole> b) => b.HasData(
        new OwnershipRole { Id = 1, Name = "Primary", CreatedDate = Seeded },
        new OwnershipRole { Id = 2, Name = "Joint", CreatedDate = Seeded });

    public void Configure(EntityTypeBuilder<PlotFileStatus> b) => b.HasData(
        new PlotFileStatus { Id = 1, Name = "Available", CreatedDate = Seeded },
        new PlotFileStatus { Id = 2, Name = "Reserved", CreatedDate = Seeded },
        new PlotFileStatus { Id = 3, Name = "Merged", CreatedDate = Seeded },
        new PlotFileStatus { Id = 4, Name = "Refund", CreatedDate = Seeded });

    /// <summary>
    /// "Fixed Amount" contains a space, so code comparing names must use it exactly as written.
    /// </summary>
    public void Configure(EntityTypeBuilder<PremiumMode> b) => b.HasData(
        new PremiumMode { Id = 1, Name = "Percentage", CreatedDate = Seeded },
        new PremiumMode { Id = 2, Name = "Fixed Amount", CreatedDate = Seeded });

    public void Configure(EntityTypeBuilder<PlotUseType> b) => b.HasData(
        new PlotUseType { Id = 1, Name = "Residential", CreatedDate = Seeded },
        new PlotUseType { Id = 2, Name = "Commercial", CreatedDate = Seeded });

    /// <summary>
    /// FeatureType is the only table here with a Code beside the Name; both are seeded as fixed
    /// values.
    /// </summary>
    public void Configure(EntityTypeBuilder<FeatureType> b) => b.HasData(
        new FeatureType { Id = 1, Code = "CORNER", Name = "Corner", CreatedDate = Seeded },
        new FeatureType { Id = 2, Code = "PARK", Name = "Park Facing", CreatedDate = Seeded },
        new FeatureType { Id = 3, Code = "MAIN", Name = "Main Boulevard", CreatedDate = Seeded });

    public void Configure(EntityTypeBuilder<BookingStatus> b) => b.HasData(
        new BookingStatus { Id = 1, Name = "Booked", CreatedDate = Seeded },
        new BookingStatus { Id = 2, Name = "Cancelled", CreatedDate = Seeded });
}
