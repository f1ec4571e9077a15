/*
 * Drives the customer endpoints and their address, contact and relationship children through a
 * signed-in client. CreateAsync posts a multipart form with last name Khan, customer type 1 and an
 * email built from the CNIC, so one unique CNIC also makes the email unique. CustomerIdAsync wraps
 * it to give a fresh owner for child records. The assertions rely on seeded lookup names: customer
 * type 1 Individual, address types Permanent and Mailing, country Pakistan, contact types Mobile
 * and Email, and relationship types Father and Spouse.
 */
using System.Net;
using System.Net.Http.Json;
using PribeVik.Application.Crm.Services.Customers.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Tests.Crm;

public class CustomerTests(ApiFactory api) : IClassFixture<ApiFactory>
{
    private static Task<Response<CreateCustomerResDto>> CreateAsync(HttpClient client, string firstName, string cnic, string? imageField = null)
        => client.SendAsync<CreateCustomerResDto>(HttpMethod.Post, "api/Customer/CreateCustomer",
            CrmHttp.Form(new { FirstName = firstName, LastName = "Khan", CNIC = cnic, Email = $"{cnic}@test.local", CustomerTypeId = 1 }, imageField));

    /// <summary>
    /// The owner's full name becomes Owner Khan, which the relationship test expects back as
    /// CustomerName.
    /// </summary>
    private async Task<long> CustomerIdAsync(HttpClient client)
        => (await CreateAsync(client, "Owner", CrmHttp.Unique())).Result!.Id;

    [Fact]
    public async Task CreateCustomer_WithImage_ReadReturnsUploadedUrlAndType()
    {
        var client = await api.SignedInClientAsync();
        // Passing ImageUrl as the file field attaches the four-byte file under that name. The
        // stored image is then read back as an http URL.
        var created = await CreateAsync(client, "Ali", CrmHttp.Unique(), "ImageUrl");
        Assert.True(created.IsSuccess, created.Message);

        var read = await client.GetAsync<GetCustomerResDto>($"api/Customer/GetCustomerById?id={created.Result!.Id}");
        Assert.StartsWith("http", read.Result!.ImageUrl);
        Assert.Equal("Individual", read.Result.CustomerTypeName);
        // A new customer has no bookings, and PurchasedBookings comes back as an empty list rather
        // than null.
        Assert.Empty(read.Result.PurchasedBookings);
    }

    [Fact]
    public async Task GetCustomers_KeywordSortAndPaging()
    {
        var client = await api.SignedInClientAsync();
        var key = CrmHttp.Unique();
        await CreateAsync(client, "Amir", key + "1");
        await CreateAsync(client, "Zara", key + "2");

        // The keyword is sent upper-cased while the stored CNICs are lowercase hex, so the search
        // must ignore case to find both. SortOrder=false sorts first names descending, so with
        // PageSize=1 the only item is Zara, while TotalCount still counts both customers.
        var page = await client.GetAsync<ResponseListDto<GetCustomerListResDto>>($"api/Customer/GetCustomers?Keyword={key.ToUpperInvariant()}&SortBy=FirstName&SortOrder=false&PageSize=1");
        Assert.Equal(2, page.Result!.PaginationInfo!.TotalCount);
        Assert.Equal("Zara", Assert.Single(page.Result.Items).FirstName);
    }

    [Fact]
    public async Task DownloadCustomerReport_ReturnsFileWithFilteredRows()
    {
        var client = await api.SignedInClientAsync();
        var cnic = CrmHttp.Unique();
        await CreateAsync(client, "Report", cnic);

        var response = await client.GetAsync($"api/Customer/DownloadCustomerReport?Keyword={cnic}&Format=csv");
        Assert.Equal("text/csv", response.Content.Headers.ContentType!.MediaType);
        // The body is trimmed and split on newlines. The header row comes first, and exactly one
        // data row must remain for the CNIC keyword.
        var lines = (await response.Content.ReadAsStringAsync()).Trim().Split('\n');
        Assert.StartsWith("FirstName,", lines[0]);
        Assert.Contains(cnic, Assert.Single(lines[1..]));
    }

    [Fact]
    public async Task UpdateCustomer_KeepsImageWithoutFile_ReplacesItWithFile()
    {
        var client = await api.SignedInClientAsync();
        var cnic = CrmHttp.Unique();
        var id = (await CreateAsync(client, "Ali", cnic, "ImageUrl")).Result!.Id;
        var url = $"api/Customer/GetCustomerById?id={id}";
        var image = (await client.GetAsync<GetCustomerResDto>(url)).Result!.ImageUrl;

        // This update form has no file part, and the customer's image URL must stay as it was.
        var updated = await client.SendAsync<bool>(HttpMethod.Put, $"api/Customer/UpdateCustomer/{id}", CrmHttp.Form(new { FirstName = "Alina", CNIC = cnic }));
        Assert.True(updated.Result, updated.Message);
        var read = (await client.GetAsync<GetCustomerResDto>(url)).Result!;
        Assert.Equal(("Alina", image), (read.FirstName, read.ImageUrl));

        // The same update with an ImageUrl file part stores a new image, so the URL must change.
        await client.SendAsync<bool>(HttpMethod.Put, $"api/Customer/UpdateCustomer/{id}", CrmHttp.Form(new { FirstName = "Alina", CNIC = cnic }, "ImageUrl"));
        var replaced = (await client.GetAsync<GetCustomerResDto>(url)).Result!.ImageUrl;
        Assert.StartsWith("http", replaced);
        Assert.NotEqual(image, replaced);
    }

    [Fact]
    public async Task DeleteCustomer_ThenNotFound()
    {
        var client = await api.SignedInClientAsync();
        var id = await CustomerIdAsync(client);

        Assert.True((await client.DeleteJsonAsync($"api/Customer/DeleteCustomer/{id}")).Result);
        Assert.False((await client.GetAsync<GetCustomerResDto>($"api/Customer/GetCustomerById?id={id}")).IsSuccess);
        // After a delete, reading the customer fails, and a second delete fails too.
        Assert.False((await client.DeleteJsonAsync($"api/Customer/DeleteCustomer/{id}")).IsSuccess);
    }

    [Fact]
    public async Task DuplicateCnicOrEmail_RefusedOnCreateAndUpdate()
    {
        var client = await api.SignedInClientAsync();
        var cnic = CrmHttp.Unique();
        await CreateAsync(client, "First", cnic);
        var other = await CustomerIdAsync(client);

        // These forms leave out most fields, and each is refused on the repeated CNIC or email
        // alone. dupOnUpdate tries to give the second customer the first one's CNIC.
        var dupCnic = await client.SendAsync<object>(HttpMethod.Post, "api/Customer/CreateCustomer", CrmHttp.Form(new { FirstName = "B", CNIC = cnic }));
        var dupEmail = await client.SendAsync<object>(HttpMethod.Post, "api/Customer/CreateCustomer", CrmHttp.Form(new { FirstName = "C", Email = $"{cnic}@test.local" }));
        var dupOnUpdate = await client.SendAsync<bool>(HttpMethod.Put, $"api/Customer/UpdateCustomer/{other}", CrmHttp.Form(new { FirstName = "D", CNIC = cnic }));

        Assert.Equal($"Customer with CNIC '{cnic}' already exists.", dupCnic.Message);
        Assert.Contains("email", dupEmail.Message);
        Assert.False(dupOnUpdate.IsSuccess);
    }

    [Fact]
    public async Task CustomerAddresses_CreateReadListUpdateDelete()
    {
        var client = await api.SignedInClientAsync();
        var customerId = await CustomerIdAsync(client);
        // Lookup ids are resolved to names on read: address type 1 is Permanent and country 1 is
        // Pakistan.
        var id = (await client.PostAsync<CreateCustomerAddressResDto>("api/CustomerAddress/CreateCustomerAddress",
            new { customerId, addressTypeId = 1, addressLine1 = "House 1", countryId = 1, isPrimary = true })).Result!.Id;

        var read = (await client.GetAsync<GetCustomerAddressResDto>($"api/CustomerAddress/GetCustomerAddressById?id={id}")).Result!;
        Assert.Equal(("Permanent", "Pakistan"), (read.AddressTypeName, read.CountryName));
        // After the update, address type 2 shows up as Mailing in the list.
        Assert.True((await client.PutAsync<bool>($"api/CustomerAddress/UpdateCustomerAddress/{id}", new { addressTypeId = 2, addressLine1 = "House 2" })).Result);
        var list = await client.GetAsync<ResponseListDto<GetCustomerAddressListResDto>>($"api/CustomerAddress/GetCustomerAddresses?CustomerId={customerId}");
        Assert.Equal("Mailing", Assert.Single(list.Result!.Items).AddressTypeName);
        Assert.True((await client.DeleteJsonAsync($"api/CustomerAddress/DeleteCustomerAddress/{id}")).Result);
    }

    [Fact]
    public async Task CustomerContacts_CreateReadListUpdateDelete()
    {
        var client = await api.SignedInClientAsync();
        var customerId = await CustomerIdAsync(client);
        var id = (await client.PostAsync<CreateCustomerContactResDto>("api/CustomerContact/CreateCustomerContact",
            new { customerId, contactTypeId = 1, contactValue = "0300-1234567", isPrimary = true })).Result!.Id;

        Assert.Equal("Mobile", (await client.GetAsync<GetCustomerContactResDto>($"api/CustomerContact/GetCustomerContactById?id={id}")).Result!.ContactTypeName);
        // Contact type 3 reads back as Email, alongside the new contact value.
        Assert.True((await client.PutAsync<bool>($"api/CustomerContact/UpdateCustomerContact/{id}", new { contactTypeId = 3, contactValue = "a@b.pk" })).Result);
        var list = await client.GetAsync<ResponseListDto<GetCustomerContactListResDto>>($"api/CustomerContact/GetCustomerContacts?CustomerId={customerId}");
        Assert.Equal(("Email", "a@b.pk"), (Assert.Single(list.Result!.Items).ContactTypeName, list.Result.Items[0].ContactValue));
        Assert.True((await client.DeleteJsonAsync($"api/CustomerContact/DeleteCustomerContact/{id}")).Result);
        Assert.False((await client.GetAsync<GetCustomerContactResDto>($"api/CustomerContact/GetCustomerContactById?id={id}")).IsSuccess);
    }

    [Fact]
    public async Task AddressAndContact_ForUnknownCustomer_Refused()
    {
        var client = await api.SignedInClientAsync();

        // With no customer 999999, both child creates are refused with the same message.
        Assert.Equal("Customer not found.", (await client.PostAsync<object>("api/CustomerAddress/CreateCustomerAddress", new { customerId = 999999, addressLine1 = "X" })).Message);
        Assert.Equal("Customer not found.", (await client.PostAsync<object>("api/CustomerContact/CreateCustomerContact", new { customerId = 999999, contactValue = "X" })).Message);
    }

    [Fact]
    public async Task CustomerRelationships_CreateReadListUpdateDelete()
    {
        var client = await api.SignedInClientAsync();
        var customerId = await CustomerIdAsync(client);
        var id = (await client.PostAsync<CreateCustomerRelationshipResDto>("api/CustomerRelationship/CreateCustomerRelationship",
            new { customerId, relationshipTypeId = 1, relatedPersonName = "Raza" })).Result!.Id;

        var read = (await client.GetAsync<GetCustomerRelationshipResDto>($"api/CustomerRelationship/GetCustomerRelationshipById?id={id}")).Result!;
        // CustomerName joins the owner's first and last names. Relationship type 1 reads as
        // Father, and after the update type 3 reads as Spouse.
        Assert.Equal(("Owner Khan", "Father"), (read.CustomerName, read.RelationshipTypeName));
        Assert.True((await client.PutAsync<bool>($"api/CustomerRelationship/UpdateCustomerRelationship/{id}", new { relationshipTypeId = 3, relatedPersonName = "Amna" })).Result);
        var list = await client.GetAsync<ResponseListDto<GetCustomerRelationshipListResDto>>($"api/CustomerRelationship/GetCustomerRelationships?CustomerId={customerId}");
        Assert.Equal("Spouse", Assert.Single(list.Result!.Items).RelationshipTypeName);
        Assert.True((await client.DeleteJsonAsync($"api/CustomerRelationship/DeleteCustomerRelationship/{id}")).Result);
    }

    [Fact]
    public async Task CustomerRelationship_ValidatorRefusesBadRequests()
    {
        var client = await api.SignedInClientAsync();
        var url = "api/CustomerRelationship/";

        // Each request breaks one validation rule: a zero customer id with an empty name, a
        // malformed email, a zero relationship type on update, and a page size of 101. All four
        // must get 400.
        var create = await client.PostAsJsonAsync(url + "CreateCustomerRelationship", new { customerId = 0, relationshipTypeId = 1, relatedPersonName = "" });
        var email = await client.PostAsJsonAsync(url + "CreateCustomerRelationship", new { customerId = 1, relationshipTypeId = 1, relatedPersonName = "X", relatedPersonEmail = "not-mail" });
        var update = await client.PutAsJsonAsync(url + "UpdateCustomerRelationship/1", new { relationshipTypeId = 0, relatedPersonName = "X" });
        var list = await client.GetAsync(url + "GetCustomerRelationships?PageSize=101");

        Assert.All(new[] { create, email, update, list }, r => Assert.Equal(HttpStatusCode.BadRequest, r.StatusCode));
        // Both create errors, customer id and name, are reported together in one body.
        var errors = await create.Content.ReadAsStringAsync();
        Assert.Contains("Customer ID is required", errors);
        Assert.Contains("Related person name is required", errors);
        Assert.Contains("Invalid email format", await email.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task Lookups_ReturnSeededActiveRowsByName()
    {
        var client = await api.SignedInClientAsync();

        // Each lookup's first row is the alphabetically first seeded active name, for example
        // Company before Individual. One DTO type reads all four lookups because only Name is
        // checked.
        foreach (var (lookup, first) in new[] { ("GetContactTypes", "Email"), ("GetAddressTypes", "Mailing"), ("GetRelationshipTypes", "Daughter"), ("GetCustomerTypes", "Company") })
            Assert.Equal(first, (await client.GetAsync<List<CustomerTypeLookupResDto>>($"api/CrmLookup/{lookup}")).Result![0].Name);
    }
}
