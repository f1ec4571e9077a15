/*
 * Runs the identity and access HTTP endpoints end to end with clients from the shared ApiFactory
 * fixture, covering users, roles, screen permissions, audit logs, the dashboard, tenant switching
 * and external sign-in. Most tests begin with NewUser, which signs in the admin, creates a user
 * with a unique email and looks up its id by that email, so each test works on rows it made
 * itself. Put and Delete read the Response envelope from the reply body whatever the HTTP status,
 * and Statuses reads users' current states back from the listing. Eventually retries reads of
 * background-written entries, and ProviderToken builds provider tokens for the external sign-in
 * tests.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Iam.Services.Accounts.Dto;
using PribeVik.Application.Iam.Services.AuditLogs.Dto;
using PribeVik.Application.Iam.Services.Dashboard.Dto;
using PribeVik.Application.Iam.Services.Roles.Dto;
using PribeVik.Application.Ten.Interfaces;
using PribeVik.Application.Ten.Services.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Cosmos;
using PribeVik.Domain.Iam.Entities;

namespace PribeVik.Tests.Iam;

/// <summary>
/// xUnit gives every test in this class the same ApiFactory instance, so users, roles and tenants
/// pile up across tests; assertions that compare whole lists, such as the accessible tenants or the
/// Super Admin user count, hold only while no other test here adds to those lists.
/// </summary>
public class IamTests(ApiFactory api) : IClassFixture<ApiFactory>
{
    /// <summary>
    /// Serializes the body as JSON, or an empty object when none is given, and reads the reply as
    /// Response&lt;T&gt; without checking the status code, so failure replies must still carry the
    /// envelope for Message assertions to work.
    /// </summary>
    static async Task<Response<T>> Put<T>(HttpClient c, string url, object? body = null)
        => (await (await c.PutAsJsonAsync(url, body ?? new { })).Content.ReadFromJsonAsync<Response<T>>())!;

    /// <summary>
    /// Same as Put for DELETE: the body is always read as Response&lt;bool&gt;, whether or not the
    /// call succeeded.
    /// </summary>
    static async Task<Response<bool>> Delete(HttpClient c, string url)
        => (await (await c.DeleteAsync(url)).Content.ReadFromJsonAsync<Response<bool>>())!;

    /// <summary>
    /// Returns the signed-in admin client along with the new user's id and email, so callers can go
    /// on acting as admin against that user.
    /// </summary>
    async Task<(HttpClient Admin, long Id, string Email)> NewUser(string firstName = "Test")
    {
        var admin = await api.SignedInClientAsync();
        // The N format gives 32 hex digits without dashes, so the address looks like Test followed
        // by those digits at test.local and cannot clash with users from other tests.
        var email = $"{firstName}{Guid.NewGuid():N}@test.local";
        Assert.True((await admin.PostAsync<object>("api/Account/CreateUpdateUser", new { Email = email, FirstName = firstName })).IsSuccess);
        // Single throws unless the keyword search matches exactly one user; the unique email makes
        // that hold.
        var id = (await admin.GetAsync<ResponseListDto<GetUserListingResponseDto>>($"api/Account/GetUsers?Keyword={email}")).Result!.Items.Single().Id;
        return (admin, id, email);
    }

    static async Task<List<string>> Statuses(HttpClient admin, params long[] ids)
    {
        // Only the first page of 100 users is read, so every id passed in must be among those
        // listed, or Single throws.
        var users = (await admin.GetAsync<ResponseListDto<GetUserListingResponseDto>>("api/Account/GetUsers?PageSize=100")).Result!.Items;
        // Results come back in the order of the ids given, not the listing order, so callers can
        // compare them with a fixed array.
        return ids.Select(id => users.Single(u => u.Id == id).Status!).ToList();
    }

    /// <summary>Audit entries are written in the background; waits until every match is there.</summary>
    static async Task<List<T>> Eventually<T>(Func<Task<List<T>>> read, params Func<T, bool>[] matches)
    {
        // 50 tries with 100 ms between them give the background writer about five seconds.
        for (var i = 0; i < 50; i++)
        {
            var items = await read();
            // items.Any is used as a predicate test, so every matcher must find at least one item;
            // with no matchers the first read is returned at once.
            if (matches.All(items.Any)) return items;
            await Task.Delay(100);
        }
        // After the last try the latest read is returned unchecked, so the caller's assertions
        // report what was actually missing.
        return await read();
    }

    /// <summary>
    /// The result has three dot-separated parts: a fixed first part, the claims serialized to JSON
    /// in base64url form (padding removed, plus and slash replaced by minus and underscore), and
    /// the literal text sig as the last part.
    /// </summary>
    static string ProviderToken(object claims)
        => "e30." + Convert.ToBase64String(Encoding.UTF8.GetBytes(System.Text.Json.JsonSerializer.Serialize(claims))).TrimEnd('=').Replace('+', '-').Replace('/', '_') + ".sig";

    [Fact]
    public async Task GetUsers_FiltersSortsAndPages()
    {
        // Three letters plus the first seven hex digits make a ten-character prefix that all three
        // users' first names share, so the keyword filter returns only them.
        var marker = $"Zed{Guid.NewGuid():N}"[..10];
        var (admin, _, _) = await NewUser(marker + "a");
        await NewUser(marker + "b");
        await NewUser(marker + "c");

        // SortOrder=false gives descending first names, and the Invited filter applies because
        // newly created users start in that state.
        var page = (await admin.GetAsync<ResponseListDto<GetUserListingResponseDto>>(
            $"api/Account/GetUsers?Keyword={marker}&Status=Invited&SortBy=FirstName&SortOrder=false&PageSize=2")).Result!;

        // With three users sorted descending and a page size of 2, the first page holds c then b,
        // while a moves to page two.
        Assert.Equal(new[] { marker + "c", marker + "b" }, page.Items.Select(u => u.FirstName));
        // Three matching users over pages of two: TotalCount 3, TotalPages 2.
        Assert.Equal((3, 2), (page.PaginationInfo.TotalCount, page.PaginationInfo.TotalPages));
        // None of the three users was activated, so the Active filter must return nothing.
        Assert.Empty((await admin.GetAsync<ResponseListDto<GetUserListingResponseDto>>($"api/Account/GetUsers?Keyword={marker}&Status=Active")).Result!.Items);
    }

    [Fact]
    public async Task UserDetails_ProfileAccess_ShareLink_ReadByIdAndRefuseUnknownId()
    {
        var (admin, id, email) = await NewUser();

        Assert.Equal(email, (await admin.GetAsync<RegistrationRequestDto>($"api/Account/GetUserDetailsByUserId?userId={id}")).Result!.Email);
        Assert.Equal(email, (await admin.GetAsync<GetUserProfileAccessResponseDto>($"api/Account/GetUserProfileAccess?userId={id}")).Result!.Email);
        // Only the path part is checked, so the host and the token value may vary.
        Assert.Contains($"/iam/users/{id}/share?token=", (await admin.GetAsync<GetUserShareLinkResponseDto>($"api/Account/GetUserShareLink?userId={id}")).Result!.ShareUrl);
        // The id 99999 is used throughout as one that no row has.
        Assert.Equal("Not Found", (await admin.GetAsync<RegistrationRequestDto>("api/Account/GetUserDetailsByUserId?userId=99999")).Message);
    }

    [Fact]
    public async Task GetUserLookups_TenantRolesAndStatuses()
    {
        var lookups = (await (await api.SignedInClientAsync()).GetAsync<UserLookupDto>("api/Account/GetUserLookups")).Result!;

        // xUnit takes the superset first, so this requires the three named roles all to be in the
        // lookups while letting the lookups hold further roles.
        Assert.Subset(lookups.Roles.Select(r => r.Name).ToHashSet(), new HashSet<string> { "Admin", "Super Admin", "User" });
        // The statuses are compared in order, so the lookup must list them exactly in this
        // sequence.
        Assert.Equal(new[] { "Invited", "Active", "Locked", "Disabled" }, lookups.Statuses);
    }

    [Fact]
    public async Task ExportUsers_WritesFilteredUsers_RefusesUnknownFormat()
    {
        var (admin, _, email) = await NewUser();

        // The plain HttpClient overload is used because the reply is a file, not a Response
        // envelope.
        var file = await admin.GetAsync($"api/Account/ExportUsers?ExportFormat=CSV&Keyword={email}");
        // Trim removes the trailing newline so the split does not yield an empty last line.
        var lines = (await file.Content.ReadAsStringAsync()).Trim().Split('\n');

        Assert.Equal("text/csv", file.Content.Headers.ContentType!.MediaType);
        // StartsWith allows columns after CreatedDate without breaking the test.
        Assert.StartsWith("Id,FirstName,LastName,Email,PhoneNumber,Status,Roles,CreatedDate", lines[0]);
        // lines[1..] skips the header, and Single requires the email filter to leave exactly one
        // row; the empty field between email and Invited is the PhoneNumber column from the
        // header.
        Assert.Contains($",{email},,Invited,", Assert.Single(lines[1..]));
        // An unknown export format is refused at the HTTP level with 400, not inside an envelope.
        Assert.Equal(HttpStatusCode.BadRequest, (await admin.GetAsync("api/Account/ExportUsers?ExportFormat=Word")).StatusCode);
    }

    [Fact]
    public async Task ChangeUserStatus_SetsStatusListingShows_LockedUserCannotSignIn()
    {
        var (admin, id, email) = await NewUser();

        Assert.True((await Put<bool>(admin, "api/Account/ChangeUserStatus", new { UserId = id, Status = "Active" })).Result);
        Assert.Equal("Active", (await Statuses(admin, id))[0]);
        Assert.True((await Put<bool>(admin, "api/Account/ChangeUserStatus", new { UserId = id, Status = "Locked" })).Result);
        Assert.Equal("Locked", (await Statuses(admin, id))[0]);
        // Sign-in for a Locked account fails with this message even though the default password is
        // right.
        Assert.Equal("Account Locked", (await api.LoginAsync(email, api.DefaultPassword)).Message);

        Assert.Equal("Not Found", (await Put<bool>(admin, "api/Account/ChangeUserStatus", new { UserId = 99999, Status = "Active" })).Message);
        // An unknown status name only has to fail; no particular message is checked.
        Assert.False((await Put<bool>(admin, "api/Account/ChangeUserStatus", new { UserId = id, Status = "Frozen" })).IsSuccess);
    }

    [Fact]
    public async Task BulkUpdateUsers_SetsStatusOfEveryUser_RefusesUnknownStatus()
    {
        var (admin, first, _) = await NewUser();
        var (_, second, _) = await NewUser();

        Assert.True((await Put<bool>(admin, "api/Account/BulkUpdateUsers", new { UserIds = new[] { first, second }, Status = "Active" })).Result);
        // The second bulk call overwrites the Active state set by the first, so both users must
        // end Disabled.
        Assert.True((await Put<bool>(admin, "api/Account/BulkUpdateUsers", new { UserIds = new[] { first, second }, Status = "Disabled" })).Result);

        Assert.Equal(new[] { "Disabled", "Disabled" }, await Statuses(admin, first, second));
        // The raw PUT is used because an unknown status is refused with 400, and only the status
        // code is checked.
        Assert.Equal(HttpStatusCode.BadRequest, (await admin.PutAsJsonAsync("api/Account/BulkUpdateUsers", new { UserIds = new[] { first }, Status = "Gone" })).StatusCode);
        // Status is omitted here; the unknown id alone must produce this message.
        Assert.Equal("No valid users found to update", (await Put<bool>(admin, "api/Account/BulkUpdateUsers", new { UserIds = new[] { 99999 } })).Message);
    }

    [Fact]
    public async Task ActivateDeactivateUser_TogglesUser_DeleteUserHidesIt()
    {
        var (admin, id, email) = await NewUser();
        // The user must be Active first so that the toggle below goes to Deactivated rather than
        // Activated.
        await Put<bool>(admin, "api/Account/ChangeUserStatus", new { UserId = id, Status = "Active" });

        Assert.Equal("Deactivated", (await Put<bool>(admin, $"api/Account/ActivateDeactivateUser/{id}")).Message);
        // A deactivated user gets the same sign-in message as a Locked one.
        Assert.Equal("Account Locked", (await api.LoginAsync(email, api.DefaultPassword)).Message);
        Assert.Equal("Activated", (await Put<bool>(admin, $"api/Account/ActivateDeactivateUser/{id}")).Message);
        Assert.True((await api.LoginAsync(email, api.DefaultPassword)).IsSuccess);
        // After deletion the details lookup treats the user as absent.
        Assert.True((await Delete(admin, $"api/Account/DeleteUser/{id}")).Result);
        Assert.Equal("Not Found", (await admin.GetAsync<RegistrationRequestDto>($"api/Account/GetUserDetailsByUserId?userId={id}")).Message);
    }

    [Fact]
    public async Task UserComments_AddedCommentIsListed_UnknownUserRefused()
    {
        var (admin, id, _) = await NewUser();

        // The Id returned is assigned by the server and must be positive.
        var added = await admin.PostAsync<GetUserCommentResponseDto>("api/Account/AddUserComment", new { UserId = id, Comment = "Called about access" });
        var comments = (await admin.GetAsync<ResponseListDto<GetUserCommentResponseDto>>($"api/Account/GetUserComments?userId={id}")).Result!.Items;

        Assert.True(added.Result!.Id > 0);
        // Single also proves that a new user starts with no comments.
        Assert.Equal("Called about access", Assert.Single(comments).Comment);
        Assert.Equal("User not found", (await admin.PostAsync<GetUserCommentResponseDto>("api/Account/AddUserComment", new { UserId = 99999, Comment = "x" })).Message);
    }

    [Fact]
    public async Task GetUserActivity_ListsTheUsersAuditEntriesPaged()
    {
        var (admin, id, email) = await NewUser();
        // Signing in as the new user and then reading its profile should yield both a UserLogin
        // and a GetProfileSettings entry for that user.
        await (await api.SignedInClientAsync(email)).GetAsync<GetProfileSettingsDto>("api/Account/GetProfileSettings");

        // Both actions are awaited because entries are written in the background and may appear
        // one after the other.
        var activity = await Eventually(async () => (await admin.GetAsync<ResponseListDto<GetUserActivityResponseDto>>(
            $"api/Account/GetUserActivity?userId={id}&PageSize=100")).Result!.Items, a => a.Action == "GetProfileSettings", a => a.Action == "UserLogin");
        var page = (await admin.GetAsync<ResponseListDto<GetUserActivityResponseDto>>($"api/Account/GetUserActivity?userId={id}&PageSize=1")).Result!;

        // Order sorts the actions alphabetically, so GetProfileSettings comes before UserLogin,
        // and the pair must be the user's only entries.
        Assert.Equal(new[] { "GetProfileSettings", "UserLogin" }, activity.Select(a => a.Action).Order());
        // With PageSize=1 one item is returned, but TotalCount still counts every entry for the
        // user.
        Assert.Equal((1, activity.Count), (page.Items.Count, page.PaginationInfo.TotalCount));
    }

    [Fact]
    public async Task UserRoles_AssignListRemove_RefusesRepeatAndUnknownRole()
    {
        var (admin, id, _) = await NewUser();

        // The role with id 2 is assigned; the listing below reports it by the name User.
        Assert.True((await admin.PostAsync<bool>($"api/Account/AssignRoleToUser?userId={id}&roleId=2", new { })).Result);
        // Assigning the same role twice must fail.
        Assert.False((await admin.PostAsync<bool>($"api/Account/AssignRoleToUser?userId={id}&roleId=2", new { })).IsSuccess);
        Assert.Equal("Role not found", (await admin.PostAsync<bool>($"api/Account/AssignRoleToUser?userId={id}&roleId=99999", new { })).Message);
        Assert.Equal("User", Assert.Single((await admin.GetAsync<List<RoleLookupDto>>($"api/Account/GetUserRolesByUserId?userId={id}")).Result!).Name);

        Assert.True((await Delete(admin, $"api/Account/RemoveRoleFromUser?userId={id}&roleId=2")).Result);
        // An empty list after removal also shows that a new user starts with no roles.
        Assert.Empty((await admin.GetAsync<List<RoleLookupDto>>($"api/Account/GetUserRolesByUserId?userId={id}")).Result!);
    }

    [Fact]
    public async Task Roles_CreateRenameToggleDelete_RefuseDuplicateSuperAdminAndUnknownId()
    {
        var admin = await api.SignedInClientAsync();
        // Creating the role without an Id adds a new one.
        Assert.True((await admin.PostAsync<bool>("api/Role/CreateRole", new { RoleName = "Editor", Description = "Edits" })).IsSuccess);
        // The duplicate check ignores case, so editor clashes with Editor.
        Assert.Equal("Duplicate Record", (await admin.PostAsync<bool>("api/Role/CreateRole", new { RoleName = "editor" })).Message);
        Assert.False((await admin.PostAsync<bool>("api/Role/CreateRole", new { RoleName = "Super Admin" })).IsSuccess);
        var superAdminId = (await admin.GetAsync<ResponseListDto<GetRolesResponseDto>>("api/Role/GetRoles?Keyword=Super Admin")).Result!.Items.Single().Id;
        // Passing an Id to CreateRole edits that role, which is refused for Super Admin.
        Assert.Equal("You cannot manipulate Super Admin", (await admin.PostAsync<bool>("api/Role/CreateRole", new { Id = superAdminId, RoleName = "Chief" })).Message);
        Assert.Equal("Not Found", (await admin.PostAsync<bool>("api/Role/CreateRole", new { Id = 99999, RoleName = "Ghost" })).Message);
        var id = (await admin.GetAsync<ResponseListDto<GetRolesResponseDto>>("api/Role/GetRoles?Keyword=Editor")).Result!.Items.Single().Id;

        // Passing the Editor role's Id renames it to Reviewer rather than adding a role.
        Assert.True((await admin.PostAsync<bool>("api/Role/CreateRole", new { Id = id, RoleName = "Reviewer" })).IsSuccess);
        Assert.Equal("Deactivated", (await Put<bool>(admin, $"api/Role/ActivateDeactivateRole/{id}")).Message);
        // A deactivated role drops out of the lookups, while the second toggle brings it back.
        Assert.DoesNotContain((await admin.GetAsync<List<RoleLookupDto>>("api/Role/GetRoleLookups")).Result!, r => r.Id == id);
        Assert.Equal("Activated", (await Put<bool>(admin, $"api/Role/ActivateDeactivateRole/{id}")).Message);
        Assert.Contains((await admin.GetAsync<List<RoleLookupDto>>("api/Role/GetRoleLookups")).Result!, r => r.Name == "Reviewer");
        Assert.Equal("Not Found", (await Put<bool>(admin, "api/Role/ActivateDeactivateRole/99999")).Message);

        Assert.True((await Delete(admin, $"api/Role/DeleteRole/{id}")).Result);
        Assert.Empty((await admin.GetAsync<ResponseListDto<GetRolesResponseDto>>("api/Role/GetRoles?Keyword=Reviewer")).Result!.Items);
        // A second delete of the same role gives this message instead of Not Found.
        Assert.Equal("Unable to Delete", (await Delete(admin, $"api/Role/DeleteRole/{id}")).Message);
    }

    [Fact]
    public async Task RoleScreenPermissions_GrantListUpdateDelete_RefuseDuplicateAndUnknownScreen()
    {
        var admin = await api.SignedInClientAsync();
        // The reply is ignored; the role's id is found by keyword, which needs Auditor to be the
        // only matching role.
        await admin.PostAsync<bool>("api/Role/CreateRole", new { RoleName = "Auditor" });
        var roleId = (await admin.GetAsync<ResponseListDto<GetRolesResponseDto>>("api/Role/GetRoles?Keyword=Auditor")).Result!.Items.Single().Id;

        // Screen id 1 is assumed to exist and is used for both roles in this test.
        var created = (await admin.PostAsync<GetRoleScreenPermissionResponseDto>("api/RoleScreenPermission/CreateRoleScreenPermission",
            new { RoleId = roleId, ScreenId = 1, CanView = true })).Result!;
        Assert.Equal("Duplicate Record", (await admin.PostAsync<GetRoleScreenPermissionResponseDto>("api/RoleScreenPermission/CreateRoleScreenPermission", new { RoleId = roleId, ScreenId = 1 })).Message);
        Assert.Equal("Screen not found", (await admin.PostAsync<GetRoleScreenPermissionResponseDto>("api/RoleScreenPermission/CreateRoleScreenPermission", new { RoleId = roleId, ScreenId = 99999 })).Message);

        Assert.True((await Put<bool>(admin, $"api/RoleScreenPermission/UpdateCanEdit/{created.Id}", new { Value = true })).Result);
        var listed = (await admin.GetAsync<ResponseListDto<GetRoleScreenPermissionListResponseDto>>($"api/RoleScreenPermission/GetRoleScreenPermissions?RoleId={roleId}")).Result!.Items.Single();
        // CanView comes from creation, CanEdit from the update, and CanDelete keeps its false
        // default.
        Assert.Equal((true, true, false), (listed.CanView, listed.CanEdit, listed.CanDelete));

        await admin.PostAsync<bool>("api/Role/CreateRole", new { RoleName = "Accountant" });
        var otherRoleId = (await admin.GetAsync<ResponseListDto<GetRolesResponseDto>>("api/Role/GetRoles?Keyword=Accountant")).Result!.Items.Single().Id;
        await admin.PostAsync<GetRoleScreenPermissionResponseDto>("api/RoleScreenPermission/CreateRoleScreenPermission", new { RoleId = otherRoleId, ScreenId = 1, CanView = true });
        var byRoleName = (await admin.GetAsync<ResponseListDto<GetRoleScreenPermissionListResponseDto>>("api/RoleScreenPermission/GetRoleScreenPermissions?ScreenId=1&SortBy=RoleName&SortOrder=true&PageSize=100")).Result!.Items;
        // Sorting ascending by role name puts Accountant before Auditor; the filter ignores any
        // other roles holding screen 1.
        Assert.Equal(["Accountant", "Auditor"], byRoleName.Where(p => p.RoleId == roleId || p.RoleId == otherRoleId).Select(p => p.RoleName));

        Assert.True((await Delete(admin, $"api/RoleScreenPermission/DeleteRoleScreenPermission/{created.Id}")).Result);
        // Once deleted, the permission is no longer found by id.
        Assert.Equal("Not Found", (await admin.GetAsync<GetRoleScreenPermissionResponseDto>($"api/RoleScreenPermission/GetRoleScreenPermissionById?id={created.Id}")).Message);
    }

    [Fact]
    public async Task AuditLog_ShowsTheSignInAndNamesTheCalledMethod()
    {
        var admin = await api.SignedInClientAsync();
        // This call gives the audit log a GetProfileSettings entry to look for next to the sign-in
        // entry.
        await admin.GetAsync<GetProfileSettingsDto>("api/Account/GetProfileSettings");

        var logs = await Eventually(async () => (await admin.GetAsync<ResponseListDto<GetAuditLogResponseDto>>("api/AuditLog/GetAuditLogs?SortOrder=false&PageSize=50")).Result!.Items,
            l => l.Action == "GetProfileSettings", l => l.Action == "UserLogin");

        // The sign-in entry names the signed-in email in its Details text.
        Assert.Contains(logs, l => l.Action == "UserLogin" && l.Details == $"User '{api.AdminEmail}' logged in successfully");
        Assert.Contains(logs, l => l.Action == "GetProfileSettings" && l.Details == "AccountService.GetProfileSettings invoked");
        // Entries must carry the called service method's name, so no MoveNext action may be
        // recorded.
        Assert.DoesNotContain(logs, l => l.Action == "MoveNext");

        // A Debug entry shows as success, so the success filter returns it.
        var tenantId = (await api.LoginAsync(api.AdminEmail, api.DefaultPassword)).Result!.TenantId;
        // The entry is added straight through the repository in a fresh DI scope, which skips the
        // API and sets Level to Debug by hand.
        using (var scope = api.Services.CreateScope())
            await scope.ServiceProvider.GetRequiredService<IRepository<SystemLog>>().Add(new SystemLog { Level = "Debug", Message = "probe", Action = "DebugProbe", TenantId = tenantId });
        var success = (await admin.GetAsync<ResponseListDto<GetAuditLogResponseDto>>("api/AuditLog/GetAuditLogs?Status=success&Action=DebugProbe")).Result!.Items;
        Assert.Equal("success", Assert.Single(success).Status);
    }

    [Fact]
    public async Task Dashboard_CountsRecentUsersAndRoleSplit()
    {
        var (admin, id, _) = await NewUser();

        // At least three roles are counted: Admin, Super Admin and User.
        Assert.True((await admin.GetAsync<DashboardCountsDto>("api/Dashboard/GetDashboardCounts")).Result!.TotalRoles >= 3);
        Assert.Contains((await admin.GetAsync<ResponseListDto<RecentUserDto>>("api/Dashboard/GetRecentUsers?count=100")).Result!.Items, u => u.Id == id);
        // Exactly one user holds Super Admin, which holds only while no test in this class assigns
        // that role.
        Assert.Contains((await admin.GetAsync<List<RoleUserSplitDto>>("api/Dashboard/GetRoleUserSplit")).Result!, r => r.RoleName == "Super Admin" && r.UserCount == 1);
    }

    [Fact]
    public async Task TenantSwitch_SuperAdminReachesEveryTenant_UserOnlyTenantsWithItsAccount()
    {
        var (admin, userId, email) = await NewUser();
        // The account in the second tenant shares the new user's email but gets its own id there.
        long second, accountInSecond;
        using (var scope = api.Services.CreateScope())
        {
            second = (await scope.ServiceProvider.GetRequiredService<ITenantService>().CreateTenantAsync(new CreateTenantReqDto
                { Name = "Switch", TenantCode = "SWITCH", DataIsolationMode = "Shared", PrimaryDomain = "switch.test" })).Result!.Id;
            // The current user is set to id 0 in the new tenant before the same-email account is
            // created there.
            scope.ServiceProvider.GetRequiredService<ICurrentUserService>().SetMockUser(0, second);
            var account = new User { Email = email, TenantId = second };
            await scope.ServiceProvider.GetRequiredService<IIdentityService>().CreateUserAsync(account, api.DefaultPassword);
            accountInSecond = account.Id;
        }
        var adminId = (await admin.GetAsync<GetProfileSettingsDto>("api/Account/GetProfileSettings")).Result!.Id;
        // This user has no account in the second tenant and serves as the negative case.
        var (_, loneUser, _) = await NewUser();

        // The admin reaches its own tenant, expected as id 1, and the new one, in that order; a
        // further tenant created in this class would break this exact match.
        Assert.Equal(new[] { 1L, second }, (await admin.GetAsync<List<long>>($"api/TenantSwitch/GetAccessibleTenants?userId={adminId}")).Result);
        // Access needs an account with the same email in the target tenant.
        Assert.False((await admin.GetAsync<bool>($"api/TenantSwitch/CanSwitchTenant?userId={loneUser}&targetTenantId={second}")).Result);
        Assert.True((await admin.GetAsync<bool>($"api/TenantSwitch/CanSwitchTenant?userId={userId}&targetTenantId={second}")).Result);
        Assert.Equal("No access to this tenant", (await admin.PostAsync<string>($"api/TenantSwitch/SwitchTenant?userId={adminId}&targetTenantId=99999", new { })).Message);

        // A fresh client carries only the token returned by SwitchTenant, so its calls run in the
        // second tenant.
        var switched = api.Client();
        switched.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer",
            (await admin.PostAsync<string>($"api/TenantSwitch/SwitchTenant?userId={adminId}&targetTenantId={second}", new { })).Result);
        // The second tenant has only Admin and User, so Super Admin does not appear in its
        // lookups.
        Assert.Equal(new[] { "Admin", "User" }, (await switched.GetAsync<List<RoleLookupDto>>("api/Role/GetRoleLookups")).Result!.Select(r => r.Name));

        var user = await api.SignedInClientAsync(email);
        user.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer",
            (await user.PostAsync<string>($"api/TenantSwitch/SwitchTenant?userId={userId}&targetTenantId={second}", new { })).Result);
        // After switching, the profile read is that of the second tenant's account, not of the
        // original user.
        Assert.Equal(accountInSecond, (await user.GetAsync<GetProfileSettingsDto>("api/Account/GetProfileSettings")).Result!.Id);
    }

    [Fact]
    public async Task ExternalSignIn_GoogleAndMicrosoftFindUserByEmail_RefuseUnknownUserAndBadToken()
    {
        var client = api.Client();
        // The Google token identifies the user by its email claim, and domain=localhost selects
        // the tenant.
        var google = await client.PostAsync<AuthenticationResponseDto>($"api/ExternalAuth/AuthenticateWithGoogle?idToken={ProviderToken(new { sub = "g-1", email = api.AdminEmail })}&domain=localhost", new { });
        // The Microsoft token carries the email as preferred_username instead.
        var microsoft = await client.PostAsync<AuthenticationResponseDto>($"api/ExternalAuth/AuthenticateWithMicrosoft?idToken={ProviderToken(new { sub = "m-1", preferred_username = api.AdminEmail })}", new { });

        Assert.Equal(("Super Admin", api.AdminEmail), (google.Result!.Role, google.Result.Email));
        // Both providers resolve to the same admin account.
        Assert.Equal(google.Result.Id, microsoft.Result!.Id);
        var signedIn = api.Client();
        // The token from the Google reply is usable as a bearer token for ordinary calls.
        signedIn.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", google.Result.Token);
        Assert.Equal(api.AdminEmail, (await signedIn.GetAsync<GetProfileSettingsDto>("api/Account/GetProfileSettings")).Result!.Email);

        Assert.Equal("User not found", (await client.PostAsync<AuthenticationResponseDto>($"api/ExternalAuth/AuthenticateWithGoogle?idToken={ProviderToken(new { sub = "g-2", email = "nobody@test.local" })}", new { })).Message);
        // A value that does not parse as a token gives Invalid Credentials.
        Assert.Equal("Invalid Credentials", (await client.PostAsync<AuthenticationResponseDto>("api/ExternalAuth/AuthenticateWithGoogle?idToken=garbage", new { })).Message);
        // This token has no email, yet the failure reported is the unknown tenant domain.
        Assert.Equal("Tenant not found", (await client.PostAsync<AuthenticationResponseDto>($"api/ExternalAuth/AuthenticateWithGoogle?idToken={ProviderToken(new { sub = "g-1" })}&domain=nowhere.test", new { })).Message);
    }

    [Fact]
    public async Task ExternalAccount_LinkedFacebookIdSignsIn_UntilUnlinked()
    {
        var (admin, id, email) = await NewUser();
        var fbId = Guid.NewGuid().ToString("N");
        // The Facebook token carries only an id claim, so sign-in depends on an account linked to
        // that id.
        var token = ProviderToken(new { id = fbId });

        Assert.Equal("User not found", (await api.Client().PostAsync<AuthenticationResponseDto>($"api/ExternalAuth/AuthenticateWithFacebook?accessToken={token}", new { })).Message);
        // The provider is given in lower case here and in title case below, and both name the same
        // provider.
        Assert.True((await admin.PostAsync<bool>($"api/ExternalAuth/LinkExternalAccount?userId={id}&provider=facebook&providerId={fbId}", new { })).Result);
        Assert.Equal(email, (await api.Client().PostAsync<AuthenticationResponseDto>($"api/ExternalAuth/AuthenticateWithFacebook?accessToken={token}", new { })).Result!.Email);
        // The same Facebook id cannot be linked to a second user.
        Assert.Equal("Duplicate Record", (await admin.PostAsync<bool>($"api/ExternalAuth/LinkExternalAccount?userId={(await NewUser()).Id}&provider=Facebook&providerId={fbId}", new { })).Message);
        // Yahoo is not an accepted provider.
        Assert.False((await admin.PostAsync<bool>($"api/ExternalAuth/LinkExternalAccount?userId={id}&provider=Yahoo&providerId=y", new { })).IsSuccess);

        Assert.True((await Delete(admin, $"api/ExternalAuth/UnlinkExternalAccount?userId={id}&provider=Facebook")).Result);
        // A second unlink finds no link and reports Not Found.
        Assert.Equal("Not Found", (await Delete(admin, $"api/ExternalAuth/UnlinkExternalAccount?userId={id}&provider=Facebook")).Message);
        // After unlinking, the same token no longer signs in.
        Assert.False((await api.Client().PostAsync<AuthenticationResponseDto>($"api/ExternalAuth/AuthenticateWithFacebook?accessToken={token}", new { })).IsSuccess);
    }
}
