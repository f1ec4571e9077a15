/*
 * Holds shared message texts as constants. Being const, their values are copied into calling code
 * at compile time.
 */
namespace PribeVik.Common.Models.Responses;

public static class ResponseMsg
{
    public const string CreatedSuccessfully = "Created Successfully";
    public const string UpdatedSuccessfully = "Updated Successfully";
    public const string DeletedSuccessfully = "Deleted Successfully";
    public const string FectchedSuccessfully = "Fetched Successfully";
    public const string NotFound = "Not Found";
}
