/*
 * Holds one product's details as nullable strings, plus an items-per-box count that defaults to
 * zero; ProductSyncResponseDto returns a list of these.
 */
namespace DRAMEVAN.Services.DTOs
{
    public class ProductDetailResponseDto
    {
        public string? Fnsku { get; set; }
        public string? Sku { get; set; }
        public string? Title { get; set; }
        public int ItemPerBox { get; set; }
        public string? Colour { get; set; }
        public string? Size { get; set; }
        public string? ModelNo { get; set; }
        public string? Marketplace { get; set; }
    }
}
