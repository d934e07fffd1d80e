/*
 * Carries a SKU lookup outcome: an error kind and message, or the found SKULog, which may be null.
 */
using DRAMEVAN.SQLiteDb;

namespace DRAMEVAN.Services.DTOs
{
    public class FetchSkuResponseDto
    {
        public ErrorType ErrorType { get; set; } = ErrorType.None;
        public string ErrorMessage { get; set; } = string.Empty;
        public SKULog? SKULog { get; set; }
    }
}
