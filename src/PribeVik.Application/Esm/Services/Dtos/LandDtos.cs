/*
 * Defines the request and response shapes for land records: create, update, a single-record read,
 * and a filtered, paged list query. The two create and update request types carry only Name, URL
 * and IsActive. The read and list response types also carry the flat land-record fields, audit
 * columns, TenantId and a nested OnlineVerificationDataDto from the VerificationData namespace.
 * The list request pairs most response fields with a same-named filter, and turns the date and
 * price fields into From/To or Min/Max ranges.
 */
using System;
using PribeVik.Application.Esm.Services.Dtos.VerificationData;
using PribeVik.Common.Models.Requests;
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Esm.Services.Dtos
{
    #region CreateLandReqDto
    /// <summary>
    /// Name must be present and at most 200 characters when DataAnnotations validation runs on
    /// binding. URL has no attributes, so null or any length passes. IsActive starts as true, so a
    /// body that omits it creates an active record.
    /// </summary>
    public class CreateLandReqDto
    {
        [MaxLength(200)]
        [Required]
        public string Name { get; set; }
        public string URL { get; set; }
        public bool IsActive { get; set; } = true;
    }
    #endregion

    #region CreateLandResDto
    /// <summary>
    /// CreatedDate is a non-nullable DateTime, so if it is never assigned it serializes as
    /// DateTime.MinValue rather than null.
    /// </summary>
    public class CreateLandResDto
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string URL { get; set; }
        public bool IsActive { get; set; }
        public DateTime CreatedDate { get; set; }
    }
    #endregion

    #region GetLandListRequestDto
    /// <summary>
    /// Paging and sorting members come from the PageSortDto base; the members here are filter
    /// criteria. Every member is nullable, so each can be left unset independently. Its field names
    /// mirror GetLandListResponseDto, so a new response field usually needs a matching entry here.
    /// </summary>
    public class GetLandListRequestDto : PageSortDto
    {
        public long? Id { get; set; }
        public string? Keyword { get; set; }
        public bool? IsActive { get; set; }
        /// <summary>
        /// Several response fields are filtered as ranges instead of single values: CreatedDate as
        /// CreatedFrom/CreatedTo, DecisionDate as DecisionDateFrom/DecisionDateTo, EvaluationPrice
        /// as EvaluationPriceMin/EvaluationPriceMax, and ScrapedAtUtc as ScrapedAtFrom/ScrapedAtTo.
        /// </summary>
        public DateTime? CreatedFrom { get; set; }
        public DateTime? CreatedTo { get; set; }
        public string? Name { get; set; }
        public string? URL { get; set; }
        public string? DistrictName { get; set; }
        public string? TehsilName { get; set; }
        public string? MauzaName { get; set; }
        public int? MauzaId { get; set; }
        public string? TerritoryCode { get; set; }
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
        /// This date is a string, as in the response DTOs, so it is a text value and not a From/To
        /// range like the DateTime filters.
        /// </summary>
        public string? IntiqalCreatedDate { get; set; }
        public DateTime? DecisionDateFrom { get; set; }
        public DateTime? DecisionDateTo { get; set; }
        public string? ChallanTotalRaqba { get; set; }
        public decimal? EvaluationPriceMin { get; set; }
        public decimal? EvaluationPriceMax { get; set; }
        public int? Status { get; set; }
        public string? Remarks { get; set; }
        public DateTime? ScrapedAtFrom { get; set; }
        public DateTime? ScrapedAtTo { get; set; }
    }
    #endregion

    #region GetLandListResponseDto
    /// <summary>
    /// Has exactly the same properties, in the same order, as GetLandResponseDto; a change to one
    /// usually belongs in the other. VerificationData carries the nested structure from
    /// OnlineVerificationDataDto alongside the flat copies of fields such as DistrictName and
    /// IntiqalNo.
    /// </summary>
    public class GetLandListResponseDto
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string URL { get; set; }
        public bool IsActive { get; set; }
        public string? DistrictName { get; set; }
        public string? TehsilName { get; set; }
        public string? MauzaName { get; set; }
        public int? MauzaId { get; set; }
        public string? TerritoryCode { get; set; }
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
        public string? IntiqalCreatedDate { get; set; }
        public DateTime? DecisionDate { get; set; }
        public string? ChallanTotalRaqba { get; set; }
        public decimal? EvaluationPrice { get; set; }
        public int? Status { get; set; }
        public string? Remarks { get; set; }
        public DateTime? ScrapedAtUtc { get; set; }
        public OnlineVerificationDataDto? VerificationData { get; set; }
        public DateTime CreatedDate { get; set; }
        public long? CreatedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public long? ModifiedBy { get; set; }
        public long TenantId { get; set; }
    }
    #endregion

    #region GetLandResponseDto
    /// <summary>
    /// Single-record counterpart of GetLandListResponseDto with an identical property set.
    /// </summary>
    public class GetLandResponseDto
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string URL { get; set; }
        public bool IsActive { get; set; }
        public string? DistrictName { get; set; }
        public string? TehsilName { get; set; }
        public string? MauzaName { get; set; }
        public int? MauzaId { get; set; }
        public string? TerritoryCode { get; set; }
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
        public string? IntiqalCreatedDate { get; set; }
        public DateTime? DecisionDate { get; set; }
        public string? ChallanTotalRaqba { get; set; }
        public decimal? EvaluationPrice { get; set; }
        public int? Status { get; set; }
        public string? Remarks { get; set; }
        public DateTime? ScrapedAtUtc { get; set; }
        public OnlineVerificationDataDto? VerificationData { get; set; }
        public DateTime CreatedDate { get; set; }
        public long? CreatedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public long? ModifiedBy { get; set; }
        public long TenantId { get; set; }
    }
    #endregion

    #region UpdateLandReqDto
    /// <summary>
    /// Unlike CreateLandReqDto, IsActive has no initializer. An update body that omits it therefore
    /// binds false, and the record is sent as inactive.
    /// </summary>
    public class UpdateLandReqDto
    {
        [MaxLength(200)]
        [Required]
        public string Name { get; set; }
        public string URL { get; set; }
        public bool IsActive { get; set; }
    }
    #endregion

}
