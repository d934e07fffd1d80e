/*
 * Carries a shipping-mark check result: an error kind and message, plus an optional QR string.
 */
namespace DRAMEVAN.Services.DTOs
{
    public class ValidateShippingMarkDto
    {
        public ErrorType ErrorType { get; set; } = ErrorType.None;
        public string ErrorMessage { get; set; } = string.Empty;
        public string? Qr { get; set; }
    }
}
