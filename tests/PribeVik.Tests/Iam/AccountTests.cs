/*
 * Integration tests for sign-in and account management, run over HTTP through the shared
 * ApiFactory fixture. They cover login, creating and updating users, reading the signed-in user's
 * details, changing and resetting passwords, verifying email, lockout after failed logins, and
 * finding the tenant during login. Tests that change a password or lock an account first create a
 * fresh user with CreateUserAsync, so the seeded admin stays usable for the other tests.
 */
using System.Net;
using System.Net.Http.Json;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Iam.Services.Accounts.Dto;
using PribeVik.Application.Ten.Interfaces;
using PribeVik.Application.Ten.Services.Dtos;
using PribeVik.Domain.Iam.Entities;

namespace PribeVik.Tests.Iam;

public class AccountTests(ApiFactory api) : IClassFixture<ApiFactory>
{
    [Fact]
    public async Task Login_SeededSuperAdmin_ReturnsToken()
    {
        // The seeded admin's credentials come from the fixture.
        var login = await api.LoginAsync(api.AdminEmail, api.DefaultPassword);

        Assert.True(login.IsSuccess);
        Assert.False(string.IsNullOrEmpty(login.Result!.Token));
        Assert.Equal("Super Admin", login.Result.Role);
    }

    [Fact]
    public async Task CreateUpdateUser_CreatedUserSignsIn_UpdateIsSaved()
    {
        var admin = await api.SignedInClientAsync();
        // The new user signs in with the fixture's DefaultPassword.
        var email = await api.CreateUserAsync(admin);
        var login = await api.LoginAsync(email, api.DefaultPassword);
        Assert.True(login.IsSuccess, login.Message);

        // Passing an existing Id makes the same endpoint update the user; the Id comes from the
        // login result, and only FirstName changes.
        var updated = await admin.PostAsync<object>("api/Account/CreateUpdateUser", new { Id = login.Result!.Id, Email = email, FirstName = "Renamed" });
        Assert.True(updated.IsSuccess, updated.Message);
        // Reads the profile as the user themself, so the rename is checked from that user's own
        // session.
        var user = await api.SignedInClientAsync(email);
        Assert.Equal("Renamed", (await user.GetAsync<GetProfileSettingsDto>("api/Account/GetProfileSettings")).Result!.FirstName);
    }

    [Fact]
    public async Task ProfileSettings_UserDetails_TokenDetails_DescribeSignedInUser()
    {
        var admin = await api.SignedInClientAsync();

        // All three endpoints work out the user from the session, so each returns the admin's
        // email.
        Assert.Equal(api.AdminEmail, (await admin.GetAsync<GetProfileSettingsDto>("api/Account/GetProfileSettings")).Result!.Email);
        Assert.Equal(api.AdminEmail, (await admin.GetAsync<GetUserListingResponseDto>("api/Account/GetUserDetails")).Result!.Email);
        Assert.Equal(api.AdminEmail, (await admin.GetAsync<GetUserTokenDetailsResponseDto>("api/Account/GetUserTokenDetails")).Result!.Email);
    }

    [Fact]
    public async Task ChangePassword_NewPasswordSignsIn()
    {
        var email = await api.CreateUserAsync(await api.SignedInClientAsync());
        var user = await api.SignedInClientAsync(email);

        var changed = await user.PostAsync<bool>("api/Account/ChangePassword",
            new { OldPassword = api.DefaultPassword, NewPassword = "Changed123", ConfirmPassword = "Changed123" });

        Assert.True(changed.IsSuccess, changed.Message);
        Assert.True((await api.LoginAsync(email, "Changed123")).IsSuccess);
        // The old password no longer signs in once the change has been saved.
        Assert.False((await api.LoginAsync(email, api.DefaultPassword)).IsSuccess);
    }

    [Fact]
    public async Task ForgotPassword_MailedTokenResetsPasswordOnce()
    {
        var email = await api.CreateUserAsync(await api.SignedInClientAsync());
        // An anonymous client, since forgot and reset password are used without signing in.
        var client = api.Client();

        Assert.True((await client.PostAsync<bool>("api/Account/ForgotPassword", new { Email = email })).Result);
        // The token comes from the fixture's MailToken for this address.
        var reset = new { Email = email, Token = api.MailToken(email), Password = "Reset12345", ConfirmPassword = "Reset12345" };

        Assert.True((await client.PostAsync<bool>("api/Account/ResetPassword", reset)).IsSuccess);
        Assert.True((await api.LoginAsync(email, "Reset12345")).IsSuccess);
        // Sending the same reset body again fails, so a token works only once.
        Assert.False((await client.PostAsync<bool>("api/Account/ResetPassword", reset)).IsSuccess);
    }

    [Fact]
    public async Task VerifyEmail_AcceptsMailedTokenOnly()
    {
        var email = await api.CreateUserAsync(await api.SignedInClientAsync());
        var client = api.Client();

        // The wrong token is tried first; the valid token still works afterwards, so a failed
        // attempt does not use it up.
        var wrong = await client.PostAsync<bool>("api/Account/VerifyEmail", new { Email = email, Token = "wrong" });
        var verified = await client.PostAsync<bool>("api/Account/VerifyEmail", new { Email = email, Token = api.MailToken(email) });

        Assert.Equal("Invalid verification token", wrong.Message);
        Assert.True(verified.IsSuccess, verified.Message);
    }

    [Fact]
    public async Task Login_WrongPassword_ReturnsFailureMessage()
    {
        var login = await api.LoginAsync(api.AdminEmail, "Wrong12345");

        Assert.False(login.IsSuccess);
        Assert.Equal("Invalid Credentials", login.Message);
    }

    [Fact]
    public async Task Login_EmptyUsername_IsRefusedByValidator()
    {
        // Sent raw so the 400 status and the validator's message can be checked.
        var response = await api.Client().PostAsJsonAsync("api/Account/Login", new { Username = "", Password = "x" });

        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        Assert.Contains("Username", await response.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task Login_FiveFailures_LockTheAccount()
    {
        var email = await api.CreateUserAsync(await api.SignedInClientAsync());
        // Each of the five wrong attempts still reports "Invalid Credentials".
        for (var i = 0; i < 5; i++)
            Assert.Equal("Invalid Credentials", (await api.LoginAsync(email, "Wrong12345")).Message);

        // Even the correct password is refused with "Account Locked", so the lock is checked
        // before the password.
        Assert.Equal("Account Locked", (await api.LoginAsync(email, api.DefaultPassword)).Message);

        // Once the lock has run out, the next failure locks the account again.
        using (var scope = api.Services.CreateScope())
        {
            var users = scope.ServiceProvider.GetRequiredService<IRepository<User>>();
            var user = await users.TableNoTracking.SingleAsync(u => u.Email == email);
            // Moving LockoutEnd one minute into the past ends the lock without waiting. The entity
            // was read without tracking, so Update is needed to write it back.
            user.LockoutEnd = DateTime.UtcNow.AddMinutes(-1);
            await users.Update(user);
        }
        Assert.Equal("Invalid Credentials", (await api.LoginAsync(email, "Wrong12345")).Message);
        Assert.Equal("Account Locked", (await api.LoginAsync(email, api.DefaultPassword)).Message);
    }

    [Fact]
    public async Task Login_FindsTenantFromTidHeaderOrOriginDomain()
    {
        string tenantCode;
        using (var scope = api.Services.CreateScope())
        {
            var tenants = scope.ServiceProvider.GetRequiredService<ITenantService>();
            var tenant = (await tenants.CreateTenantAsync(new CreateTenantReqDto
                { Name = "Second", TenantCode = "SECOND", DataIsolationMode = "Shared", PrimaryDomain = "second.test" })).Result!;
            // The value for the tid header is the tenant's EncryptedCode.
            tenantCode = (await tenants.GetOrCreateTenantCodeAsync(tenant.Id)).Result!.EncryptedCode;
            await scope.ServiceProvider.GetRequiredService<IIdentityService>()
                .CreateUserAsync(new User { Email = "second@test.local", TenantId = tenant.Id }, api.DefaultPassword);
        }
        var withTid = api.Client();
        withTid.DefaultRequestHeaders.Add("tid", tenantCode);

        // Without a tid header or the tenant's domain, login fails for a user who belongs to the
        // second tenant.
        Assert.False((await api.LoginAsync("second@test.local", api.DefaultPassword)).IsSuccess);
        Assert.True((await api.LoginAsync("second@test.local", api.DefaultPassword, api.Client("http://second.test"))).IsSuccess);
        Assert.True((await api.LoginAsync("second@test.local", api.DefaultPassword, withTid)).IsSuccess);
    }
}
