/*
 * Returns synced product details as a list that starts empty rather than null.
 */
using System.Collections.Generic;

namespace DRAMEVAN.Services.DTOs
{
    public class ProductSyncResponseDto
    {
        public List<ProductDetailResponseDto> Products { get; set; } = new List<ProductDetailResponseDto>();
    }
}
