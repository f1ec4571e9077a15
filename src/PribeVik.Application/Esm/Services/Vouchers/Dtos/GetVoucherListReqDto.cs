/*
 * Carries the optional filters for GetVouchersAsync, and through PageSortDto its paging and
 * sorting values; null filters are left out of the query.
 */
using PribeVik.Common.Models.Requests;

namespace PribeVik.Application.Esm.Services.Vouchers.Dtos
{
    public class GetVoucherListReqDto: PageSortDto
    {
        public long? BookingId { get; set; }
        public long? VoucherStatusId { get; set; }
        public long? VoucherTypeId { get; set; }
        public bool? IsActive { get; set; }
        /// <summary>
        /// When set, it is matched as a substring of VoucherNo.
        /// </summary>
        public string? Keyword { get; set; }
    }
}
