/*
 * Defines the answer to screen creation: the new id, its module, code and name.
 */
namespace PribeVik.Application.Ten.Services.Screens.Dtos
{
    public class CreateScreenResDto
    {
        public long Id { get; set; }
        public long ModuleId { get; set; }
        public string Code { get; set; } = null!;
        public string Name { get; set; } = null!;
    }
}
