/*
 * Exercises the sales side of the API end to end over HTTP, using one signed-in client per test
 * against the shared ApiFactory fixture. Private helpers build the prerequisites in a fixed order:
 * a payment plan, then customers, a plot size with its base price rule and a plot file, and
 * finally a booking on them. Each fact then drives one workflow and reads the results back through
 * the GET endpoints. The workflows are direct bookings, booking requests, dealers, allocations,
 * vouchers and discount, merge, refund and transfer requests. Every generated identifier comes
 * from CrmHttp.Unique, so tests sharing the fixture's database do not collide on booking numbers,
 * codes or emails.
 */
using System.Net.Http.Json;
using PribeVik.Application.Crm.Services.Customers.Dtos;
using PribeVik.Application.Esm.Services.Bookings.Dtos;
using PribeVik.Application.Esm.Services.Dealers.Dtos;
using PribeVik.Application.Esm.Services.PaymentPlanConfigs.Dtos;
using PribeVik.Application.Esm.Services.PlotFileBookingRequests.Dtos;
using PribeVik.Application.Esm.Services.PlotFileDiscountRequests.Dtos;
using PribeVik.Application.Esm.Services.PlotFileMergeRequests.Dtos;
using PribeVik.Application.Esm.Services.PlotFileRefundRequests.Dtos;
using PribeVik.Application.Esm.Services.PlotFileTransferRequests.Dtos;
using PribeVik.Application.Esm.Services.PlotFileUserAllocations.Dtos;
using PribeVik.Application.Esm.Services.PlotFiles.Dtos;
using PribeVik.Application.Esm.Services.PlotSizes.Dtos;
using PribeVik.Application.Esm.Services.Vouchers.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Tests.Crm;

namespace PribeVik.Tests.Esm;

/// <summary>
/// Bookings, booking requests, dealers, vouchers, allocations and plot-file requests through HTTP. Every booking
/// here uses a plan of 20% down and 3 quarterly installments; seeded voucher status 2 is Paid.
/// </summary>
public class SalesTests(ApiFactory api) : IClassFixture<ApiFactory>
{
    /// <summary>
    /// Creates a customer through the form endpoint and returns its id. The same unique value
    /// serves as the CNIC and as the first-name suffix, so repeated calls never clash.
    /// </summary>
    private async Task<long> CustomerAsync(HttpClient client)
    {
        // Reused below for both CNIC and name, so one value keeps the customer unique on both.
        var cnic = CrmHttp.Unique();
        var created = await client.SendAsync<CreateCustomerResDto>(HttpMethod.Post, "api/Customer/CreateCustomer",
            CrmHttp.Form(new { FirstName = "Owner" + cnic, LastName = "Khan", CNIC = cnic, CustomerTypeId = 1 }));
        // The null-forgiving access makes a failed creation surface as an exception rather than a
        // zero id.
        return created.Result!.Id;
    }

    /// <summary>A plot file (Corner feature) on a new 5 marla size priced 1,000,000 for Residential use.</summary>
    private static async Task<long> PlotFileAsync(HttpClient client)
    {
        var size = await client.PostAsync<CreatePlotSizeResDto>("api/PlotSize/CreatePlotSize", new { Name = CrmHttp.Unique(), Marla = 5 });
        // The rule's 1,000,000 for this size and use type 1 is what the detail form test later
        // reads back as PlotBasePrice.
        await client.PostAsync<object>("api/BasePriceRule/CreateBasePriceRule", new { BasePrice = 1_000_000, PlotSizeId = size.Result!.Id, PlotUseTypeId = 1 });
        // The plot file carries feature type 1, the feature the premium rule in the detail form
        // test targets. StatusId 1 is the status that reads back as Available in the refund test.
        var file = await client.PostAsync<CreatePlotFileResDto>("api/PlotFile/CreatePlotFile",
            new { ApplicationFormNo = CrmHttp.Unique(), Notes = "n", StatusId = 1, PlotSizeId = size.Result.Id, PlotUseTypeId = 1, FeatureTypeIds = new[] { 1 } });
        return file.Result!.Id;
    }

    /// <summary>
    /// Builds a booking payload priced as base 1,000,000 plus premium 100,000, giving gross and net
    /// of 1,100,000. The optional bookingNo lets tests resend a number already in use to provoke
    /// the duplicate check. The anonymous object serves both CreateBooking and the booking request
    /// endpoints.
    /// </summary>
    private static object BookingBody(long plotFileId, long planId, long[] customerIds, string? bookingNo = null) => new
    {
        BookingNo = bookingNo ?? CrmHttp.Unique(), BookingDate = new DateTime(2025, 1, 10), InstallmentStartDate = new DateTime(2025, 1, 31),
        SizeBasePrice = 1_000_000, PremiumAmount = 100_000, GrossPrice = 1_100_000, NetSalePrice = 1_100_000,
        BookingStatusId = 1, PlotFileId = plotFileId, PaymentPlanId = planId, CustomerIds = customerIds
    };

    /// <summary>
    /// Signs in and creates the standard plan of one year, three quarterly installments and 20%
    /// down that most tests book against.
    /// </summary>
    private async Task<(HttpClient Client, long PlanId)> SetupAsync()
    {
        var client = await api.SignedInClientAsync();
        var plan = await client.PostAsync<CreatePaymentPlanConfigResDto>("api/PaymentPlanConfig/CreatePaymentPlanConfig",
            new { Code = CrmHttp.Unique(), Name = "Plan", YearsDuration = 1, TotalInstallments = 3, FrequencyUnit = "Quarter", DownPaymentPercentage = 20 });
        // Returns the client too, so every later call in the test runs under the same signed-in
        // session.
        return (client, plan.Result!.Id);
    }

    /// <summary>A booking of a new plot file for new customers; returns the plot file and booking ids.</summary>
    private async Task<(long PlotFileId, long BookingId, long[] Owners)> BookAsync(HttpClient client, long planId, int owners = 1)
    {
        // One new customer per requested owner; their order decides who becomes Primary.
        var customers = new long[owners];
        for (var i = 0; i < owners; i++) customers[i] = await CustomerAsync(client);
        var plotFileId = await PlotFileAsync(client);
        var booking = await client.PostAsync<CreateBookingResDto>("api/Booking/CreateBooking", BookingBody(plotFileId, planId, customers));
        // Fails the test right here, with the server's message, instead of on a null Result
        // further on.
        Assert.True(booking.IsSuccess, booking.Message);
        return (plotFileId, booking.Result!.Id, customers);
    }

    /// <summary>
    /// Returns the booking's vouchers in the order the server lists them. The assertions below
    /// expect due-date order: down payment first, then installments.
    /// </summary>
    private static async Task<List<GetVoucherListResDto>> VouchersAsync(HttpClient client, long bookingId)
        => (await client.GetAsync<List<GetVoucherListResDto>>($"api/Voucher/GetVouchersByBookingId?bookingId={bookingId}")).Result!;

    /// <summary>
    /// Reads only the plot file's status name, which merge and refund approvals are expected to
    /// change.
    /// </summary>
    private static async Task<string?> PlotFileStatusAsync(HttpClient client, long id)
        => (await client.GetAsync<GetPlotFileResDto>($"api/PlotFile/GetPlotFileById?id={id}")).Result!.StatusName;

    [Fact]
    public async Task Booking_ForTwoOwners_MakesDownPaymentAndRoundedQuarterlyInstallments()
    {
        // Uses the standard plan: 20% down and three quarterly installments.
        var (client, planId) = await SetupAsync();
        // Two owners are needed so the 50/50 split and the Primary/Joint roles can be checked.
        var (_, bookingId, owners) = await BookAsync(client, planId, 2);

        // 20% of 1,100,000 down; 880,000 over 3 rounds to 293,500 each, the last takes the -500 difference.
        var vouchers = await VouchersAsync(client, bookingId);
        // Traced: 1,100,000 × 20% = 220,000 down, leaving 880,000. Two installments of 293,500
        // make 587,000, so the last is 880,000 − 587,000 = 293,000.
        Assert.Equal([220_000m, 293_500m, 293_500m, 293_000m], vouchers.Select(v => v.Amount));
        // The down payment falls due on the installment start date. Installments follow three, six
        // and nine months later, each landing on the last day of its month.
        Assert.Equal([new DateTime(2025, 1, 31), new(2025, 4, 30), new(2025, 7, 31), new(2025, 10, 31)], vouchers.Select(v => v.DueDate));
        Assert.Equal(["DownPayment", "Installment"], vouchers.Select(v => v.VoucherTypeName).Distinct());
        Assert.All(vouchers, v => Assert.False(v.IsPaid));

        var read = (await client.GetAsync<GetBookingResDto>($"api/Booking/GetBookingById?id={bookingId}")).Result!;
        // Equal shares split 100 across the two owners; the first customer id given becomes
        // Primary and the other Joint.
        Assert.Equal([(owners[0], "Primary", 50m), (owners[1], "Joint", 50m)], read.Customers!.Select(c => (c.CustomerId, c.OwnershipRoleName, c.SharePct)));
        var list = await client.GetAsync<ResponseListDto<GetBookingListResDto>>($"api/Booking/GetBookings?plotFileId={read.PlotFileId}");
        // The four amounts sum to 220,000 + 293,500 + 293,500 + 293,000 = 1,100,000, all unpaid.
        Assert.Equal(1_100_000m, list.Result!.Items.Single().PaidUnpaidSummary!.TotalUnpaid);
        var customer = (await client.GetAsync<GetCustomerResDto>($"api/Customer/GetCustomerById?id={owners[1]}")).Result!;
        // The joint owner, not only the primary one, sees the booking among their purchased
        // bookings.
        Assert.Equal(bookingId, Assert.Single(customer.PurchasedBookings).BookingId);
    }

    [Fact]
    public async Task Booking_InstallmentsRoundedUpPastTheLast_SumToTheNetPrice()
    {
        // Builds its own monthly plan rather than calling SetupAsync, to exercise rounding over 12
        // installments.
        var client = await api.SignedInClientAsync();
        var plan = await client.PostAsync<CreatePaymentPlanConfigResDto>("api/PaymentPlanConfig/CreatePaymentPlanConfig",
            new { Code = CrmHttp.Unique(), Name = "Monthly", YearsDuration = 1, TotalInstallments = 12, FrequencyUnit = "Month", DownPaymentPercentage = 20 });
        // Net price 12,500 with no premium, so the 20% down payment is 2,500 and 10,000 remains to
        // spread.
        var booking = await client.PostAsync<CreateBookingResDto>("api/Booking/CreateBooking", new
        {
            BookingNo = CrmHttp.Unique(), BookingDate = new DateTime(2025, 1, 10), InstallmentStartDate = new DateTime(2025, 1, 31), SizeBasePrice = 12_500,
            GrossPrice = 12_500, NetSalePrice = 12_500, BookingStatusId = 1, PlotFileId = await PlotFileAsync(client), PaymentPlanId = plan.Result!.Id, CustomerIds = new[] { await CustomerAsync(client) }
        });

        // 10,000 over 12 rounds to 1,000 each; the 2,000 excess takes the last two installments to nothing.
        var vouchers = await VouchersAsync(client, booking.Result!.Id);
        // Eleven vouchers in total: 2,500 plus ten of 1,000 make exactly 12,500. The two
        // installments whose share was used up get no voucher at all.
        Assert.Equal([2_500m, .. Enumerable.Repeat(1_000m, 10)], vouchers.Select(v => v.Amount));
    }

    [Fact]
    public async Task Booking_ListingReportAndDetailForm_DetailFormPricesThePremiumRule()
    {
        // The premium rule created next must exist before the booking, so the detail form can
        // price it.
        var (client, planId) = await SetupAsync();
        // A rule of value 10 on feature type 1 yields 100,000 on the 1,000,000 base, i.e. ten
        // percent.
        await client.PostAsync<object>("api/PremiumRule/CreatePremiumRule", new { PremiumModeId = 1, FeatureTypeId = 1, Value = 10 });
        var (_, bookingId, _) = await BookAsync(client, planId);
        var bookingNo = (await client.GetAsync<GetBookingResDto>($"api/Booking/GetBookingById?id={bookingId}")).Result!.BookingNo!;

        // Read as plain text only to confirm the new booking number appears in the report.
        var listing = await client.GetAsync("api/Booking/DownloadBookingReport?format=excel");
        Assert.Contains(bookingNo, await listing.Content.ReadAsStringAsync());

        var form = await client.GetAsync($"api/Booking/DownloadBookingDetailForm?bookingId={bookingId}&format=pdf");
        Assert.Equal("application/pdf", form.Content.Headers.ContentType?.MediaType);
        var text = await form.Content.ReadAsStringAsync();
        var header = text[..text.IndexOf('\n')].TrimEnd('\r').Split('\t');
        var values = text[(text.IndexOf('\n') + 1)..].Split('\t');
        // Finds a column's value by the header's index and parses it with invariant culture. If
        // the name is missing, IndexOf returns −1 and the lookup throws.
        decimal Column(string name) => decimal.Parse(values[Array.IndexOf(header, name)], System.Globalization.CultureInfo.InvariantCulture);
        // PlotTotalPrice is base plus premium: 1,000,000 + 100,000 = 1,100,000.
        Assert.Equal((1_000_000m, 100_000m, 1_100_000m), (Column("PlotBasePrice"), Column("PlotTotalPremium"), Column("PlotTotalPrice")));
        // An unknown booking id yields an unsuccessful response rather than an empty form.
        Assert.False((await client.GetAsync<object>("api/Booking/DownloadBookingDetailForm?bookingId=999999&format=pdf")).IsSuccess);
    }

    [Fact]
    public async Task Booking_UpdateOwnersUpdateAndDelete_RefusesDuplicateNumberAndNoOwner()
    {
        var (client, planId) = await SetupAsync();
        var (plotFileId, bookingId, owners) = await BookAsync(client, planId);
        var other = await CustomerAsync(client);

        // The order of the ids sets the roles, so the previously sole owner is demoted to Joint.
        Assert.True((await client.PutAsync<bool>($"api/Booking/UpdateOwnerships/{bookingId}", new[] { other, owners[0] })).Result);
        var read = (await client.GetAsync<GetBookingResDto>($"api/Booking/GetBookingById?id={bookingId}")).Result!;
        Assert.Equal([(other, "Primary"), (owners[0], "Joint")], read.Customers!.Select(c => (c.CustomerId, c.OwnershipRoleName)));
        // An empty ownership list is refused with a message rather than clearing the owners.
        Assert.Equal("At least one customer is required for ownership.", (await client.PutAsync<bool>($"api/Booking/UpdateOwnerships/{bookingId}", Array.Empty<long>())).Message);

        // The number check applies across plot files: a different plot file with a taken number is
        // still refused.
        Assert.Equal($"Booking with booking number '{read.BookingNo}' already exists.",
            (await client.PostAsync<object>("api/Booking/CreateBooking", BookingBody(await PlotFileAsync(client), planId, owners, read.BookingNo))).Message);
        // Posted raw so the status code can be checked: an empty customer list is rejected as 400
        // before any service message.
        var noOwner = await client.PostAsJsonAsync("api/Booking/CreateBooking", BookingBody(await PlotFileAsync(client), planId, []));
        Assert.Equal(System.Net.HttpStatusCode.BadRequest, noOwner.StatusCode);

        // Updating with the booking's own number is allowed. Passing only the original owner
        // replaces the two ownerships set above.
        Assert.True((await client.PutAsync<bool>($"api/Booking/UpdateBooking/{bookingId}", BookingBody(plotFileId, planId, owners, read.BookingNo))).Result);
        Assert.Equal([owners[0]], (await client.GetAsync<GetBookingResDto>($"api/Booking/GetBookingById?id={bookingId}")).Result!.Customers!.Select(c => c.CustomerId));
        Assert.True((await client.DeleteJsonAsync($"api/Booking/DeleteBooking/{bookingId}")).Result);
        // After deletion the read returns the "Not Found" message.
        Assert.Equal("Not Found", (await client.GetAsync<GetBookingResDto>($"api/Booking/GetBookingById?id={bookingId}")).Message);
    }

    [Fact]
    public async Task BookingRequest_ApprovalCreatesTheBookingWithVouchers_RejectionDoesNot()
    {
        var (client, planId) = await SetupAsync();
        var customer = await CustomerAsync(client);
        // Both requests use the same customer but separate plot files, so approving one cannot
        // affect the other.
        var approved = await client.PostAsync<CreatePlotFileBookingRequestResDto>("api/PlotFileBookingRequest/Create", BookingBody(await PlotFileAsync(client), planId, [customer]));
        var rejected = await client.PostAsync<CreatePlotFileBookingRequestResDto>("api/PlotFileBookingRequest/Create", BookingBody(await PlotFileAsync(client), planId, [customer]));
        // Status 0 is pending; the asserts below show 1 as approved and 2 as rejected.
        Assert.Equal(0, approved.Result!.Status);

        Assert.True((await client.PostAsync<bool>($"api/PlotFileBookingRequest/Approve/{approved.Result.Id}", new { ApprovedRemarks = "ok" })).Result);
        Assert.True((await client.PostAsync<bool>($"api/PlotFileBookingRequest/Reject/{rejected.Result!.Id}", new { RejectedRemarks = "no" })).Result);
        // Only pending requests can be decided, so approving the rejected one fails with this
        // message.
        Assert.Equal("Request is not in Pending status.", (await client.PostAsync<bool>($"api/PlotFileBookingRequest/Approve/{rejected.Result.Id}", new { })).Message);

        var read = (await client.GetAsync<GetPlotFileBookingRequestResDto>($"api/PlotFileBookingRequest/GetById?id={approved.Result.Id}")).Result!;
        Assert.Equal((1, "ok"), (read.Status, read.ApprovedRemarks));
        // Approval creates a real booking with the same four vouchers as a direct booking under
        // this plan.
        Assert.Equal(4, (await VouchersAsync(client, read.BookingId!.Value)).Count);
        var rejectedRow = (await client.GetAsync<ResponseListDto<GetPlotFileBookingRequestListResDto>>($"api/PlotFileBookingRequest/GetList?status=2&plotFileId={rejected.Result.PlotFileId}")).Result!.Items.Single();
        // Filtered to status 2 and the rejected request's plot file; it never got a booking.
        Assert.Null(rejectedRow.BookingId);
    }

    [Fact]
    public async Task BookingRequest_WhoseNumberIsTaken_StaysPendingOnApproval()
    {
        var (client, planId) = await SetupAsync();
        var (_, bookingId, owners) = await BookAsync(client, planId);
        var bookingNo = (await client.GetAsync<GetBookingResDto>($"api/Booking/GetBookingById?id={bookingId}")).Result!.BookingNo;
        // The request may be created with a number already used by a booking; the clash surfaces
        // only at approval.
        var request = await client.PostAsync<CreatePlotFileBookingRequestResDto>("api/PlotFileBookingRequest/Create", BookingBody(await PlotFileAsync(client), planId, owners, bookingNo));

        // Approval fails with the same duplicate-number message as CreateBooking.
        Assert.Equal($"Booking with booking number '{bookingNo}' already exists.", (await client.PostAsync<bool>($"api/PlotFileBookingRequest/Approve/{request.Result!.Id}", new { })).Message);
        // A failed approval leaves the request pending (0), so it can still be handled later.
        Assert.Equal(0, (await client.GetAsync<GetPlotFileBookingRequestResDto>($"api/PlotFileBookingRequest/GetById?id={request.Result.Id}")).Result!.Status);
    }

    [Fact]
    public async Task Dealer_NeedsTheDealerRole_CreatesASignInUser_RefusesATakenEmail()
    {
        var client = await api.SignedInClientAsync();
        var email = $"dealer{CrmHttp.Unique()}@test.local";
        // The user fields create the dealer's sign-in account; the same email is reused on every
        // call.
        var fields = new { FirstName = "Dan", LastName = "Dealer", UserEmail = email, UserFirstName = "Dan", UserPassword = "Dealer@123" };
        // Each call rebuilds the form from the same fields. The first fails for a missing role,
        // the second succeeds and the third hits the taken email.
        Task<Response<CreateDealerResDto>> Create() => client.SendAsync<CreateDealerResDto>(HttpMethod.Post, "api/Dealer/CreateDealer", CrmHttp.Form(fields));

        // Relies on no Dealer role existing yet in the fixture's database when this test runs.
        Assert.Equal("Dealer role is not configured. Please contact administrator.", (await Create()).Message);
        Assert.True((await client.PostAsync<bool>("api/Role/CreateRole", new { RoleName = "Dealer", Permissions = Array.Empty<object>() })).IsSuccess);
        var withProgram = CrmHttp.Form(fields);
        // Adds a two-byte file part named tool.exe under ImageUrl, which the server refuses by
        // file type.
        withProgram.Add(new ByteArrayContent([0x4D, 0x5A]), "ImageUrl", "tool.exe");
        Assert.Equal("Invalid file type. Only image files are allowed.", (await client.SendAsync<CreateDealerResDto>(HttpMethod.Post, "api/Dealer/CreateDealer", withProgram)).Message);

        var dealer = await Create();
        Assert.True(dealer.IsSuccess, dealer.Message);
        Assert.Equal("A user with this email already exists. Please use a different email.", (await Create()).Message);
        // The created account can sign in with the given password and carries the Dealer role.
        Assert.Equal("Dealer", (await api.LoginAsync(email, "Dealer@123")).Result!.Role);

        var id = dealer.Result!.Id;
        Assert.Equal(email, (await client.GetAsync<GetDealerResDto>($"api/Dealer/GetDealerById?id={id}")).Result!.Users!.Single().Email);
        // A form update with only FirstName and IsActive; the keyword search and report below then
        // find the new name.
        Assert.True((await client.SendAsync<bool>(HttpMethod.Put, $"api/Dealer/UpdateDealer/{id}", CrmHttp.Form(new { FirstName = "Daniel", IsActive = true }))).Result);
        Assert.Single((await client.GetAsync<ResponseListDto<GetDealerListResDto>>("api/Dealer/GetDealers?keyword=Daniel")).Result!.Items);
        Assert.Contains("Daniel", await (await client.GetAsync("api/Dealer/DownloadDealerReport")).Content.ReadAsStringAsync());
        Assert.True((await client.DeleteJsonAsync($"api/Dealer/DeleteDealer/{id}")).Result);
        Assert.Equal("Not Found", (await client.GetAsync<GetDealerResDto>($"api/Dealer/GetDealerById?id={id}")).Message);
    }

    [Fact]
    public async Task Allocation_OfAPlotFileToAUser_ShowsInTheirOwnList()
    {
        var client = await api.SignedInClientAsync();
        // Creates an ordinary user and logs in once to learn its id, which the allocation refers
        // to.
        var email = await api.CreateUserAsync(client);
        var userId = (await api.LoginAsync(email, api.DefaultPassword)).Result!.Id;
        var plotFileId = await PlotFileAsync(client);

        // Property names are lower-case here, relying on the server's JSON binding to match them
        // to the DTO.
        var created = await client.PostAsync<PlotFileUserAllocationResDto>("api/PlotFileUserAllocation/Create", new { plotFileId, userId });
        Assert.Equal(email, created.Result!.UserEmail);
        // A plot file can be allocated to the same user only once.
        Assert.Equal("An allocation for this plot file and user already exists.", (await client.PostAsync<object>("api/PlotFileUserAllocation/Create", new { plotFileId, userId })).Message);
        Assert.Equal(created.Result.Id, (await client.GetAsync<PlotFileUserAllocationResDto>($"api/PlotFileUserAllocation/GetById?id={created.Result.Id}")).Result!.Id);
        Assert.Single((await client.GetAsync<List<PlotFileUserAllocationResDto>>($"api/PlotFileUserAllocation/GetByPlotFileId?plotFileId={plotFileId}")).Result!);
        Assert.Single((await client.GetAsync<ResponseListDto<PlotFileUserAllocationResDto>>($"api/PlotFileUserAllocation/GetList?userId={userId}")).Result!.Items);
        // A client signed in as the allocated user, so GetMyAllocations is scoped to that user.
        var user = await api.SignedInClientAsync(email);
        Assert.Equal(plotFileId, (await user.GetAsync<ResponseListDto<PlotFileUserAllocationResDto>>("api/PlotFileUserAllocation/GetMyAllocations")).Result!.Items.Single().PlotFileId);

        // Deactivating keeps the allocation but removes it from the isActive=true listing.
        Assert.True((await client.PutAsync<bool>($"api/PlotFileUserAllocation/Update/{created.Result.Id}", new { IsActive = false })).Result);
        Assert.Empty((await client.GetAsync<ResponseListDto<PlotFileUserAllocationResDto>>($"api/PlotFileUserAllocation/GetList?userId={userId}&isActive=true")).Result!.Items);
        Assert.True((await client.DeleteJsonAsync($"api/PlotFileUserAllocation/Delete/{created.Result.Id}")).Result);
    }

    [Fact]
    public async Task Voucher_MarkedPaid_CountsAsPaid_ThenDeleted()
    {
        var (client, planId) = await SetupAsync();
        var (_, bookingId, _) = await BookAsync(client, planId);
        // The first voucher is the down payment.
        var first = (await VouchersAsync(client, bookingId))[0];

        // Status 2 is Paid, as the class summary states.
        Assert.True((await client.PutAsync<bool>($"api/Voucher/UpdateVoucher/{first.Id}", new { VoucherStatusId = 2 })).Result);
        var read = (await client.GetAsync<GetVoucherResDto>($"api/Voucher/GetVoucherById?id={first.Id}")).Result!;
        // Setting the status alone is enough for IsPaid to read true.
        Assert.Equal(("Paid", true), (read.VoucherStatusName, read.IsPaid));
        Assert.Single((await client.GetAsync<ResponseListDto<GetVoucherListResDto>>($"api/Voucher/GetVouchers?bookingId={bookingId}&voucherStatusId=2")).Result!.Items);
        Assert.True((await client.DeleteJsonAsync($"api/Voucher/DeleteVoucher/{first.Id}")).Result);
        // Deleting one of the four vouchers leaves three.
        Assert.Equal(3, (await VouchersAsync(client, bookingId)).Count);
    }

    [Fact]
    public async Task DiscountRequest_ApprovalDiscountsThatInstallmentsVoucher()
    {
        var (client, planId) = await SetupAsync();
        var (plotFileId, bookingId, _) = await BookAsync(client, planId);
        // InstallmentNumber 2 targets the second voucher in due order, counting the down payment
        // as the first.
        var request = await client.PostAsync<CreatePlotFileDiscountRequestResDto>("api/PlotFileDiscountRequest/Create", new { plotFileId, InstallmentNumber = 2, DiscountAmount = 5000, DiscountReason = "loyal" });
        var other = await client.PostAsync<CreatePlotFileDiscountRequestResDto>("api/PlotFileDiscountRequest/Create", new { plotFileId, InstallmentNumber = 3, DiscountAmount = 1 });
        Assert.Equal("loyal", (await client.GetAsync<GetPlotFileDiscountRequestResDto>($"api/PlotFileDiscountRequest/GetById?id={request.Result!.Id}")).Result!.DiscountReason);
        // The list groups requests per plot file, so both requests appear as two discounts under
        // one item.
        Assert.Equal(2, (await client.GetAsync<ResponseListDto<GetPlotFileDiscountRequestListResDto>>($"api/PlotFileDiscountRequest/GetList?plotFileId={plotFileId}")).Result!.Items.Single().Discounts.Count);

        Assert.True((await client.PostAsync<bool>($"api/PlotFileDiscountRequest/Approve/{request.Result.Id}", new { })).Result);
        Assert.True((await client.PostAsync<bool>($"api/PlotFileDiscountRequest/Reject/{other.Result!.Id}", new { })).Result);
        // A rejected request cannot later be approved.
        Assert.False((await client.PostAsync<bool>($"api/PlotFileDiscountRequest/Approve/{other.Result.Id}", new { })).IsSuccess);
        // Only the approved 5,000 lands, on the second voucher; the rejected request's amount of 1
        // appears nowhere.
        Assert.Equal(new decimal?[] { null, 5000m, null, null }, (await VouchersAsync(client, bookingId)).Select(v => v.Discount));
    }

    [Fact]
    public async Task DiscountRequests_ListedByRequestTime_PagedByPlotFile()
    {
        var (client, planId) = await SetupAsync();
        // Two separate bookings give two plot files whose requests can be told apart.
        var (fileA, _, _) = await BookAsync(client, planId);
        var (fileB, _, _) = await BookAsync(client, planId);
        // The unique keyword in RequestRemarks isolates these two requests from others in the
        // shared database.
        var keyword = CrmHttp.Unique();
        // B's request is created before A's, which sets the expected ascending order.
        await client.PostAsync<object>("api/PlotFileDiscountRequest/Create", new { PlotFileId = fileB, InstallmentNumber = 2, DiscountAmount = 1, RequestRemarks = keyword });
        await client.PostAsync<object>("api/PlotFileDiscountRequest/Create", new { PlotFileId = fileA, InstallmentNumber = 2, DiscountAmount = 1, RequestRemarks = keyword });

        // SortOrder false is ascending: B's request came first.
        async Task<IEnumerable<long>> Files(string query) => (await client.GetAsync<ResponseListDto<GetPlotFileDiscountRequestListResDto>>(
            $"api/PlotFileDiscountRequest/GetList?keyword={keyword}&sortBy=RequestedAt&sortOrder=false&{query}")).Result!.Items.Select(i => i.PlotFileId);
        Assert.Equal([fileB, fileA], await Files("pageSize=10"));
        // With one item per page, page 2 holds the second request in time order, A's.
        Assert.Equal([fileA], await Files("pageSize=1&pageNumber=2"));
    }

    [Fact]
    public async Task MergeRequest_ApprovalMovesPaidVouchersDropsTheRestAndMarksTheSourceMerged()
    {
        var (client, planId) = await SetupAsync();
        var (fromFile, fromBooking, _) = await BookAsync(client, planId);
        var (toFile, toBooking, _) = await BookAsync(client, planId);
        // The down payment of the source booking, marked paid next so it survives the merge.
        var paid = (await VouchersAsync(client, fromBooking))[0].Id;
        await client.PutAsync<bool>($"api/Voucher/UpdateVoucher/{paid}", new { VoucherStatusId = 2 });

        // A plot file cannot be merged into itself; this is refused at creation, not approval.
        Assert.Equal("Merge From and Merge To plot files must be different.",
            (await client.PostAsync<object>("api/PlotFileMergeRequest/Create", new { MergeFromPlotFileId = fromFile, MergeToPlotFileId = fromFile })).Message);
        var request = await client.PostAsync<CreatePlotFileMergeRequestResDto>("api/PlotFileMergeRequest/Create", new { MergeFromPlotFileId = fromFile, MergeToPlotFileId = toFile });
        Assert.Equal(toFile, (await client.GetAsync<GetPlotFileMergeRequestResDto>($"api/PlotFileMergeRequest/GetById?id={request.Result!.Id}")).Result!.ToPlotFile!.Id);
        Assert.True((await client.PostAsync<bool>($"api/PlotFileMergeRequest/Approve/{request.Result.Id}", new { })).Result);

        // The source booking keeps no vouchers: its paid one moved and its three unpaid ones were
        // dropped.
        Assert.Empty(await VouchersAsync(client, fromBooking));
        // Four original vouchers on the target plus the one moved paid voucher make 5.
        Assert.Equal(5, (await VouchersAsync(client, toBooking)).Count);
        // The moved voucher keeps its id and its paid state.
        Assert.Contains(await VouchersAsync(client, toBooking), v => v.Id == paid && v.IsPaid);
        Assert.Equal("Merged", await PlotFileStatusAsync(client, fromFile));
        // Status 1 (approved) filter; exactly this merge request matches.
        Assert.Single((await client.GetAsync<ResponseListDto<GetPlotFileMergeRequestListResDto>>($"api/PlotFileMergeRequest/GetList?mergeFromPlotFileId={fromFile}&status=1")).Result!.Items);
    }

    [Fact]
    public async Task MergeRequest_WithoutABooking_IsRefusedAndCanBeRejected()
    {
        var client = await api.SignedInClientAsync();
        // Neither plot file has a booking, yet the request can still be created.
        var request = await client.PostAsync<CreatePlotFileMergeRequestResDto>("api/PlotFileMergeRequest/Create",
            new { MergeFromPlotFileId = await PlotFileAsync(client), MergeToPlotFileId = await PlotFileAsync(client) });
        // The missing booking is only detected at approval.
        Assert.Equal("No booking found for the merge-from plot file.", (await client.PostAsync<bool>($"api/PlotFileMergeRequest/Approve/{request.Result!.Id}", new { })).Message);
        // A request that failed to approve is still pending, so it can be rejected.
        Assert.True((await client.PostAsync<bool>($"api/PlotFileMergeRequest/Reject/{request.Result.Id}", new { })).Result);
    }

    [Fact]
    public async Task RefundRequest_ApprovalMarksThePlotFileRefund_RejectionLeavesIt()
    {
        var client = await api.SignedInClientAsync();
        var refunded = await PlotFileAsync(client);
        var kept = await PlotFileAsync(client);
        var approve = await client.PostAsync<CreatePlotFileRefundRequestResDto>("api/PlotFileRefundRequest/Create", new { PlotFileId = refunded, RefundAmount = 1000, RefundReason = "cancel" });
        // Only the plot file is given, so amount and reason are optional.
        var reject = await client.PostAsync<CreatePlotFileRefundRequestResDto>("api/PlotFileRefundRequest/Create", new { PlotFileId = kept });
        Assert.Equal("cancel", (await client.GetAsync<GetPlotFileRefundRequestResDto>($"api/PlotFileRefundRequest/GetById?id={approve.Result!.Id}")).Result!.RefundReason);

        Assert.True((await client.PostAsync<bool>($"api/PlotFileRefundRequest/Approve/{approve.Result.Id}", new { })).Result);
        Assert.True((await client.PostAsync<bool>($"api/PlotFileRefundRequest/Reject/{reject.Result!.Id}", new { })).Result);
        // Approval sets the status to Refund; rejection leaves the plot file at Available.
        Assert.Equal(("Refund", "Available"), (await PlotFileStatusAsync(client, refunded), await PlotFileStatusAsync(client, kept)));
        Assert.Single((await client.GetAsync<ResponseListDto<GetPlotFileRefundRequestListResDto>>($"api/PlotFileRefundRequest/GetList?plotFileId={refunded}&status=1")).Result!.Items);
    }

    [Fact]
    public async Task TransferRequest_ApprovalReplacesTheOwners_NeedsABooking()
    {
        var (client, planId) = await SetupAsync();
        var (plotFileId, bookingId, owners) = await BookAsync(client, planId);
        var (to, joint) = (await CustomerAsync(client), await CustomerAsync(client));
        var request = await client.PostAsync<CreatePlotFileTransferRequestResDto>("api/PlotFileTransferRequest/Create",
            new { plotFileId, FromCustomerId = owners[0], ToCustomerId = to, ToCustomerIdsAdditional = $"{joint}, {to}" });
        Assert.Equal(to, (await client.GetAsync<GetPlotFileTransferRequestResDto>($"api/PlotFileTransferRequest/GetById?id={request.Result!.Id}")).Result!.ToCustomerId);
        Assert.Single((await client.GetAsync<ResponseListDto<GetPlotFileTransferRequestListResDto>>($"api/PlotFileTransferRequest/GetList?plotFileId={plotFileId}")).Result!.Items);

        Assert.True((await client.PostAsync<bool>($"api/PlotFileTransferRequest/Approve/{request.Result.Id}", new { })).Result);
        var read = (await client.GetAsync<GetBookingResDto>($"api/Booking/GetBookingById?id={bookingId}")).Result!;
        // The old owner is gone: the target becomes Primary and the extra customer Joint, with no
        // duplicate entry for the primary.
        Assert.Equal([(to, "Primary"), (joint, "Joint")], read.Customers!.Select(c => (c.CustomerId, c.OwnershipRoleName)));

        // A transfer request on an unbooked plot file can be created; the missing booking is
        // caught at approval.
        var unbooked = await client.PostAsync<CreatePlotFileTransferRequestResDto>("api/PlotFileTransferRequest/Create", new { PlotFileId = await PlotFileAsync(client), FromCustomerId = to, ToCustomerId = joint });
        Assert.Equal("No booking found for the plot file. Ownership transfer cannot be applied.",
            (await client.PostAsync<bool>($"api/PlotFileTransferRequest/Approve/{unbooked.Result!.Id}", new { })).Message);
        // After the failed approval the request can still be rejected.
        Assert.True((await client.PostAsync<bool>($"api/PlotFileTransferRequest/Reject/{unbooked.Result.Id}", new { })).Result);
    }
}
