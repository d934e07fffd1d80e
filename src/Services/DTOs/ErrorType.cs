/*
 * Lists the failure kinds a result can report; None is the default in the result DTOs.
 */
namespace DRAMEVAN.Services.DTOs
{
    public enum ErrorType
    {
        None,
        ArticleNotFound,
        MasterCartonMismatch,
        MasterCartonDuplicate,
        ApiError
    }
}
