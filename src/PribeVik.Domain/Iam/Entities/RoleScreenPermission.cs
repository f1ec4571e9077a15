/*
 * Five independent flags grant view, create, edit, delete and export on one Screen to one Role;
 * both navigations are declared non-nullable and start as null! until the rows are loaded.
 */
using PribeVik.Domain.Entities.Core;
using PribeVik.Domain.Ten.Entities;

namespace PribeVik.Domain.Iam.Entities;

/// <summary>
/// What one role may do on one screen.
/// </summary>
public class RoleScreenPermission : BaseEntity
{
    public long RoleId { get; set; }
    public long ScreenId { get; set; }
    public bool CanView { get; set; }
    public bool CanCreate { get; set; }
    public bool CanEdit { get; set; }
    public bool CanDelete { get; set; }
    public bool CanExport { get; set; }
    public Role Role { get; set; } = null!;
    public Screen Screen { get; set; } = null!;
}
