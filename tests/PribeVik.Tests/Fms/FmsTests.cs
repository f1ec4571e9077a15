/*
 * Integration tests that drive the finance HTTP endpoints through the shared ApiFactory fixture.
 * Each test signs in, creates its own records through the small request helpers below, reads them
 * back, updates them and deletes them. Because one fixture instance serves every test in the
 * class, records created by one test can show up in another's lists. The tests therefore use
 * distinct codes, names and keywords so that filters and single-item assertions match only their
 * own rows.
 */
using System.Net;
using System.Net.Http.Json;
using Microsoft.Extensions.DependencyInjection;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Fms.Services.BankAccounts.Dtos;
using PribeVik.Application.Fms.Services.GlAccounts.Dtos;
using PribeVik.Application.Fms.Services.GlJournals.Dtos;
using PribeVik.Application.Fms.Services.GlPeriods.Dtos;
using PribeVik.Application.Fms.Services.Lookups.Dtos;
using PribeVik.Application.Fms.Services.Payments.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Crm;

namespace PribeVik.Tests.Fms;

public class FmsTests(ApiFactory api) : IClassFixture<ApiFactory>
{
    /// <summary>
    /// Reads the body as Response&lt;T&gt; whatever the HTTP status, so a failed update shows up as
    /// IsSuccess and Message instead of an exception.
    /// </summary>
    static async Task<Response<T>> Put<T>(HttpClient c, string url, object body)
        => (await (await c.PutAsJsonAsync(url, body)).Content.ReadFromJsonAsync<Response<T>>())!;

    /// <summary>
    /// Same pattern for DELETE; delete endpoints always answer with a Response&lt;bool&gt;.
    /// </summary>
    static async Task<Response<bool>> Delete(HttpClient c, string url)
        => (await (await c.DeleteAsync(url)).Content.ReadFromJsonAsync<Response<bool>>())!;

    /// <summary>
    /// Creates a GL account and returns its new Id; the null-forgiving Result! throws if creation
    /// failed, so a bad setup fails the test at once. Type 1 is read back as "Asset" in
    /// GlAccount_Crud.
    /// </summary>
    static async Task<long> GlAccount(HttpClient c, string code, string name, long type = 1)
        => (await c.PostAsync<CreateGlAccountResDto>("api/GlAccount/Create", new { AccountCode = code, AccountName = name, GlAccountTypeId = type })).Result!.Id;

    /// <summary>
    /// Creates a January 2025 period with status 1, which GlPeriod_Crud reads back as "Open".
    /// </summary>
    static async Task<long> Period(HttpClient c)
        => (await c.PostAsync<CreateGlPeriodResDto>("api/GlPeriod/Create", new { StartDate = "2025-01-01", EndDate = "2025-01-31", GlPeriodStatusId = 1 })).Result!.Id;

    [Fact]
    public async Task Lookups_EveryListHasRows_GlAccountsShowCodeAndName()
    {
        var c = await api.SignedInClientAsync();
        var gl = await GlAccount(c, "0100", "Petty Cash");
        // The bank account makes sure the BankAccounts lookup has at least one row, and it is
        // linked to the account created above.
        await c.PostAsync<CreateBankAccountResDto>("api/BankAccount/Create", new { Name = "Lookup Bank", BankAccountTypeId = 1, GLAccountId = gl });

        foreach (var name in new[] { "BankAccountTypes", "PaymentStatuses", "PaymentInstrumentMethods", "PaymentClearingStatuses", "GlAccountTypes",
                     "GlPeriodStatuses", "GlJournalSourceTypes", "GlJournalStatuses", "PaymentMethods", "BankAccounts", "GlAccounts" })
        {
            // Each name becomes an endpoint, e.g. "GlAccounts" gives api/FmsLookup/GetGlAccounts;
            // the name is also the assertion message, so a failure reports which list was empty.
            var list = await c.GetAsync<List<FmsLookupItemDto>>($"api/FmsLookup/Get{name}");
            Assert.True(list.IsSuccess && list.Result!.Count > 0, name);
        }
        var gls = (await c.GetAsync<List<FmsLookupItemDto>>("api/FmsLookup/GetGlAccounts")).Result!;
        // The GL account lookup joins code and name as "code - name".
        Assert.Contains(gls, x => x.Id == gl && x.Name == "0100 - Petty Cash");
    }

    [Fact]
    public async Task GlAccount_Crud_InactiveAccountLeavesLookup()
    {
        var c = await api.SignedInClientAsync();
        var id = await GlAccount(c, "1000", "Cash");
        await GlAccount(c, "1100", "Bank");
        // Type 4 keeps "Sales" out of the type 1 filter below.
        await GlAccount(c, "4000", "Sales", 4);

        var got = (await c.GetAsync<GetGlAccountResDto>($"api/GlAccount/GetById?id={id}")).Result!;
        Assert.Equal(("Cash", "Asset"), (got.AccountName, got.GlAccountTypeName));
        // SortOrder=false orders descending. Type 1 accounts containing "1" include 1100, 1000 and
        // the lookup test's 0100, so the order is 1100, 1000, 0100; Take(2) ignores rows other
        // tests may add after them.
        var list = (await c.GetAsync<ResponseListDto<GetGlAccountListResDto>>("api/GlAccount/GetList?GlAccountTypeId=1&Keyword=1&SortBy=AccountCode&SortOrder=false")).Result!;
        Assert.Equal(new[] { "1100", "1000" }, list.Items.Select(x => x.AccountCode).Take(2));

        // The body has no IsActive, so the flag binds as false and the account is saved inactive;
        // the next two lines check that the rename was kept and that the account left the lookup.
        Assert.True((await Put<bool>(c, $"api/GlAccount/Update/{id}", new { AccountCode = "1000", AccountName = "Cash in hand", GlAccountTypeId = 1 })).Result);
        Assert.Equal("Cash in hand", (await c.GetAsync<GetGlAccountResDto>($"api/GlAccount/GetById?id={id}")).Result!.AccountName);
        Assert.DoesNotContain((await c.GetAsync<List<FmsLookupItemDto>>("api/FmsLookup/GetGlAccounts")).Result!, x => x.Id == id);

        Assert.True((await Delete(c, $"api/GlAccount/Delete/{id}")).Result);
        Assert.Equal("Not Found", (await c.GetAsync<GetGlAccountResDto>($"api/GlAccount/GetById?id={id}")).Message);
    }

    [Fact]
    public async Task BankAccount_Crud()
    {
        var c = await api.SignedInClientAsync();
        // Sent without CurrencyCode or GLAccountId; the next read shows the defaults, "PKR" and
        // type 1 as "Current".
        var created = await c.PostAsync<CreateBankAccountResDto>("api/BankAccount/Create", new { Name = "HBL Main", BankAccountTypeId = 1 });
        var id = created.Result!.Id;

        var got = (await c.GetAsync<GetBankAccountResDto>($"api/BankAccount/GetById?id={id}")).Result!;
        Assert.Equal(("PKR", "Current"), (got.CurrencyCode, got.BankAccountTypeName));
        // Assert.Single depends on no other test creating a bank account whose name contains
        // "HBL".
        Assert.Single((await c.GetAsync<ResponseListDto<GetBankAccountListResDto>>("api/BankAccount/GetList?Keyword=HBL&BankAccountTypeId=1")).Result!.Items);

        // Type 2 is read back as "Savings".
        Assert.True((await Put<bool>(c, $"api/BankAccount/Update/{id}", new { Name = "HBL USD", BankAccountTypeId = 2, CurrencyCode = "USD", IsActive = true })).Result);
        Assert.Equal("Savings", (await c.GetAsync<GetBankAccountResDto>($"api/BankAccount/GetById?id={id}")).Result!.BankAccountTypeName);

        Assert.True((await Delete(c, $"api/BankAccount/Delete/{id}")).Result);
        // After the delete the keyword search returns nothing.
        Assert.Empty((await c.GetAsync<ResponseListDto<GetBankAccountListResDto>>("api/BankAccount/GetList?Keyword=HBL")).Result!.Items);
    }

    [Fact]
    public async Task GlPeriod_Crud()
    {
        var c = await api.SignedInClientAsync();
        var id = await Period(c);

        Assert.Equal("Open", (await c.GetAsync<GetGlPeriodResDto>($"api/GlPeriod/GetById?id={id}")).Result!.GlPeriodStatusName);
        // The list filter takes StartFrom and EndTo, and the January range must include the new
        // period.
        Assert.Contains((await c.GetAsync<ResponseListDto<GetGlPeriodListResDto>>("api/GlPeriod/GetList?StartFrom=2025-01-01&EndTo=2025-01-31")).Result!.Items, x => x.Id == id);

        // Status 2 is read back as "Closed".
        Assert.True((await Put<bool>(c, $"api/GlPeriod/Update/{id}", new { StartDate = "2025-01-01", EndDate = "2025-01-31", GlPeriodStatusId = 2, IsActive = true })).Result);
        Assert.Equal("Closed", (await c.GetAsync<GetGlPeriodResDto>($"api/GlPeriod/GetById?id={id}")).Result!.GlPeriodStatusName);

        Assert.True((await Delete(c, $"api/GlPeriod/Delete/{id}")).Result);
        Assert.False((await c.GetAsync<GetGlPeriodResDto>($"api/GlPeriod/GetById?id={id}")).IsSuccess);
    }

    [Fact]
    public async Task GlJournal_Crud_ReadsLines_UpdateReplacesThem()
    {
        var c = await api.SignedInClientAsync();
        // The tuple elements are awaited left to right, so the two accounts and the period are
        // created one after another.
        var (cash, sales, period) = (await GlAccount(c, "2000", "Till"), await GlAccount(c, "5000", "Fees", 4), await Period(c));
        // Builds a balanced two-line journal, with the amount debited to cash and credited to
        // sales. Only the amount and status change between create and update.
        object Journal(decimal amount, int status) => new
        {
            JournalNo = "JV-1", JournalDate = "2025-01-10", GlJournalSourceTypeId = 1, PeriodId = period, GlJournalStatusId = status, IsActive = true,
            Lines = new[] { new { AccountId = cash, Debit = amount, Credit = 0m }, new { AccountId = sales, Debit = 0m, Credit = amount } }
        };
        var id = (await c.PostAsync<CreateGlJournalResDto>("api/GlJournal/Create", Journal(500.25m, 1))).Result!.Id;

        var got = (await c.GetAsync<GetGlJournalResDto>($"api/GlJournal/GetById?id={id}")).Result!;
        // Status 1 reads as "Draft", and PeriodDisplay joins the period dates as "start - end".
        // Lines[0] is expected to be the debit line, so line order is kept.
        Assert.Equal((2, 500.25m, "Draft", "2025-01-01 - 2025-01-31"), (got.Lines!.Count, got.Lines[0].Debit, got.GlJournalStatusName, got.PeriodDisplay));
        Assert.Single((await c.GetAsync<ResponseListDto<GetGlJournalListResDto>>($"api/GlJournal/GetList?Keyword=JV&PeriodId={period}&JournalDateFrom=2025-01-01")).Result!.Items);

        Assert.True((await Put<bool>(c, $"api/GlJournal/Update/{id}", Journal(700m, 2))).Result);
        got = (await c.GetAsync<GetGlJournalResDto>($"api/GlJournal/GetById?id={id}")).Result!;
        // Still two lines after the update, not four, so updating replaces the journal's lines
        // instead of adding to them.
        Assert.Equal((2, 700m, "Posted"), (got.Lines!.Count, got.Lines[0].Debit, got.GlJournalStatusName));

        Assert.True((await Delete(c, $"api/GlJournal/Delete/{id}")).Result);
        Assert.False((await c.GetAsync<GetGlJournalResDto>($"api/GlJournal/GetById?id={id}")).IsSuccess);
    }

    [Fact]
    public async Task Payment_Crud_ListFilters_PartyFullNameSkipsBlanks()
    {
        var c = await api.SignedInClientAsync();
        // The party is saved straight through the repository in its own scope, not through the
        // API. MiddleName is whitespace, so the expected FullName "Ali Khan" shows that blank
        // parts are skipped. The test reads party.Id after Add and relies on it being filled in.
        var party = new Customer { FirstName = "Ali", MiddleName = " ", LastName = "Khan" };
        using (var scope = api.Services.CreateScope())
            await scope.ServiceProvider.GetRequiredService<IRepository<Customer>>().Add(party);
        // Status 1 is read back as "Pending" and method 1 as "Cash".
        object Pay(string name, decimal amount, bool credit, int method) => new
        { Name = name, PartyId = party.Id, PaymentDate = "2025-02-05", Amount = amount, IsCredit = credit, PaymentMethodId = method, PaymentStatusId = 1, IsActive = true };
        var id = (await c.PostAsync<CreatePaymentResDto>("api/Payment/CreatePayment", Pay("Down payment", 1000.5m, false, 1))).Result!.Id;
        var second = (await c.PostAsync<CreatePaymentResDto>("api/Payment/CreatePayment", Pay("Installment", 250m, true, 2))).Result!.Id;

        var got = (await c.GetAsync<GetPaymentResDto>($"api/Payment/GetPaymentById?id={id}")).Result!;
        Assert.Equal(("Ali Khan", "Cash", "Pending", 1000.5m), (got.Party!.FullName, got.PaymentMethodName, got.PaymentStatusName, got.Amount));
        // Both amounts, 1000.5 and 250, fall inside 100 to 2000, and an ascending Amount sort puts
        // the 250 payment first.
        var list = (await c.GetAsync<ResponseListDto<GetPaymentListResDto>>($"api/Payment/GetPayments?PartyId={party.Id}&AmountMin=100&AmountMax=2000&SortBy=Amount")).Result!;
        Assert.Equal(new[] { second, id }, list.Items.Select(x => x.Id));
        // Only the second payment is credit, method 2 and named "Install…", so the combined
        // filters narrow the list to it.
        Assert.Equal(second, Assert.Single((await c.GetAsync<ResponseListDto<GetPaymentListResDto>>("api/Payment/GetPayments?IsCredit=true&Keyword=Install&PaymentMethodId=2")).Result!.Items).Id);

        // Method 3 is read back as "Cheque".
        Assert.True((await Put<bool>(c, $"api/Payment/UpdatePayment/{second}", Pay("Installment", 300m, true, 3))).Result);
        Assert.Equal("Cheque", (await c.GetAsync<GetPaymentResDto>($"api/Payment/GetPaymentById?id={second}")).Result!.PaymentMethodName);

        Assert.True((await Delete(c, $"api/Payment/DeletePayment/{second}")).Result);
        // After the delete only the first payment remains for this party.
        Assert.Equal(id, Assert.Single((await c.GetAsync<ResponseListDto<GetPaymentListResDto>>($"api/Payment/GetPayments?PartyId={party.Id}")).Result!.Items).Id);
    }

    [Fact]
    public async Task UnknownId_IsNotFound_ForReadUpdateDelete()
    {
        var c = await api.SignedInClientAsync();

        // Id 999 is used as an id that no test creates, for read, update and delete on three
        // different entities.
        Assert.Equal("Not Found", (await c.GetAsync<GetPaymentResDto>("api/Payment/GetPaymentById?id=999")).Message);
        var update = await Put<bool>(c, "api/GlAccount/Update/999", new { AccountCode = "9", AccountName = "None", GlAccountTypeId = 1 });
        Assert.Equal((false, "Not Found"), (update.IsSuccess, update.Message));
        Assert.False((await Delete(c, "api/GlJournal/Delete/999")).IsSuccess);
    }

    [Fact]
    public async Task MissingRequiredField_IsRejected()
    {
        var c = await api.SignedInClientAsync();

        // Posted without the helper so the raw status code can be checked; AccountCode is left out
        // on purpose.
        var response = await c.PostAsJsonAsync("api/GlAccount/Create", new { AccountName = "No code", GlAccountTypeId = 1 });

        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        Assert.Contains("AccountCode", await response.Content.ReadAsStringAsync());
    }
}
