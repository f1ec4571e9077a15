/*
 * Defines the plot file and booking summaries nested inside refund request responses. Each id is
 * paired with its display name, such as StatusId with StatusName.
 */
using PribeVik.Application.Esm.Services.PlotFiles.Dtos;
using System;
using System.Collections.Generic;

namespace PribeVik.Application.Esm.Services.PlotFileRefundRequests.Dtos
{
    public class PlotFileRefundRequestPlotFileDetailDto
    {
        public long Id { get; set; }
        public string ApplicationFormNo { get; set; }
        public long StatusId { get; set; }
        public string StatusName { get; set; }
        public string BlockName { get; set; }
        public string StreetName { get; set; }
        public long PlotSizeId { get; set; }
        public string PlotSizeName { get; set; }
        public long PlotUseTypeId { get; set; }
        public string PlotUseTypeName { get; set; }
    }

    /// <summary>
    /// Prices and dates here are non-nullable, so unset values read as zero and DateTime.MinValue.
    /// </summary>
    public class PlotFileRefundRequestBookingDetailDto
    {
        public long Id { get; set; }
        public string BookingNo { get; set; }
        public DateTime BookingDate { get; set; }
        public DateTime InstallmentStartDate { get; set; }
        public decimal NetSalePrice { get; set; }
        public decimal GrossPrice { get; set; }
        public long BookingStatusId { get; set; }
        public string BookingStatusName { get; set; }
        public long PaymentPlanId { get; set; }
        public string PaymentPlanName { get; set; }
        /// <summary>
        /// Starts as an empty list, so callers can enumerate it or add to it without a null check
        /// unless it is explicitly set to null.
        /// </summary>
        public List<CustomerSummaryDto> Customers { get; set; } = new List<CustomerSummaryDto>();
    }
}
