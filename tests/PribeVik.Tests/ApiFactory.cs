using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.RegularExpressions;
using System.Web;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using PribeVik.Application.Iam.Services.Accounts.Dto;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Tests;

/// <summary>
/// The API on a fresh SQLite file and mail pickup folder; one instance per test class (IClassFixture&lt;ApiFactory&gt;).
/// </summary>
public class ApiFactory : WebApplicationFactory<Program>
{
    public string Folder { get; } = Directory.CreateTempSubdirectory("pribevik-tests-").FullName;
    public string MailFolder => Path.Combine(Folder, "mail");

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.UseSetting("ConnectionStrings:DefaultConnection", $"Data Source={Path.Combine(Folder, "test.db")}");
        builder.UseSetting("Email:PickupDirectory", MailFolder);
    }

    public string Setting(string key) => Services.GetRequiredService<IConfiguration>()[key]!;
    public string AdminEmail => Setting("AppSettings:DefaultUserEmail");
    public string DefaultPassword => Setting("AppSettings:DefaultPassword");

    /// <summary>An anonymous client whose requests come from the given origin (the default tenant's by default).</summary>
    public HttpClient Client(string origin = "http://localhost")
    {
        var client = CreateClient();
        client.DefaultRequestHeaders.Add("Origin", origin);
        return client;
    }

    public Task<Response<AuthenticationResponseDto>> LoginAsync(string userName, string password, HttpClient? client = null)
        => (client ?? Client()).PostAsync<AuthenticationResponseDto>("api/Account/Login", new { Username = userName, Password = password });

    /// <summary>A client carrying the bearer token of the user (the seeded super admin when no user is given).</summary>
    public async Task<HttpClient> SignedInClientAsync(string? userName = null, string? password = null)
    {
        var login = await LoginAsync(userName ?? AdminEmail, password ?? DefaultPassword);
        Assert.True(login.IsSuccess, login.Message);
        var client = Client();
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", login.Result!.Token);
        return client;
    }

    /// <summary>Creates a user in the admin's tenant through CreateUpdateUser; the password is AppSettings:DefaultPassword.</summary>
    public async Task<string> CreateUserAsync(HttpClient admin, string? email = null)
    {
        email ??= $"user{Guid.NewGuid():N}@test.local";
        var created = await admin.PostAsync<object>("api/Account/CreateUpdateUser", new { Email = email, FirstName = "Test", LastName = "User" });
        Assert.True(created.IsSuccess, created.Message);
        return email;
    }

    /// <summary>The token of the newest mail sent to the address (from its link's token parameter).</summary>
    public string MailToken(string email)
    {
        var mail = new DirectoryInfo(MailFolder).GetFiles("*.eml").OrderByDescending(f => f.LastWriteTimeUtc)
            .Select(f => File.ReadAllText(f.FullName)).First(text => text.Contains(email));
        return HttpUtility.UrlDecode(Regex.Match(mail, "token=([^\"&\\s]+)").Groups[1].Value);
    }

    public override async ValueTask DisposeAsync()
    {
        await base.DisposeAsync();
        try { Directory.Delete(Folder, true); } catch (IOException) { }
    }
}

public static class HttpClientJson
{
    public static async Task<Response<T>> PostAsync<T>(this HttpClient client, string url, object body)
        => (await (await client.PostAsJsonAsync(url, body)).Content.ReadFromJsonAsync<Response<T>>())!;

    public static async Task<Response<T>> GetAsync<T>(this HttpClient client, string url)
        => (await client.GetFromJsonAsync<Response<T>>(url))!;

    /// <summary>Sends the body as it is when it is HttpContent (a form), else as JSON.</summary>
    public static async Task<Response<T>> SendAsync<T>(this HttpClient client, HttpMethod method, string url, object? body = null)
    {
        var content = body as HttpContent ?? (body == null ? null : JsonContent.Create(body));
        var response = await client.SendAsync(new HttpRequestMessage(method, url) { Content = content });
        return (await response.Content.ReadFromJsonAsync<Response<T>>())!;
    }
}
