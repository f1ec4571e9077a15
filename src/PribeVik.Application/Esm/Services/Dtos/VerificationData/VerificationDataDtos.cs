/*
 * Maps a nested JSON verification payload onto typed classes through Newtonsoft.Json, with
 * OnlineVerificationDataDto as the root. Each section of the payload is a list of one DTO type,
 * except IntiqalType, which is a single object. Several sections are kept as List<object>, so
 * their contents stay untyped. Every JsonProperty attribute fixes the exact key written on
 * serialization. The payload mixes snake_case, camelCase and PascalCase keys, so renaming a C#
 * property does not change the wire name, but editing the attribute string does. Every property is
 * nullable, so an absent key leaves the property null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PribeVik.Application.Esm.Services.Dtos.VerificationData
{
    /// <summary>
    /// Header section of the payload, read as a list under FardHeaderDetails. Numeric and amount
    /// values use mixed types: some are decimal or int, while others are strings. A string property
    /// keeps the text exactly as received. A decimal or int property needs a numeric value, and an
    /// unconvertible one fails the whole deserialization.
    /// </summary>
    public class FardHeaderDetailsDto
    {
        [JsonProperty("territoryCode")]
        public string? TerritoryCode { get; set; }

        [JsonProperty("mauza_id")]
        public int? MauzaId { get; set; }

        [JsonProperty("fard_id")]
        public long? FardId { get; set; }

        [JsonProperty("FardName")]
        public string? FardName { get; set; }

        [JsonProperty("ChallanName")]
        public string? ChallanName { get; set; }

        [JsonProperty("applicant_id")]
        public long? ApplicantId { get; set; }

        [JsonProperty("token_number")]
        public int? TokenNumber { get; set; }

        /// <summary>
        /// Dates in this class are strings, so they are stored without parsing and their format is
        /// whatever the source sends.
        /// </summary>
        [JsonProperty("tokenCreatedDate")]
        public string? TokenCreatedDate { get; set; }

        [JsonProperty("visit_source")]
        public int? VisitSource { get; set; }

        /// <summary>
        /// TotalFee is numeric, while TotalFeeDollar and the fee fields further down are strings,
        /// so only the numeric ones can be summed or compared directly.
        /// </summary>
        [JsonProperty("total_fee")]
        public decimal? TotalFee { get; set; }

        [JsonProperty("total_fee_dollar")]
        public string? TotalFeeDollar { get; set; }

        [JsonProperty("additional_fee")]
        public decimal? AdditionalFee { get; set; }

        [JsonProperty("Remarks")]
        public string? Remarks { get; set; }

        [JsonProperty("print_status")]
        public int? PrintStatus { get; set; }

        [JsonProperty("mauza_name")]
        public string? MauzaName { get; set; }

        [JsonProperty("taraf_name")]
        public string? TarafName { get; set; }

        [JsonProperty("patti_name")]
        public string? PattiName { get; set; }

        [JsonProperty("no_of_khewats")]
        public int? NoOfKhewats { get; set; }

        [JsonProperty("no_of_Khatunies")]
        public int? NoOfKhatunies { get; set; }

        [JsonProperty("Year")]
        public string? Year { get; set; }

        [JsonProperty("tehsil_name")]
        public string? TehsilName { get; set; }

        [JsonProperty("district_name")]
        public string? DistrictName { get; set; }

        [JsonProperty("CreatedBy")]
        public string? CreatedBy { get; set; }

        [JsonProperty("created_date")]
        public string? CreatedDate { get; set; }

        [JsonProperty("ApplicantName")]
        public string? ApplicantName { get; set; }

        [JsonProperty("rptApplicantName")]
        public string? RptApplicantName { get; set; }

        [JsonProperty("last_name")]
        public string? LastName { get; set; }

        [JsonProperty("caste_name")]
        public string? CasteName { get; set; }

        [JsonProperty("nic")]
        public string? Nic { get; set; }

        [JsonProperty("Address")]
        public string? Address { get; set; }

        [JsonProperty("service_centre_name")]
        public string? ServiceCentreName { get; set; }

        [JsonProperty("plra_account_no")]
        public string? PlraAccountNo { get; set; }

        [JsonProperty("nadra_account_no")]
        public string? NadraAccountNo { get; set; }

        [JsonProperty("fard_objective")]
        public string? FardObjective { get; set; }

        [JsonProperty("document")]
        public string? Document { get; set; }

        /// <summary>
        /// Only this flag is typed bool?. Flag-like keys such as is_mukhtare_aam, is_old and
        /// is_oldBiometric are int? and keep their numeric values.
        /// </summary>
        [JsonProperty("isExistOnDisk")]
        public bool? IsExistOnDisk { get; set; }

        [JsonProperty("documentPath")]
        public string? DocumentPath { get; set; }

        [JsonProperty("biometricId")]
        public string? BiometricId { get; set; }

        [JsonProperty("finger_impression_image")]
        public string? FingerImpressionImage { get; set; }

        /// <summary>
        /// DuplicateCount is int?, so a fractional or non-numeric value here fails deserialization
        /// instead of being truncated.
        /// </summary>
        [JsonProperty("duplicateCount")]
        public int? DuplicateCount { get; set; }

        [JsonProperty("fard_area")]
        public string? FardArea { get; set; }

        [JsonProperty("fard_area_in_urdu")]
        public string? FardAreaInUrdu { get; set; }

        [JsonProperty("fard_valuation")]
        public string? FardValuation { get; set; }

        [JsonProperty("fard_maaliat")]
        public string? FardMaaliat { get; set; }

        [JsonProperty("sco_remarks")]
        public string? ScoRemarks { get; set; }

        [JsonProperty("process_id")]
        public long? ProcessId { get; set; }

        [JsonProperty("is_mukhtare_aam")]
        public int? IsMukhtareAam { get; set; }

        [JsonProperty("bank_fee")]
        public decimal? BankFee { get; set; }

        [JsonProperty("fard_fee_in_words")]
        public string? FardFeeInWords { get; set; }

        [JsonProperty("nadra_fee_in_words")]
        public string? NadraFeeInWords { get; set; }

        [JsonProperty("ambassy_charges")]
        public decimal? AmbassyCharges { get; set; }

        [JsonProperty("is_old")]
        public int? IsOld { get; set; }

        [JsonProperty("is_oldBiometric")]
        public int? IsOldBiometric { get; set; }

        [JsonProperty("pitb_psid")]
        public string? PitbPsid { get; set; }

        [JsonProperty("naqal_print_remarks")]
        public int? NaqalPrintRemarks { get; set; }

        [JsonProperty("FardStatus")]
        public int? FardStatus { get; set; }

        [JsonProperty("feeToBePaid")]
        public string? FeeToBePaid { get; set; }

        [JsonProperty("feeToBePaidInDollar")]
        public string? FeeToBePaidInDollar { get; set; }

        [JsonProperty("total_fee_in_words")]
        public string? TotalFeeInWords { get; set; }

        [JsonProperty("nadra_fee")]
        public string? NadraFee { get; set; }

        [JsonProperty("MofaFeeInDollar")]
        public string? MofaFeeInDollar { get; set; }

        [JsonProperty("MofaNadraFeeInDollar")]
        public decimal? MofaNadraFeeInDollar { get; set; }

        [JsonProperty("MofaAmbassyChargesInDollar")]
        public decimal? MofaAmbassyChargesInDollar { get; set; }

        [JsonProperty("fardServiceChargesforMofa")]
        public string? FardServiceChargesforMofa { get; set; }

        [JsonProperty("AmbassyChargesMsg")]
        public string? AmbassyChargesMsg { get; set; }
    }

    /// <summary>
    /// Every share and area value here is a string, so the code does no arithmetic or unit handling
    /// on them. The key for SelectPersonShare is select_person_share, not the selected_ prefix its
    /// neighbour uses. Keep the attribute text when renaming.
    /// </summary>
    public class FinalPersonShareDto
    {
        [JsonProperty("khewat_no")]
        public string? KhewatNo { get; set; }

        [JsonProperty("Name")]
        public string? Name { get; set; }

        [JsonProperty("caste_name")]
        public string? CasteName { get; set; }

        [JsonProperty("nic")]
        public string? Nic { get; set; }

        [JsonProperty("person_area")]
        public string? PersonArea { get; set; }

        [JsonProperty("person_share")]
        public string? PersonShare { get; set; }

        [JsonProperty("selected_person_area")]
        public string? SelectedPersonArea { get; set; }

        [JsonProperty("select_person_share")]
        public string? SelectPersonShare { get; set; }
    }

    /// <summary>
    /// Many of these keys have same-named flat properties on the land DTOs, such as DistrictName,
    /// IntiqalNo and EvaluationPrice. Type changes here affect any code that copies between them.
    /// </summary>
    public class IntiqalDetailsDto
    {
        [JsonProperty("mauza_id")]
        public int? MauzaId { get; set; }

        [JsonProperty("intiqal_id")]
        public long? IntiqalId { get; set; }

        [JsonProperty("territoryCode")]
        public string? TerritoryCode { get; set; }

        [JsonProperty("mauza_name")]
        public string? MauzaName { get; set; }

        [JsonProperty("tehsil_name")]
        public string? TehsilName { get; set; }

        [JsonProperty("district_name")]
        public string? DistrictName { get; set; }

        [JsonProperty("had_bust_no")]
        public int? HadBustNo { get; set; }

        [JsonProperty("tarafName")]
        public string? TarafName { get; set; }

        [JsonProperty("pattiName")]
        public string? PattiName { get; set; }

        [JsonProperty("Year")]
        public string? Year { get; set; }

        [JsonProperty("intiqal_type_name")]
        public string? IntiqalTypeName { get; set; }

        [JsonProperty("total_fee")]
        public decimal? TotalFee { get; set; }

        [JsonProperty("intiqal_no")]
        public string? IntiqalNo { get; set; }

        [JsonProperty("referenced_intiqal_no")]
        public string? ReferencedIntiqalNo { get; set; }

        [JsonProperty("remarks")]
        public string? Remarks { get; set; }

        [JsonProperty("qanoon_goi_name")]
        public string? QanoonGoiName { get; set; }

        [JsonProperty("token_number")]
        public int? TokenNumber { get; set; }

        [JsonProperty("ApplicantName")]
        public string? ApplicantName { get; set; }

        [JsonProperty("nic")]
        public string? Nic { get; set; }

        [JsonProperty("caste_name")]
        public string? CasteName { get; set; }

        [JsonProperty("person_id")]
        public long? PersonId { get; set; }

        [JsonProperty("ScoName")]
        public string? ScoName { get; set; }

        [JsonProperty("AdlrName")]
        public string? AdlrName { get; set; }

        /// <summary>
        /// CreatedDate stays a string, while DecisionDate below is DateTime?, which Newtonsoft
        /// parses. A malformed decision date fails deserialization, but a malformed created date
        /// does not.
        /// </summary>
        [JsonProperty("CreatedDate")]
        public string? CreatedDate { get; set; }

        [JsonProperty("DecisionDate")]
        public DateTime? DecisionDate { get; set; }

        [JsonProperty("ChallanTotalRaqba")]
        public string? ChallanTotalRaqba { get; set; }

        /// <summary>
        /// Numeric price that the list query filters with EvaluationPriceMin and
        /// EvaluationPriceMax.
        /// </summary>
        [JsonProperty("evaluation_price")]
        public decimal? EvaluationPrice { get; set; }

        [JsonProperty("status")]
        public int? Status { get; set; }
    }

    /// <summary>
    /// One remark per element of the IntiqalFinalRemarks list.
    /// </summary>
    public class IntiqalFinalRemarksDto
    {
        [JsonProperty("remarks_text")]
        public string? RemarksText { get; set; }
    }

    /// <summary>
    /// Carries the area text that the land DTOs expose as SelectedArea and SelectedAreaInUrdu.
    /// </summary>
    public class IntiqalSellingAreaDto
    {
        [JsonProperty("selected_area")]
        public string? SelectedArea { get; set; }

        [JsonProperty("selected_area_in_urdu")]
        public string? SelectedAreaInUrdu { get; set; }
    }

    /// <summary>
    /// Read as a single object, not a list. Each bool? flag stays null when its key is missing,
    /// which is different from an explicit false.
    /// </summary>
    public class IntiqalTypeDto
    {
        [JsonProperty("IntiqalTypeId")]
        public int? IntiqalTypeId { get; set; }

        [JsonProperty("IsOwnershipTransferIncluded")]
        public bool? IsOwnershipTransferIncluded { get; set; }

        [JsonProperty("IsPossessionTransferIncluded")]
        public bool? IsPossessionTransferIncluded { get; set; }

        [JsonProperty("IsNewPartyIncluded")]
        public bool? IsNewPartyIncluded { get; set; }

        [JsonProperty("IsKhasraIncluded")]
        public bool? IsKhasraIncluded { get; set; }
    }

    /// <summary>
    /// All four values are strings, so identifiers and areas are kept verbatim, including any
    /// leading zeros or separators.
    /// </summary>
    public class KhewatKhatuniDto
    {
        [JsonProperty("khewat_no")]
        public string? KhewatNo { get; set; }

        [JsonProperty("khatuni_no")]
        public string? KhatuniNo { get; set; }

        [JsonProperty("khasra_no")]
        public string? KhasraNo { get; set; }

        [JsonProperty("actual_khasra_area")]
        public string? ActualKhasraArea { get; set; }
    }

    /// <summary>
    /// An absent section stays null, and a section sent as [] becomes an empty list, so callers
    /// must handle both. Sections typed List&lt;object&gt; get Newtonsoft's untyped tokens, such as
    /// JObject, as elements. Reading fields from them needs token access, not typed properties.
    /// </summary>
    public class OnlineVerificationDataDto
    {
        [JsonProperty("IntiqalDetails")]
        public List<IntiqalDetailsDto>? IntiqalDetails { get; set; }

        [JsonProperty("IntiqalFinalRemarks")]
        public List<IntiqalFinalRemarksDto>? IntiqalFinalRemarks { get; set; }

        [JsonProperty("IntiqalSellingArea")]
        public List<IntiqalSellingAreaDto>? IntiqalSellingArea { get; set; }

        /// <summary>
        /// OldOwnershipSummary and NewOwnershipSummary share OwnershipSummaryDto, so a change to
        /// that class affects both sections.
        /// </summary>
        [JsonProperty("OldOwnershipSummary")]
        public List<OwnershipSummaryDto>? OldOwnershipSummary { get; set; }

        [JsonProperty("NewOwnershipSummary")]
        public List<OwnershipSummaryDto>? NewOwnershipSummary { get; set; }

        /// <summary>
        /// These untyped sections go through deserialization and back out on serialization without
        /// any shape checks.
        /// </summary>
        [JsonProperty("OwnershipKhasraSummary")]
        public List<object>? OwnershipKhasraSummary { get; set; }

        [JsonProperty("OwnershipKhasraTateemaSummary")]
        public List<object>? OwnershipKhasraTateemaSummary { get; set; }

        [JsonProperty("OldPossessionsSummary")]
        public List<object>? OldPossessionsSummary { get; set; }

        [JsonProperty("NewPossessionSummary")]
        public List<object>? NewPossessionSummary { get; set; }

        [JsonProperty("PossessionKhasraSummary")]
        public List<object>? PossessionKhasraSummary { get; set; }

        [JsonProperty("OldNumberdarSummary")]
        public List<object>? OldNumberdarSummary { get; set; }

        [JsonProperty("NewNumberdarSummary")]
        public List<object>? NewNumberdarSummary { get; set; }

        /// <summary>
        /// IntiqalType expects a JSON object. If the source sends an array here, deserialization
        /// fails, unlike the list-typed sections.
        /// </summary>
        [JsonProperty("IntiqalType")]
        public IntiqalTypeDto? IntiqalType { get; set; }

        [JsonProperty("FardHeaderDetails")]
        public List<FardHeaderDetailsDto>? FardHeaderDetails { get; set; }

        [JsonProperty("FinalPersonShares")]
        public List<FinalPersonShareDto>? FinalPersonShares { get; set; }

        [JsonProperty("KhewatKhatunis")]
        public List<KhewatKhatuniDto>? KhewatKhatunis { get; set; }

        [JsonProperty("FinalKashtkaarShares")]
        public List<object>? FinalKashtkaarShares { get; set; }
    }

    /// <summary>
    /// Uses PascalCase keys throughout, unlike the snake_case keys in FinalPersonShareDto and
    /// KhewatKhatuniDto. The same concept, KhewatNo, therefore appears on the wire as both KhewatNo
    /// and khewat_no.
    /// </summary>
    public class OwnershipSummaryDto
    {
        [JsonProperty("KhewatNo")]
        public string? KhewatNo { get; set; }

        [JsonProperty("DisplayName")]
        public string? DisplayName { get; set; }

        [JsonProperty("Nic")]
        public string? Nic { get; set; }

        [JsonProperty("CasteName")]
        public string? CasteName { get; set; }

        [JsonProperty("PersonShare")]
        public string? PersonShare { get; set; }

        /// <summary>
        /// Both area values are preformatted strings, so display formatting is kept as received.
        /// </summary>
        [JsonProperty("SelectedFormattedArea")]
        public string? SelectedFormattedArea { get; set; }

        [JsonProperty("DisplayFormattedArea")]
        public string? DisplayFormattedArea { get; set; }

        [JsonProperty("OwnershipTypeName")]
        public string? OwnershipTypeName { get; set; }
    }
}
