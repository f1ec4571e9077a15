using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.BasePriceRules;
using PribeVik.Application.Esm.Services.BlockStreets;
using PribeVik.Application.Esm.Services.Blocks;
using PribeVik.Application.Esm.Services.Bookings;
using PribeVik.Application.Esm.Services.Dashboard;
using PribeVik.Application.Esm.Services.Dealers;
using PribeVik.Application.Esm.Services.Lands;
using PribeVik.Application.Esm.Services.Lookups;
using PribeVik.Application.Esm.Services.MapVersions;
using PribeVik.Application.Esm.Services.Maps;
using PribeVik.Application.Esm.Services.PaymentPlanConfigs;
using PribeVik.Application.Esm.Services.PlotFileDiscountRequests;
using PribeVik.Application.Esm.Services.PlotFileMergeRequests;
using PribeVik.Application.Esm.Services.PlotFileRefundRequests;
using PribeVik.Application.Esm.Services.PlotFileTransferRequests;
using PribeVik.Application.Esm.Services.PlotFileUserAllocations;
using PribeVik.Application.Esm.Services.PlotFiles;
using PribeVik.Application.Esm.Services.PlotSizes;
using PribeVik.Application.Esm.Services.PremiumRules;
using PribeVik.Application.Esm.Services.Vouchers;

namespace PribeVik.Application.Esm;

/// <summary>
/// Extension methods for registering ESM (estate management) module services
/// </summary>
public static class EsmModuleServiceCollectionExtensions
{
    /// <summary>
    /// Registers all services of the ESM module, scoped per request.
    /// </summary>
    public static IServiceCollection AddEsmModule(this IServiceCollection services, IConfiguration configuration)
    {
        services.AddScoped<IBlockService, BlockService>();
        services.AddScoped<IBlockStreetService, BlockStreetService>();
        services.AddScoped<IMapService, MapService>();
        services.AddScoped<IMapVersionService, MapVersionService>();
        services.AddScoped<IPlotSizeService, PlotSizeService>();
        services.AddScoped<IPlotFileService, PlotFileService>();
        services.AddScoped<IBasePriceRuleService, BasePriceRuleService>();
        services.AddScoped<IPremiumRuleService, PremiumRuleService>();
        services.AddScoped<IPaymentPlanConfigService, PaymentPlanConfigService>();
        services.AddScoped<ILookupService, LookupService>();
        services.AddScoped<IEsmSearchableLookupService, EsmSearchableLookupService>();
        services.AddScoped<ILandService, LandService>();
        services.AddScoped<IEsmDashboardService, EsmDashboardService>();
        services.AddScoped<IBookingService, BookingService>();
        services.AddScoped<IDealerService, DealerService>();
        services.AddScoped<IVoucherService, VoucherService>();
        services.AddScoped<IPlotFileUserAllocationService, PlotFileUserAllocationService>();
        services.AddScoped<IPlotFileDiscountRequestService, PlotFileDiscountRequestService>();
        services.AddScoped<IPlotFileMergeRequestService, PlotFileMergeRequestService>();
        services.AddScoped<IPlotFileRefundRequestService, PlotFileRefundRequestService>();
        services.AddScoped<IPlotFileTransferRequestService, PlotFileTransferRequestService>();
        return services;
    }
}
