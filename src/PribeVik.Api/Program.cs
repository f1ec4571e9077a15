/*
 * Builds and starts the API host. It binds settings, registers each application module, the
 * infrastructure and JWT bearer authentication, and then seeds data when EnsureDatabaseCreated
 * returns true: a default tenant, its SuperAdmin role and a super-admin account. Seeding finishes
 * before app.Run, so requests are served only after it is done.
 */
using FluentValidation;
using FluentValidation.AspNetCore;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.IdentityModel.Tokens;
using PribeVik.Application.Common;
using PribeVik.Application.Crm;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Esm;
using PribeVik.Application.Fms;
using PribeVik.Application.Iam;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Ten;
using PribeVik.Application.Ten.Interfaces;
using PribeVik.Application.Ten.Services.Dtos;
using PribeVik.Common.Enums;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Settings;
using PribeVik.Infrastructure;
using PribeVik.Infrastructure.Identity;
using PribeVik.Stubs;

var builder = WebApplication.CreateBuilder(args);
var services = builder.Services;
var configuration = builder.Configuration;

services.Configure<AppSettings>(configuration.GetSection("AppSettings"));
services.Configure<AzureNotificationHubSettings>(configuration.GetSection("AzureNotificationHubSettings"));

services.AddCommonModule(configuration);
services.AddIamModule(configuration);
services.AddTenModule(configuration);
services.AddCrmModule(configuration);
services.AddFmsModule(configuration);
services.AddEsmModule(configuration);

services.AddInfrastructure(configuration);
services.AddScoped<IReportRenderer, ReportRenderer>();
services.AddScoped<IExternalTokenValidator, ExternalTokenValidator>();

// AutoMapper profiles and FluentValidation validators are found by scanning the assembly that
// contains IamModuleServiceCollectionExtensions; a profile or validator in any other assembly is
// not picked up.
var applicationAssembly = typeof(IamModuleServiceCollectionExtensions).Assembly;
services.AddAutoMapper(_ => { }, applicationAssembly);
services.AddValidatorsFromAssembly(applicationAssembly);
services.AddFluentValidationAutoValidation();

var jwt = configuration.GetSection("Jwt").Get<JwtSettings>()!;
services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme).AddJwtBearer(o =>
{
    // With inbound claim mapping off, claim names stay exactly as they appear in the token, so
    // RoleClaimType and NameClaimType must match the raw claim names.
    o.MapInboundClaims = false;
    o.TokenValidationParameters = new TokenValidationParameters
    {
        ValidIssuer = jwt.Issuer,
        ValidAudience = jwt.Audience,
        IssuerSigningKey = jwt.SigningKey(),
        RoleClaimType = CurrentUserService.RoleClaim,
        NameClaimType = "name"
    };
});
services.AddAuthorization();
// The application's DTOs were written without nullable annotations: a non-nullable property is not implicitly required.
services.AddControllers(o => o.SuppressImplicitRequiredAttributeForNonNullableReferenceTypes = true);

var app = builder.Build();

// Scoped services such as the tenant and identity services need a scope, and disposing it releases
// them once seeding ends.
using (var scope = app.Services.CreateScope())
{
    var provider = scope.ServiceProvider;
    if (provider.EnsureDatabaseCreated(configuration))
    {
        // The tenant comes first because both the role and the super admin are tied to its Id. The
        // DefaultTenant section must exist and creation must succeed, or the null-forgiving
        // dereferences throw.
        var tenant = await provider.GetRequiredService<ITenantService>()
            .CreateTenantAsync(configuration.GetSection("DefaultTenant").Get<CreateTenantReqDto>()!);
        var tenantId = tenant.Result!.Id;
        await provider.GetRequiredService<IIdentityService>().CreateRoleAsync(RolesEnum.SuperAdmin.DescriptionAttr(), tenantId);
        await provider.GetRequiredService<IAccountService>().SeedSuperAdmin(tenantId);
    }
}

// Authentication must run before authorization so the user is already set when [Authorize] is
// checked.
app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();
app.Run();

public partial class Program;
