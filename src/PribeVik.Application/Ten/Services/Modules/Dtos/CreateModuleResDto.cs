/*
 * Defines the answer to module creation: the new id, code and name.
 */
namespace PribeVik.Application.Ten.Services.Modules.Dtos;

public class CreateModuleResDto
{
    public long Id { get; set; }
    public string Code { get; set; } = null!;
    public string Name { get; set; } = null!;
}
