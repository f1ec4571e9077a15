/*
 * Read model for one allocation, joining its own fields with the plot file's form number, the
 * user's name and email, and the booking number. The create response, GetByIdAsync and both list
 * methods return it.
 */
namespace PribeVik.Application.Esm.Services.PlotFileUserAllocations.Dtos
{
    public class PlotFileUserAllocationResDto
    {
        public long Id { get; set; }
        public long PlotFileId { get; set; }
        public string? PlotFileApplicationFormNo { get; set; }
        public long UserId { get; set; }
        public string? UserName { get; set; }
        public string? UserEmail { get; set; }
        public bool IsActive { get; set; }
        public long? BookingId { get; set; }
        public string? BookingNo { get; set; }
        public DateTime CreatedDate { get; set; }
        public long? CreatedBy { get; set; }
    }
}
