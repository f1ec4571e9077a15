/*
 * A land record that holds registry-style text and numeric fields as given, such as names, intiqal
 * details, the area in two texts, fees, an evaluation price, a status, remarks and a scrape
 * timestamp.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Esm;

public class Land : BaseEntity
{
    public string? Name { get; set; }
    public string? URL { get; set; }
    public string? DistrictName { get; set; }
    public string? TehsilName { get; set; }
    public string? MauzaName { get; set; }
    public int? MauzaId { get; set; }
    public string? TerritoryCode { get; set; }
    /// <summary>
    /// Year is stored as text, not as a number.
    /// </summary>
    public string? Year { get; set; }
    public string? IntiqalTypeName { get; set; }
    public long? IntiqalId { get; set; }
    public string? IntiqalNo { get; set; }
    public decimal? TotalFee { get; set; }
    public string? SelectedArea { get; set; }
    public string? SelectedAreaInUrdu { get; set; }
    public string? ApplicantName { get; set; }
    public string? Nic { get; set; }
    public string? CasteName { get; set; }
    public string? ScoName { get; set; }
    public string? AdlrName { get; set; }
    /// <summary>
    /// Kept as text while DecisionDate is a DateTime, so only DecisionDate can be compared or
    /// sorted as a date without parsing.
    /// </summary>
    public string? IntiqalCreatedDate { get; set; }
    public DateTime? DecisionDate { get; set; }
    public string? ChallanTotalRaqba { get; set; }
    public decimal? EvaluationPrice { get; set; }
    public int? Status { get; set; }
    public string? Remarks { get; set; }
    /// <summary>
    /// The Utc suffix is the only mark of the time zone; the DateTime type does not enforce it.
    /// </summary>
    public DateTime? ScrapedAtUtc { get; set; }
    /// <summary>
    /// The registry payload as JSON text, read back as OnlineVerificationDataDto.
    /// </summary>
    public string? VerificationDataJson { get; set; }
}
