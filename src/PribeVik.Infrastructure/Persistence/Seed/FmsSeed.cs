/*
 * Seeds the FMS lookup and status tables with fixed rows through HasData, and AppDbContext finds
 * this class with ApplyConfigurationsFromAssembly and calls one Configure per entity type. Because
 * migrations insert these rows directly, Stamp in AppDbContext never runs for them and only the
 * columns set here are filled. Each table numbers its own Ids from 1, so an Id means something
 * only together with its table.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using PribeVik.Domain.Entities.Fms;

namespace PribeVik.Infrastructure.Persistence.Seed;

/// <summary>Shared (tenant 0) rows of the FMS lookup and status tables.</summary>
public class FmsSeed : IEntityTypeConfiguration<BankAccountType>, IEntityTypeConfiguration<GlAccountType>,
    IEntityTypeConfiguration<GlPeriodStatus>, IEntityTypeConfiguration<GlJournalSourceType>, IEntityTypeConfiguration<GlJournalStatus>,
    IEntityTypeConfiguration<PaymentMethod>, IEntityTypeConfiguration<PaymentStatus>, IEntityTypeConfiguration<PaymentInstrumentMethod>,
    IEntityTypeConfiguration<PaymentClearingStatus>
{
    /// <summary>
    /// A constant so the seeded values, and the migration built from them, never change between
    /// builds.
    /// </summary>
    private static readonly DateTime Seeded = new(2025, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public void Configure(EntityTypeBuilder<BankAccountType> b) => b.HasData(
        new BankAccountType { Id = 1, Name = "Current", CreatedDate = Seeded },
        new BankAccountType { Id = 2, Name = "Savings", CreatedDate = Seeded });

    /// <summary>
    /// The account classes are fixed rows; a new class needs a new Id here and a migration.
    /// </summary>
    public void Configure(EntityTypeBuilder<GlAccountType> b) => b.HasData(
        new GlAccountType { Id = 1, Name = "Asset", CreatedDate = Seeded },
        new GlAccountType { Id = 2, Name = "Liability", CreatedDate = Seeded },
        new GlAccountType { Id = 3, Name = "Equity", CreatedDate = Seeded },
        new GlAccountType { Id = 4, Name = "Income", CreatedDate = Seeded },
        new GlAccountType { Id = 5, Name = "Expense", CreatedDate = Seeded });

    public void Configure(EntityTypeBuilder<GlPeriodStatus> b) => b.HasData(
        new GlPeriodStatus { Id = 1, Name = "Open", CreatedDate = Seeded },
        new GlPeriodStatus { Id = 2, Name = "Closed", CreatedDate = Seeded });

    public void Configure(EntityTypeBuilder<GlJournalSourceType> b) => b.HasData(
        new GlJournalSourceType { Id = 1, Name = "Manual", CreatedDate = Seeded },
        new GlJournalSourceType { Id = 2, Name = "Payment", CreatedDate = Seeded },
        new GlJournalSourceType { Id = 3, Name = "Voucher", CreatedDate = Seeded });

    public void Configure(EntityTypeBuilder<GlJournalStatus> b) => b.HasData(
        new GlJournalStatus { Id = 1, Name = "Draft", CreatedDate = Seeded },
        new GlJournalStatus { Id = 2, Name = "Posted", CreatedDate = Seeded });

    /// <summary>
    /// PaymentMethod and PaymentInstrumentMethod are separate tables; Id 3 is Cheque here but
    /// Online in PaymentInstrumentMethod.
    /// </summary>
    public void Configure(EntityTypeBuilder<PaymentMethod> b) => b.HasData(
        new PaymentMethod { Id = 1, Name = "Cash", CreatedDate = Seeded },
        new PaymentMethod { Id = 2, Name = "Bank Transfer", CreatedDate = Seeded },
        new PaymentMethod { Id = 3, Name = "Cheque", CreatedDate = Seeded });

    public void Configure(EntityTypeBuilder<PaymentStatus> b) => b.HasData(
        new PaymentStatus { Id = 1, Name = "Pending", CreatedDate = Seeded },
        new PaymentStatus { Id = 2, Name = "Completed", CreatedDate = Seeded },
        new PaymentStatus { Id = 3, Name = "Cancelled", CreatedDate = Seeded });

    public void Configure(EntityTypeBuilder<PaymentInstrumentMethod> b) => b.HasData(
        new PaymentInstrumentMethod { Id = 1, Name = "Pay Order", CreatedDate = Seeded },
        new PaymentInstrumentMethod { Id = 2, Name = "Demand Draft", CreatedDate = Seeded },
        new PaymentInstrumentMethod { Id = 3, Name = "Online", CreatedDate = Seeded });

    /// <summary>
    /// "Cleared" also exists as VoucherStatus Id 3 and "Cancelled" as PaymentStatus Id 3; these are
    /// separate rows, so a lookup must go through the right table.
    /// </summary>
    public void Configure(EntityTypeBuilder<PaymentClearingStatus> b) => b.HasData(
        new PaymentClearingStatus { Id = 1, Name = "Uncleared", CreatedDate = Seeded },
        new PaymentClearingStatus { Id = 2, Name = "Cleared", CreatedDate = Seeded },
        new PaymentClearingStatus { Id = 3, Name = "Bounced", CreatedDate = Seeded });
}
