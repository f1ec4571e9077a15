/*
 * Exercises the document and notification endpoints end to end, using signed-in HTTP clients from
 * the shared ApiFactory fixture. Document tests go through UploadAsync, which builds one multipart
 * form for both create and update. They then use DocumentsAsync to find what was stored by its
 * title or id. Notification tests start from NewUserAsync, which returns a fresh user whose
 * sign-in notifications are already marked read, so each test's unread count starts at zero. Every
 * test in the class shares the same fixture, so tests keep their data apart with random entity
 * ids, GUID titles or new users.
 */
using System.IO.Compression;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using PribeVik.Application.Common.Services.Documents.Dto;
using PribeVik.Application.Common.Services.Notifications.Dto;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Tests;

/// <summary>Documents need Azurite (blob storage) listening as appsettings' Storage says.</summary>
public class CommonTests(ApiFactory api) : IClassFixture<ApiFactory>
{
    /// <summary>
    /// Each property of the anonymous fields object becomes a text part named after that property,
    /// so every value must be non-null because ToString is called on it. The reply body is read as
    /// Response&lt;bool&gt; whatever the status code, which lets tests assert on refusal messages
    /// as well as on success.
    /// </summary>
    private static async Task<Response<bool>> UploadAsync(HttpClient client, byte[] bytes, string fileName, object fields)
    {
        var form = new MultipartFormDataContent();
        foreach (var property in fields.GetType().GetProperties())
            form.Add(new StringContent(property.GetValue(fields)!.ToString()!), property.Name);
        // An empty byte array leaves the File part out entirely. That is how
        // CreateDocument_WithoutFile_IsRefused sends a form with no file.
        if (bytes.Length > 0)
        {
            var file = new ByteArrayContent(bytes);
            file.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            form.Add(file, "File", fileName);
        }
        return (await (await client.PostAsync("api/Document/CreateUpdateDocument", form)).Content.ReadFromJsonAsync<Response<bool>>())!;
    }

    /// <summary>
    /// Only the first page, sized 100, is read. Tests find their own documents in it by a unique
    /// title or by id.
    /// </summary>
    private static async Task<List<GetDocumentsResponseDto>> DocumentsAsync(HttpClient client)
        => (await client.GetAsync<ResponseListDto<GetDocumentsResponseDto>>("api/Document/GetDocuments?pageSize=100")).Result!.Items;

    [Fact]
    public async Task Documents_UploadTwoForEntity_DownloadOneAndBothAsZip()
    {
        var admin = await api.SignedInClientAsync();
        // A random entity id between 1000 and 999999 keeps this test's two documents apart from
        // other Lead documents, so the bulk zip should hold just these two.
        var entityId = Random.Shared.Next(1000, 1_000_000);
        byte[] first = [1, 2, 3, 4], second = "second file"u8.ToArray();
        Assert.True((await UploadAsync(admin, first, "first.bin", new { Title = "First", EntityId = entityId, Identifier = "Lead" })).IsSuccess);
        Assert.True((await UploadAsync(admin, second, "second.txt", new { Title = "Second", EntityId = entityId, Identifier = "Lead" })).IsSuccess);
        // The id is looked up by title because the upload reply carries only a bool.
        var id = (await DocumentsAsync(admin)).Single(d => d.Title == "First").Id;

        Assert.Equal(first, await admin.GetByteArrayAsync($"api/Document/DownloadDocument?documentId={id}"));
        Assert.Equal(first, await admin.GetByteArrayAsync($"api/Document/ViewDocument?documentId={id}"));
        // The bulk download returns a zip of every document for the entity and identifier, and
        // each entry is named after the file name given at upload.
        using var zip = new ZipArchive(new MemoryStream(await admin.GetByteArrayAsync($"api/Document/DownloadBulkDocuments?entityId={entityId}&identifier=Lead")));
        // Each entry is copied fully into memory so its bytes can be compared with what was
        // uploaded. ToDictionary would throw if two entries shared a name.
        var entries = zip.Entries.ToDictionary(e => e.Name, e => { using var s = new MemoryStream(); e.Open().CopyTo(s); return s.ToArray(); });
        Assert.Equal(first, entries["first.bin"]);
        Assert.Equal(second, entries["second.txt"]);
    }

    [Fact]
    public async Task DownloadBulkDocuments_EntityWithoutDocuments_SaysNoFiles()
    {
        var admin = await api.SignedInClientAsync();

        // Entity 1 under identifier Nothing has no documents, so the reply carries a message
        // instead of a zip. It is read as Response<object> only to get that message.
        var response = await admin.GetAsync<object>("api/Document/DownloadBulkDocuments?entityId=1&identifier=Nothing");

        Assert.Equal("No files are currently attached", response.Message);
    }

    [Fact]
    public async Task Document_UpdateAppliesTitle_DeleteRemovesIt()
    {
        var admin = await api.SignedInClientAsync();
        // A GUID title makes the later Single lookup match exactly this document.
        var title = Guid.NewGuid().ToString("N");
        await UploadAsync(admin, [1], "a.bin", new { Title = title });
        var id = (await DocumentsAsync(admin)).Single(d => d.Title == title).Id;

        // Passing Id turns the same endpoint into an update of that document. The file bytes are
        // sent again because the form builder adds them whenever they are non-empty.
        Assert.True((await UploadAsync(admin, [1], "a.bin", new { Id = id, Title = "Renamed", Description = "changed" })).IsSuccess);
        var document = (await DocumentsAsync(admin)).Single(d => d.Id == id);
        Assert.Equal(("Renamed", "changed"), (document.Title, document.Description));
        Assert.True((await admin.SendAsync<bool>(HttpMethod.Delete, $"api/Document/DeleteDocument/{id}")).Result);
        // Once the document is deleted, both download and update by the same id answer Not Found.
        Assert.Equal("Not Found", (await admin.GetAsync<object>($"api/Document/DownloadDocument?documentId={id}")).Message);
        Assert.Equal("Not Found", (await UploadAsync(admin, [1], "a.bin", new { Id = id, Title = "x" })).Message);
    }

    [Fact]
    public async Task CreateDocument_WithoutFile_IsRefused()
    {
        var admin = await api.SignedInClientAsync();

        // An empty byte array leaves out the File part, and a create without a file is refused
        // with this message.
        Assert.Equal("File is required", (await UploadAsync(admin, [], "", new { Title = "x" })).Message);
    }

    /// <summary>
    /// The login call is used only to read the new user's Id. SignedInClientAsync(email) then
    /// returns a client acting as that user, and the admin client is needed only to create the
    /// account.
    /// </summary>
    private async Task<(HttpClient Client, long UserId)> NewUserAsync()
    {
        var email = await api.CreateUserAsync(await api.SignedInClientAsync());
        var userId = (await api.LoginAsync(email, api.DefaultPassword)).Result!.Id;
        var client = await api.SignedInClientAsync(email);
        // The two sign-ins' notifications are written in the background: wait for them, then clear them.
        for (var i = 0; i < 100 && (await NotificationsAsync(client)).Unread < 2; i++) await Task.Delay(50);
        // The poll above stops after 100 tries 50 ms apart, about five seconds. The mark-all reply
        // is not checked, so this step also passes when fewer notifications arrived.
        await client.PostAsync("api/Notification/MarkAllReadNotifications", null);
        return (client, userId);
    }

    /// <summary>
    /// isRead=false limits Items to unread notifications, at most 50 of them. The unread count does
    /// not arrive as a field of its own: it travels as a JSON object in PaginationInfo.Url and is
    /// parsed out of that string.
    /// </summary>
    private static async Task<(List<GetNotificationResponseDto> Items, int Unread)> NotificationsAsync(HttpClient client)
    {
        var list = (await client.GetAsync<ResponseListDto<GetNotificationResponseDto>>("api/Notification/GetNotifications?isRead=false&pageSize=50")).Result!;
        return (list.Items, JsonDocument.Parse(list.PaginationInfo!.Url!).RootElement.GetProperty("unreadCount").GetInt32());
    }

    [Fact]
    public async Task Notifications_CreateTwo_ListUnread_MarkOneThenAllRead()
    {
        var (user, userId) = await NewUserAsync();
        // The first notification's id is kept so it can be marked read on its own.
        var one = (await user.PostAsync<GetNotificationResponseDto>("api/Notification/CreateNotification", new { UserId = userId, Title = "One", Message = "m" })).Result!;
        await user.PostAsync<GetNotificationResponseDto>("api/Notification/CreateNotification", new { UserId = userId, Title = "Two", Message = "m" });
        Assert.Equal(2, (await NotificationsAsync(user)).Unread);

        Assert.True((await user.PostAsync<bool>("api/Notification/MarkNotificationRead", new { NotificationId = one.Id })).Result);
        // After One is marked read, the unread list holds only Two.
        Assert.Equal("Two", (await NotificationsAsync(user)).Items.Single().Title);
        Assert.True((await user.PostAsync<bool>("api/Notification/MarkAllReadNotifications", new { })).Result);
        Assert.Equal(0, (await NotificationsAsync(user)).Unread);
        // A second mark-all, with nothing left unread, gets a message back instead of true.
        Assert.Equal("No notification to update", (await user.PostAsync<bool>("api/Notification/MarkAllReadNotifications", new { })).Message);
    }

    [Fact]
    public async Task MarkNotificationRead_UnknownOrOtherUsersId_NotFound()
    {
        var (user, _) = await NewUserAsync();
        var (other, otherId) = await NewUserAsync();
        var theirs = (await other.PostAsync<GetNotificationResponseDto>("api/Notification/CreateNotification", new { UserId = otherId, Title = "T", Message = "m" })).Result!;

        // The other user's notification is refused with the same message as an id that does not
        // exist.
        Assert.Equal("Notification not found", (await user.PostAsync<bool>("api/Notification/MarkNotificationRead", new { NotificationId = theirs.Id })).Message);
        Assert.Equal("Notification not found", (await user.PostAsync<bool>("api/Notification/MarkNotificationRead", new { NotificationId = "99999" })).Message);
    }

    [Fact]
    public async Task ReminderScheduleCommentCommandTaskNotifications_ReachTheUsers()
    {
        var (user, userId) = await NewUserAsync();
        // Each notification endpoint takes its recipients as a JSON array of user ids in the body.
        // Here the only recipient is the new user.
        int[] to = [(int)userId];
        foreach (var url in new[] { "ReminderNotification?action=set", $"ScheduleNotification?entityId=7&identifier=Lead&currentUserId={userId}",
                     $"ScheduleReminderNotification?currentUserId={userId}", "CommentNotification?action=added",
                     "CommandNotification?entityId=7&identifier=User", "TaskNotification?entityId=7&identifier=Task" })
            (await user.PostAsJsonAsync("api/Notification/" + url, to)).EnsureSuccessStatusCode();

        // Sorting the titles makes the check independent of the order in which notifications were
        // written. Scheduler is expected twice among the six titles.
        var titles = (await NotificationsAsync(user)).Items.Select(n => n.Title).Order();
        Assert.Equal(["Comment added", "New Task Added", "Reminder set", "Scheduler", "Scheduler", "User Deactivated"], titles);
    }

    [Fact]
    public async Task ReminderNotification_ToUserZeroAlone_IsSkipped()
    {
        var (user, _) = await NewUserAsync();

        (await user.PostAsJsonAsync("api/Notification/ReminderNotification?action=set", new[] { 0 })).EnsureSuccessStatusCode();

        // A recipient list holding only user 0 produces no notification, yet the call itself still
        // succeeds.
        Assert.Equal(0, (await NotificationsAsync(user)).Unread);
    }
}
