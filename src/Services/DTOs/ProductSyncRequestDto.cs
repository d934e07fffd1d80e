/*
 * Builds a product sync request as a list of marketplace and model-number pairs; the list and both
 * strings start empty rather than null.
 */
using System.Collections.Generic;

namespace DRAMEVAN.Services.DTOs
{
    public class ProductSyncRequestDto
    {
        public List<ProductSyncPairDto> Products { get; set; } = new List<ProductSyncPairDto>();
    }

    public class ProductSyncPairDto
    {
        public string Marketplace { get; set; } = string.Empty;
        public string ModelNumber { get; set; } = string.Empty;
    }
}
