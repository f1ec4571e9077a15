/*
 * A sale of one plot file: booking and installment dates, the price breakdown, discount details,
 * status, optional dealer and sale person, the chosen payment plan, and its owners and vouchers.
 */
using PribeVik.Domain.Iam.Entities;
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Esm;

public class Booking : BaseEntity
{
    public string? BookingNo { get; set; }
    public DateTime BookingDate { get; set; }
    /// <summary>
    /// Kept separate from BookingDate, so installments may begin on a different date than the
    /// booking.
    /// </summary>
    public DateTime InstallmentStartDate { get; set; }
    public string? FormNumber { get; set; }
    public string? NotesRef { get; set; }
    /// <summary>
    /// Each amount is stored on its own; nothing in this type derives GrossPrice or NetSalePrice
    /// from the others, so the code that sets them must keep them consistent.
    /// </summary>
    public decimal SizeBasePrice { get; set; }
    public decimal PremiumAmount { get; set; }
    public decimal GrossPrice { get; set; }
    public decimal DiscountAmount { get; set; }
    public decimal ProcessingFee { get; set; }
    public decimal NetSalePrice { get; set; }
    public decimal DiscountPercent { get; set; }
    public string? DiscountReason { get; set; }
    /// <summary>
    /// Only the approver's id is kept; no User navigation is declared for it.
    /// </summary>
    public long? DiscountApprovedByUserId { get; set; }
    public string? RefferalDetails { get; set; }
    public string? Notes { get; set; }
    /// <summary>
    /// Only an id is stored; no navigation property is declared for the next of kin.
    /// </summary>
    public long? CustomerNextOfKinId { get; set; }
    public long BookingStatusId { get; set; }
    public BookingStatus? BookingStatus { get; set; }
    public long? DealerId { get; set; }
    public Dealer? Dealer { get; set; }
    public long? SalePersonId { get; set; }
    public User? SalePerson { get; set; }
    public long PlotFileId { get; set; }
    public PlotFile? PlotFile { get; set; }
    public long PaymentPlanId { get; set; }
    public PaymentPlanConfig? PaymentPlan { get; set; }
    /// <summary>
    /// Both collections start as empty lists so a new booking can be filled before it is saved.
    /// </summary>
    public ICollection<BookingOwnership> Ownerships { get; set; } = new List<BookingOwnership>();
    public ICollection<Voucher> Vouchers { get; set; } = new List<Voucher>();
}
