/*
 * Runs the estate setup endpoints end to end: blocks and streets, maps and their versions, plot
 * sizes, base price and premium rules, payment plans, plot files, lookups, lands and the
 * dashboard. The PUT and DELETE helpers read the body as Response<T> whatever the status, and
 * ReportAsync checks a report's content type before returning its text. Plot file tests first call
 * SizeWithPriceAsync, because CreatePlotFile refuses a size and use type with no active base price
 * rule. Names and codes come from Unique, so tests sharing the fixture database do not collide.
 */
using System.Net.Http.Json;
using Microsoft.Extensions.DependencyInjection;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Esm.Services.BasePriceRules.Dtos;
using PribeVik.Application.Esm.Services.BlockStreets.Dtos;
using PribeVik.Application.Esm.Services.Blocks.Dtos;
using PribeVik.Application.Esm.Services.Dashboard.Dto;
using PribeVik.Application.Esm.Services.Dtos;
using PribeVik.Application.Esm.Services.Lookups.Dtos;
using PribeVik.Application.Esm.Services.MapVersions.Dtos;
using PribeVik.Application.Esm.Services.Maps.Dtos;
using PribeVik.Application.Esm.Services.PaymentPlanConfigs.Dtos;
using PribeVik.Application.Esm.Services.PlotFiles.Dtos;
using PribeVik.Application.Esm.Services.PlotSizes.Dtos;
using PribeVik.Application.Esm.Services.PremiumRules.Dtos;
using PribeVik.Application.Esm.Services.Vouchers.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Crm;

namespace PribeVik.Tests.Esm;

/// <summary>
/// Blocks, maps, plot sizes, pricing rules, plot files, lookups, land and the dashboard through HTTP.
/// Seeded lookups: plot use type 1 Residential, feature types 1 Corner / 2 Park Facing, premium mode 1
/// Percentage / 2 Fixed Amount, plot-file status 1 Available / 2 Reserved, booking status 1.
/// </summary>
public class EsmSiteTests(ApiFactory api) : IClassFixture<ApiFactory>
{
    /// <summary>
    /// Joins the prefix, a dash and a GUID, then cuts the result to 16 characters. B keeps 14 hex
    /// digits after "B-", while Khasra keeps only 9.
    /// </summary>
    private static string Unique(string prefix) => $"{prefix}-{Guid.NewGuid():N}"[..16];

    /// <summary>
    /// The body is parsed as Response&lt;T&gt; regardless of status, so refusals can be asserted by
    /// their message.
    /// </summary>
    private static async Task<Response<T>> PutAsync<T>(HttpClient client, string url, object body)
        => (await (await client.PutAsJsonAsync(url, body)).Content.ReadFromJsonAsync<Response<T>>())!;

    private static async Task<Response<bool>> DeleteAsync(HttpClient client, string url)
        => (await (await client.DeleteAsync(url)).Content.ReadFromJsonAsync<Response<bool>>())!;

    /// <summary>
    /// Fails the test when the reply's media type is not the expected one, PDF by default. The body
    /// is returned as text so tests can look for a value in it.
    /// </summary>
    private static async Task<string> ReportAsync(HttpClient client, string url, string contentType = "application/pdf")
    {
        var response = await client.GetAsync(url);
        Assert.Equal(contentType, response.Content.Headers.ContentType?.MediaType);
        return await response.Content.ReadAsStringAsync();
    }

    /// <summary>A plot size with one active base price rule for Residential use.</summary>
    private static async Task<long> SizeWithPriceAsync(HttpClient client, decimal basePrice)
    {
        // Marla 5 with a unique name avoids the plot size unique-name refusal.
        var size = await client.PostAsync<CreatePlotSizeResDto>("api/PlotSize/CreatePlotSize", new { Name = Unique("Size"), Marla = 5 });
        await client.PostAsync<CreateBasePriceRuleResDto>("api/BasePriceRule/CreateBasePriceRule", new { BasePrice = basePrice, PlotSizeId = size.Result!.Id, PlotUseTypeId = 1 });
        return size.Result.Id;
    }

    /// <summary>
    /// A given formNo lets a test repeat an application form number. FeatureTypeIds defaults to an
    /// empty array.
    /// </summary>
    private static Task<Response<CreatePlotFileResDto>> CreatePlotFileAsync(HttpClient client, long sizeId, string? formNo = null, long[]? features = null)
        => client.PostAsync<CreatePlotFileResDto>("api/PlotFile/CreatePlotFile", new
        {
            ApplicationFormNo = formNo ?? Unique("AF"), Notes = "test", StatusId = 1, PlotSizeId = sizeId, PlotUseTypeId = 1, FeatureTypeIds = features ?? []
        });

    [Fact]
    public async Task Blocks_AndStreets_CreateListUpdateDeleteAndReport()
    {
        var client = await api.SignedInClientAsync();
        var code = Unique("B");
        var block = await client.PostAsync<CreateBlockResDto>("api/Block/CreateBlock", new { Code = code, Name = code, SortOrder = 1 });
        Assert.True(block.IsSuccess, block.Message);
        // Block codes are unique, and a second block with the same code is refused by message.
        Assert.Equal($"Block with code '{code}' already exists.", (await client.PostAsync<CreateBlockResDto>("api/Block/CreateBlock", new { Code = code, Name = "Other" })).Message);

        var street = await client.PostAsync<CreateBlockStreetResDto>("api/BlockStreet/CreateBlockStreet", new { BlockId = block.Result!.Id, Name = "Street 1" });
        Assert.True(street.IsSuccess, street.Message);
        // A street under a missing block is refused.
        Assert.False((await client.PostAsync<CreateBlockStreetResDto>("api/BlockStreet/CreateBlockStreet", new { BlockId = 999999, Name = "X" })).IsSuccess);
        Assert.True((await PutAsync<bool>(client, $"api/BlockStreet/UpdateBlockStreet/{street.Result!.Id}", new { BlockId = block.Result.Id, Name = "Street 2", IsActive = true })).Result);

        var streets = await client.GetAsync<ResponseListDto<GetBlockStreetListResDto>>($"api/BlockStreet/GetBlockStreets?blockId={block.Result.Id}");
        // The street list includes the block name, which equals the code here because the block
        // was created with its name set to its code.
        Assert.Equal(("Street 2", code), (streets.Result!.Items.Single().Name, streets.Result.Items.Single().BlockName));
        Assert.Equal(code, (await client.GetAsync<GetBlockStreetResDto>($"api/BlockStreet/GetBlockStreetById?id={street.Result.Id}")).Result!.BlockName);
        Assert.Contains(code, await ReportAsync(client, "api/Block/DownloadBlockReport"));
        Assert.Contains("Street 2", await ReportAsync(client, $"api/BlockStreet/DownloadBlockStreetReport?blockId={block.Result.Id}"));

        Assert.True((await PutAsync<bool>(client, $"api/Block/UpdateBlock/{block.Result.Id}", new { Code = code, Name = "Renamed", SortOrder = 2, IsActive = true })).Result);
        Assert.Equal("Renamed", (await client.GetAsync<GetBlockResDto>($"api/Block/GetBlockById?id={block.Result.Id}")).Result!.Name);
        Assert.True((await DeleteAsync(client, $"api/BlockStreet/DeleteBlockStreet/{street.Result.Id}")).Result);
        // The street is deleted before its block, and the block then reads as Not Found.
        Assert.True((await DeleteAsync(client, $"api/Block/DeleteBlock/{block.Result.Id}")).Result);
        Assert.Equal("Not Found", (await client.GetAsync<GetBlockResDto>($"api/Block/GetBlockById?id={block.Result.Id}")).Message);
    }

    [Fact]
    public async Task Maps_NewCurrentVersionReplacesTheCurrentOne()
    {
        var client = await api.SignedInClientAsync();
        var map = await client.PostAsync<CreateMapResDto>("api/Map/CreateMap", new { Name = Unique("Map"), Notes = "phase 1" });
        var first = await client.PostAsync<CreateMapVersionResDto>("api/MapVersion/CreateMapVersion", new { MapId = map.Result!.Id, VersionNo = 1, IsCurrent = true });
        // Both versions of the map are created as current, but only the second may remain current
        // afterwards.
        var second = await client.PostAsync<CreateMapVersionResDto>("api/MapVersion/CreateMapVersion", new { MapId = map.Result.Id, VersionNo = 2, IsCurrent = true });
        // A version for a missing map is refused.
        Assert.False((await client.PostAsync<CreateMapVersionResDto>("api/MapVersion/CreateMapVersion", new { MapId = 999999 })).IsSuccess);

        // Single on the isCurrent filter checks that exactly one version of the map is current.
        var versions = await client.GetAsync<ResponseListDto<GetMapVersionListResDto>>($"api/MapVersion/GetMapVersions?mapId={map.Result.Id}&isCurrent=true");
        Assert.Equal(second.Result!.Id, versions.Result!.Items.Single().Id);
        Assert.Equal(map.Result.Name, (await client.GetAsync<GetMapVersionResDto>($"api/MapVersion/GetMapVersionById?id={first.Result!.Id}")).Result!.MapName);
        Assert.True((await PutAsync<bool>(client, $"api/Map/UpdateMap/{map.Result.Id}", new { Name = map.Result.Name, Notes = "phase 2", IsActive = true })).Result);
        // The map report in csv format must contain the updated notes.
        Assert.Contains("phase 2", await ReportAsync(client, "api/Map/DownloadMapReport?format=csv", "text/csv"));
        Assert.Single((await client.GetAsync<ResponseListDto<GetMapListResDto>>($"api/Map/GetMaps?keyword={map.Result.Name}")).Result!.Items);

        // The current version moved to another map replaces that map's current version.
        var other = await client.PostAsync<CreateMapResDto>("api/Map/CreateMap", new { Name = Unique("Map") });
        // The other map gets a current version of its own first, so the moved version has one to
        // replace.
        await client.PostAsync<CreateMapVersionResDto>("api/MapVersion/CreateMapVersion", new { MapId = other.Result!.Id, VersionNo = 1, IsCurrent = true });
        Assert.True((await PutAsync<bool>(client, $"api/MapVersion/UpdateMapVersion/{second.Result.Id}", new { MapId = other.Result.Id, VersionNo = 2, IsCurrent = true, IsActive = true })).Result);
        var otherCurrent = await client.GetAsync<ResponseListDto<GetMapVersionListResDto>>($"api/MapVersion/GetMapVersions?mapId={other.Result.Id}&isCurrent=true");
        Assert.Equal(second.Result.Id, otherCurrent.Result!.Items.Single().Id);
        // Version 1 still belongs to the first map and is deleted before the map itself.
        Assert.True((await DeleteAsync(client, $"api/MapVersion/DeleteMapVersion/{first.Result.Id}")).Result);
        Assert.True((await DeleteAsync(client, $"api/Map/DeleteMap/{map.Result.Id}")).Result);
    }

    [Fact]
    public async Task PlotSizes_DuplicateNameRefused_ListCountsFiles_Report()
    {
        var client = await api.SignedInClientAsync();
        // The 100000 price is not checked here. It exists only so a plot file can be created for
        // the size.
        var sizeId = await SizeWithPriceAsync(client, 100000);
        var name = (await client.GetAsync<GetPlotSizeResDto>($"api/PlotSize/GetPlotSizeById?id={sizeId}")).Result!.Name;
        await CreatePlotFileAsync(client, sizeId);

        // A name that is already taken is refused even when no other fields are sent.
        Assert.Equal($"Plot size with name '{name}' already exists.", (await client.PostAsync<CreatePlotSizeResDto>("api/PlotSize/CreatePlotSize", new { Name = name })).Message);
        // FilesCount in the list counts the one plot file just created for this size.
        Assert.Equal(1, (await client.GetAsync<ResponseListDto<GetPlotSizeListResDto>>($"api/PlotSize/GetPlotSizes?id={sizeId}")).Result!.Items.Single().FilesCount);
        Assert.True((await PutAsync<bool>(client, $"api/PlotSize/UpdatePlotSize/{sizeId}", new { Name = name, Marla = 7, IsActive = true })).Result);
        Assert.Contains(name!, await ReportAsync(client, "api/PlotSize/DownloadPlotSizeReport"));
        Assert.True((await DeleteAsync(client, $"api/PlotSize/DeletePlotSize/{sizeId}")).Result);
    }

    [Fact]
    public async Task BasePriceRules_NewActiveRuleDeactivatesTheOther_SamePriceReactivates()
    {
        var client = await api.SignedInClientAsync();
        var sizeId = await SizeWithPriceAsync(client, 100000);
        // A second active rule for the same size and use type turns the first off, leaving only
        // the 120000 rule active.
        var second = await client.PostAsync<CreateBasePriceRuleResDto>("api/BasePriceRule/CreateBasePriceRule", new { BasePrice = 120000, PlotSizeId = sizeId, PlotUseTypeId = 1 });

        // Because of Single, every price check also asserts that exactly one rule is active for
        // the size.
        async Task<decimal> ActivePrice() => (await client.GetAsync<ResponseListDto<GetBasePriceRuleListResDto>>($"api/BasePriceRule/GetBasePriceRules?plotSizeId={sizeId}&isActive=true")).Result!.Items.Single().BasePrice;
        Assert.Equal(120000, await ActivePrice());
        // Posting the existing price 100000 again reactivates that rule instead of adding one, and
        // 120000 is no longer the active price.
        var again = await client.PostAsync<CreateBasePriceRuleResDto>("api/BasePriceRule/CreateBasePriceRule", new { BasePrice = 100000, PlotSizeId = sizeId, PlotUseTypeId = 1 });
        Assert.Equal("Existing rule with same price found and activated.", again.Message);
        Assert.Equal(100000, await ActivePrice());
        // An inactive rule at 150000 is stored once, and the identical second request is refused.
        // Neither request changes the active price.
        var inactive = new { BasePrice = 150000, PlotSizeId = sizeId, PlotUseTypeId = 1, IsActive = false };
        await client.PostAsync<CreateBasePriceRuleResDto>("api/BasePriceRule/CreateBasePriceRule", inactive);
        Assert.Equal("Rule with same price already exists.", (await client.PostAsync<CreateBasePriceRuleResDto>("api/BasePriceRule/CreateBasePriceRule", inactive)).Message);
        Assert.Equal(100000, await ActivePrice());

        Assert.Equal("Residential", (await client.GetAsync<GetBasePriceRuleResDto>($"api/BasePriceRule/GetBasePriceRuleById?id={second.Result!.Id}")).Result!.PlotUseTypeName);
        // The report filtered by this size must then contain the updated price 130000.
        Assert.True((await PutAsync<bool>(client, $"api/BasePriceRule/UpdateBasePriceRule/{second.Result.Id}", new { BasePrice = 130000, PlotSizeId = sizeId, PlotUseTypeId = 1 })).Result);
        Assert.Contains("130000", await ReportAsync(client, $"api/BasePriceRule/DownloadBasePriceRuleReport?plotSizeId={sizeId}"));
        Assert.True((await DeleteAsync(client, $"api/BasePriceRule/DeleteBasePriceRule/{second.Result.Id}")).Result);
    }

    [Fact]
    public async Task PremiumRules_CreateReadUpdateDeleteAndReport()
    {
        var client = await api.SignedInClientAsync();
        // Premium mode 2 reads back as Fixed Amount and feature type 3 as Main Boulevard.
        var rule = await client.PostAsync<CreatePremiumRuleResDto>("api/PremiumRule/CreatePremiumRule", new { PremiumModeId = 2, FeatureTypeId = 3, Value = 7777 });
        var read = await client.GetAsync<GetPremiumRuleResDto>($"api/PremiumRule/GetPremiumRuleById?id={rule.Result!.Id}");
        Assert.Equal(("Fixed Amount", "Main Boulevard"), (read.Result!.PremiumModeName, read.Result.FeatureTypeName));

        // The update also sets IsActive false, so the rule still appears in the feature-type
        // report but not in the active list.
        Assert.True((await PutAsync<bool>(client, $"api/PremiumRule/UpdatePremiumRule/{rule.Result.Id}", new { PremiumModeId = 2, FeatureTypeId = 3, Value = 8888, IsActive = false })).Result);
        Assert.Contains("8888", await ReportAsync(client, "api/PremiumRule/DownloadPremiumRuleReport?featureTypeId=3"));
        // The active list is read 100 rows at a time and must not contain this rule.
        Assert.DoesNotContain((await client.GetAsync<ResponseListDto<GetPremiumRuleListResDto>>("api/PremiumRule/GetPremiumRules?isActive=true&pageSize=100")).Result!.Items, r => r.Id == rule.Result.Id);
        Assert.True((await DeleteAsync(client, $"api/PremiumRule/DeletePremiumRule/{rule.Result.Id}")).Result);
    }

    [Fact]
    public async Task PaymentPlanConfigs_DuplicateCodeRefused_UpdateAndDelete()
    {
        var client = await api.SignedInClientAsync();
        var code = Unique("PP");
        // An anonymous object, so the update can reuse it through a with expression. Posting it
        // twice shows that codes are unique.
        var plan = new { Code = code, Name = "Quarterly", YearsDuration = 2, FrequencyUnit = "Quarter", TotalInstallments = 8, DownPaymentPercentage = 20 };
        var created = await client.PostAsync<CreatePaymentPlanConfigResDto>("api/PaymentPlanConfig/CreatePaymentPlanConfig", plan);
        Assert.True(created.IsSuccess, created.Message);
        Assert.False((await client.PostAsync<CreatePaymentPlanConfigResDto>("api/PaymentPlanConfig/CreatePaymentPlanConfig", plan)).IsSuccess);

        Assert.True((await PutAsync<bool>(client, $"api/PaymentPlanConfig/UpdatePaymentPlanConfig/{created.Result!.Id}", plan with { Name = "Yearly" })).Result);
        Assert.Equal("Yearly", (await client.GetAsync<GetPaymentPlanConfigResDto>($"api/PaymentPlanConfig/GetPaymentPlanConfigById?id={created.Result.Id}")).Result!.Name);
        Assert.Single((await client.GetAsync<ResponseListDto<GetPaymentPlanConfigListResDto>>($"api/PaymentPlanConfig/GetPaymentPlanConfigs?keyword={code}")).Result!.Items);
        Assert.True((await DeleteAsync(client, $"api/PaymentPlanConfig/DeletePaymentPlanConfig/{created.Result.Id}")).Result);
    }

    [Fact]
    public async Task PlotFiles_PricedFromRules_ListedUpdatedReportedDeleted()
    {
        var client = await api.SignedInClientAsync();
        // Mode 1 (Percentage) at 10 applies to feature 1 (Corner), and mode 2 (Fixed Amount) at
        // 5000 applies to feature 2 (Park Facing).
        await client.PostAsync<object>("api/PremiumRule/CreatePremiumRule", new { PremiumModeId = 1, FeatureTypeId = 1, Value = 10 });
        await client.PostAsync<object>("api/PremiumRule/CreatePremiumRule", new { PremiumModeId = 2, FeatureTypeId = 2, Value = 5000 });
        var sizeId = await SizeWithPriceAsync(client, 200000);
        // Features [1, 2, 2, 0] attach only two types, because the repeated 2 and the 0 are
        // dropped.
        var file = await CreatePlotFileAsync(client, sizeId, features: [1, 2, 2, 0]);
        Assert.Equal(2, file.Result!.AttachedFeatureTypes.Count);

        // 10 % of the base price for the corner plus 5000 fixed for the park view.
        var pricing = (await client.GetAsync<GetPlotFileResDto>($"api/PlotFile/GetPlotFileById?id={file.Result.Id}")).Result!.Pricing!;
        // With a base price of 200000, 10 % gives 20000, plus 5000 makes a 25000 premium and a
        // 225000 total.
        Assert.Equal((200000m, 25000m, 225000m), (pricing.BasePrice, pricing.TotalPremiumAmount, pricing.TotalPrice));
        Assert.Equal($"Plot file with application form number '{file.Result.ApplicationFormNo}' already exists.", (await CreatePlotFileAsync(client, sizeId, file.Result.ApplicationFormNo)).Message);
        // Use type 2 has no base price rule for this size, so creation is refused with this
        // message.
        var noRule = await client.PostAsync<CreatePlotFileResDto>("api/PlotFile/CreatePlotFile", new { ApplicationFormNo = Unique("AF"), Notes = "n", StatusId = 1, PlotSizeId = sizeId, PlotUseTypeId = 2 });
        Assert.Equal("No active base price rule found for the selected plot size and plot use type.", noRule.Message);

        var listed = await client.GetAsync<ResponseListDto<GetPlotFileListResDto>>($"api/PlotFile/GetPlotFiles?keyword={file.Result.ApplicationFormNo}&statusId=1");
        Assert.Equal(225000m, listed.Result!.Items.Single().Pricing!.TotalPrice);
        Assert.Contains("225000", await ReportAsync(client, $"api/PlotFile/DownloadPlotFileReport?keyword={file.Result.ApplicationFormNo}"));

        // The update keeps only feature 2, so the premium falls to the fixed 5000 and the total to
        // 205000.
        var update = new { ApplicationFormNo = file.Result.ApplicationFormNo, Notes = "n", StatusId = 1, PlotSizeId = sizeId, PlotUseTypeId = 1, IsActive = true, FeatureTypeIds = new[] { 2 } };
        Assert.True((await PutAsync<bool>(client, $"api/PlotFile/UpdatePlotFile/{file.Result.Id}", update)).Result);
        Assert.Equal(205000m, (await client.GetAsync<GetPlotFileResDto>($"api/PlotFile/GetPlotFileById?id={file.Result.Id}")).Result!.Pricing!.TotalPrice);
        Assert.True((await DeleteAsync(client, $"api/PlotFile/DeletePlotFile/{file.Result.Id}")).Result);
        // Deleting the same file again reports Not Found.
        Assert.Equal("Not Found", (await DeleteAsync(client, $"api/PlotFile/DeletePlotFile/{file.Result.Id}")).Message);
    }

    [Fact]
    public async Task PlotFiles_ReserveAndRelease_RefuseUnknownIds()
    {
        var client = await api.SignedInClientAsync();
        var file = await CreatePlotFileAsync(client, await SizeWithPriceAsync(client, 100000));
        // Status reads the file's current status name afresh on each call.
        async Task<string?> Status() => (await client.GetAsync<GetPlotFileResDto>($"api/PlotFile/GetPlotFileById?id={file.Result!.Id}")).Result!.StatusName;

        // Reserve and release take a JSON array of plot file ids, moving status 1 Available to 2
        // Reserved and back.
        Assert.True((await client.PostAsync<bool>("api/PlotFile/ReservePlotFiles", new[] { file.Result!.Id })).Result);
        Assert.Equal("Reserved", await Status());
        // A batch holding one unknown id is refused, and the message lists the missing ids, here
        // 999999.
        Assert.Equal("One or more plot file IDs were not found: 999999.", (await client.PostAsync<bool>("api/PlotFile/ReservePlotFiles", new[] { file.Result.Id, 999999 })).Message);
        Assert.True((await client.PostAsync<bool>("api/PlotFile/ReleasePlotFiles", new[] { file.Result.Id })).Result);
        Assert.Equal("Available", await Status());
    }

    [Fact]
    public async Task PlotFiles_DeleteRefusedWhileARequestIsPending()
    {
        var client = await api.SignedInClientAsync();
        var file = await CreatePlotFileAsync(client, await SizeWithPriceAsync(client, 100000));
        // A refund request for the file is created and left pending, and its reply is not checked.
        await client.PostAsync<object>("api/PlotFileRefundRequest/Create", new { PlotFileId = file.Result!.Id, RefundReason = "r", RequestRemarks = "r" });

        Assert.StartsWith("Cannot delete this plot file.", (await DeleteAsync(client, $"api/PlotFile/DeletePlotFile/{file.Result.Id}")).Message);
    }

    [Fact]
    public async Task FilesForMerge_NewBookingVouchersCountAsUnpaid()
    {
        var client = await api.SignedInClientAsync();
        var file = await CreatePlotFileAsync(client, await SizeWithPriceAsync(client, 200000));
        var plan = await client.PostAsync<CreatePaymentPlanConfigResDto>("api/PaymentPlanConfig/CreatePaymentPlanConfig",
            new { Code = Unique("PP"), Name = "Quarterly", YearsDuration = 2, FrequencyUnit = "Quarter", TotalInstallments = 8, DownPaymentPercentage = 20 });
        var customer = new Customer { FirstName = "Ali", LastName = "Khan" };
        // The customer is added straight through the repository in its own service scope instead
        // of over HTTP. Its Id is read after Add and used for the booking.
        using (var scope = api.Services.CreateScope())
            await scope.ServiceProvider.GetRequiredService<IRepository<Customer>>().Add(customer);
        var booking = await client.PostAsync<object>("api/Booking/CreateBooking", new
        {
            BookingNo = Unique("BK"), BookingDate = DateTime.UtcNow, InstallmentStartDate = DateTime.UtcNow.AddMonths(1), SizeBasePrice = 200000,
            GrossPrice = 200000, NetSalePrice = 200000, BookingStatusId = 1, PlotFileId = file.Result!.Id, PaymentPlanId = plan.Result!.Id, CustomerIds = new[] { customer.Id }
        });
        Assert.True(booking.IsSuccess, booking.Message);

        var payment = (await client.GetAsync<List<PlotFileForMergeResDto>>($"api/PlotFile/GetPlotFilesForMergeByCustomer?customerId={customer.Id}")).Result!.Single().PaymentDetails!;
        // Nothing is paid yet: 9 vouchers are unpaid, one more than the plan's 8 installments, and
        // they total 200000, the booking's net sale price.
        Assert.Equal((0, 9, 200000m), (payment.PaidCount, payment.UnpaidCount, payment.UnpaidAmount));
        // The first voucher's number is searched in the voucher list and the voucher is also read
        // by id; both must report it unpaid.
        var vouchers = await client.GetAsync<ResponseListDto<GetVoucherListResDto>>($"api/Voucher/GetVouchers?keyword={payment.Vouchers[0].VoucherNo}");
        Assert.False(vouchers.Result!.Items.Single().IsPaid);
        Assert.False((await client.GetAsync<GetVoucherResDto>($"api/Voucher/GetVoucherById?id={payment.Vouchers[0].Id}")).Result!.IsPaid);
        // The voucher counts of the upcoming installments chart, summed over all periods, must
        // equal this booking's voucher count.
        Assert.Equal(payment.Vouchers.Count, (await client.GetAsync<UpcomingInstallmentsChartDto>("api/EsmDashboard/GetUpcomingInstallmentsChart")).Result!.Periods.Sum(p => p.VoucherCount));
    }

    [Fact]
    public async Task Lookups_FixedListsAreSeeded_SearchableLookupsFilter()
    {
        var client = await api.SignedInClientAsync();
        // The fixed lookups are only checked for being non-empty, so one DTO type serves all five.
        foreach (var lookup in new[] { "GetFeatureTypes", "GetVoucherTypes", "GetVoucherStatuses", "GetPlotFileStatuses", "GetPlotUseTypes" })
            Assert.NotEmpty((await client.GetAsync<List<VoucherStatusLookupResDto>>($"api/Lookup/{lookup}")).Result!);

        var code = Unique("L");
        var block = await client.PostAsync<CreateBlockResDto>("api/Block/CreateBlock", new { Code = code, Name = code });
        await client.PostAsync<object>("api/BlockStreet/CreateBlockStreet", new { BlockId = block.Result!.Id, Name = "Lane" });
        var file = await CreatePlotFileAsync(client, await SizeWithPriceAsync(client, 100000));
        Assert.Equal(code, (await client.GetAsync<List<BlockLookupResDto>>($"api/EsmSearchableLookup/GetBlocksLookup?search={code}")).Result!.Single().Code);
        // Searching the street lookup by the block code finds Lane, so that lookup also matches on
        // the block's code.
        Assert.Equal("Lane", (await client.GetAsync<List<BlockStreetLookupResDto>>($"api/EsmSearchableLookup/GetBlockStreetsLookup?search={code}")).Result!.Single().Name);
        Assert.Single((await client.GetAsync<List<PlotFileLookupResDto>>($"api/EsmSearchableLookup/GetPlotFilesLookup?search={file.Result!.ApplicationFormNo}")).Result!);
        // A search text matching no plan returns an empty list rather than a failure.
        Assert.Empty((await client.GetAsync<List<PaymentPlanLookupResDto>>("api/EsmSearchableLookup/GetPaymentPlansLookup?search=no-such-plan")).Result!);
    }

    [Fact]
    public async Task Lands_CreateListUpdateDelete()
    {
        var client = await api.SignedInClientAsync();
        var name = Unique("Khasra");
        // The unique name later serves as the list keyword.
        var land = await client.PostAsync<CreateLandResDto>("api/Land/CreateLand", new { Name = name, URL = "https://registry.test/1" });
        Assert.Single((await client.GetAsync<ResponseListDto<GetLandListResponseDto>>($"api/Land/GetLands?keyword={name}")).Result!.Items);

        Assert.True((await PutAsync<bool>(client, $"api/Land/UpdateLand/{land.Result!.Id}", new { Name = name + "A", URL = "u", IsActive = true })).Result);
        Assert.Equal(name + "A", (await client.GetAsync<GetLandResponseDto>($"api/Land/GetLandById?id={land.Result.Id}")).Result!.Name);
        Assert.True((await DeleteAsync(client, $"api/Land/DeleteLand/{land.Result.Id}")).Result);
        // After deletion, reading the land by id answers Not Found.
        Assert.Equal("Not Found", (await client.GetAsync<GetLandResponseDto>($"api/Land/GetLandById?id={land.Result.Id}")).Message);
    }

    [Fact]
    public async Task Dashboard_CountsAndPieCharts()
    {
        var client = await api.SignedInClientAsync();
        // Creating a plot file first guarantees TotalFiles is above zero. The pie charts must then
        // include slices labelled with the seeded Available status and Residential use.
        await CreatePlotFileAsync(client, await SizeWithPriceAsync(client, 100000));

        Assert.True((await client.GetAsync<EsmDashboardCountsDto>("api/EsmDashboard/GetDashboardCounts")).Result!.TotalFiles > 0);
        var pies = (await client.GetAsync<EsmDashboardPieChartsDto>("api/EsmDashboard/GetDashboardPieCharts")).Result!;
        Assert.Contains(pies.ByPlotFileStatus, s => s.Label == "Available");
        Assert.Contains(pies.ByPlotUseType, s => s.Label == "Residential");
    }
}
