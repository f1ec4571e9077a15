/*
 * Describes one voucher of a booking: amount with optional discount and penalty, status by id and
 * name, and a separate paid flag.
 */
using System;

namespace PribeVik.Application.Esm.Services.Bookings.Dtos
{
    public class BookingVoucherItemDto
    {
        public long Id { get; set; }
        public string? VoucherNo { get; set; }
        /// <summary>
        /// Nullable, so a voucher may have no sequence number.
        /// </summary>
        public int? SeqNo { get; set; }
        public DateTime DueDate { get; set; }
        public decimal Amount { get; set; }
        public decimal? Discount { get; set; }
        public decimal? Penalty { get; set; }
        public long VoucherStatusId { get; set; }
        public string? VoucherStatusName { get; set; }
        public bool IsPaid { get; set; }
    }
}
