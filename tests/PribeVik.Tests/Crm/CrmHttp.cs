/*
 * Extension helpers shared by the CRM tests: PUT and DELETE calls that return the parsed
 * Response<T>, a multipart form builder and short unique strings.
 */
using System.Net.Http.Json;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Tests.Crm;

public static class CrmHttp
{
    public static Task<Response<T>> PutAsync<T>(this HttpClient client, string url, object body)
        => client.SendAsync<T>(HttpMethod.Put, url, JsonContent.Create(body));

    public static Task<Response<bool>> DeleteJsonAsync(this HttpClient client, string url)
        => client.SendAsync<bool>(HttpMethod.Delete, url);

    /// <summary>A multipart form of the fields, with a small PNG under fileField when given.</summary>
    public static MultipartFormDataContent Form(object fields, string? fileField = null)
    {
        var form = new MultipartFormDataContent();
        foreach (var p in fields.GetType().GetProperties())
            form.Add(new StringContent(Convert.ToString(p.GetValue(fields))!), p.Name);
        // The file part holds four fixed bytes named image.png under the given field name.
        if (fileField != null) form.Add(new ByteArrayContent([0x89, 0x50, 0x4E, 0x47]), fileField, "image.png");
        return form;
    }

    /// <summary>
    /// Takes the first 10 lowercase hex characters of a new GUID, used to keep CNICs, keywords and
    /// names distinct between tests.
    /// </summary>
    public static string Unique() => Guid.NewGuid().ToString("N")[..10];
}
