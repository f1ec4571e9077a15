/*
 * An approval request to move a plot file from one customer to another, with status, remarks, and
 * who requested, approved or rejected it, when, and with what remarks.
 */
using PribeVik.Common.Enums;
using PribeVik.Domain.Entities.Crm;
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Esm;

public class PlotFileTransferRequest : BaseEntity
{
    public long PlotFileId { get; set; }
    public PlotFile? PlotFile { get; set; }
    public long FromCustomerId { get; set; }
    public Customer? FromCustomer { get; set; }
    public long ToCustomerId { get; set; }
    public Customer? ToCustomer { get; set; }
    /// <summary>
    /// Besides the single From and To customers, further customer ids are kept as free text whose
    /// format this type does not define.
    /// </summary>
    public string? FromCustomerIdsAdditional { get; set; }
    public string? ToCustomerIdsAdditional { get; set; }
    /// <summary>
    /// Only an id is stored; as on Booking, no navigation is declared for the next of kin.
    /// </summary>
    public long? CustomerNextOfKinId { get; set; }
    public ApprovalRequestStatus Status { get; set; }
    public string? RequestRemarks { get; set; }
    public long? RequestedBy { get; set; }
    public DateTime? RequestedAt { get; set; }
    public long? ApprovedBy { get; set; }
    public DateTime? ApprovedAt { get; set; }
    public string? ApprovedRemarks { get; set; }
    public long? RejectedBy { get; set; }
    public DateTime? RejectedAt { get; set; }
    public string? RejectedRemarks { get; set; }
}
