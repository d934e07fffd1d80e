/*
 * Describes one production order line: its order id, marketplace and SKU as strings defaulting to
 * empty, a box count and the order date.
 */
using System;

namespace DRAMEVAN.Services.DTOs
{
    public class ProductionOrderSyncResponseDto
    {
        public string ProductionOrderId { get; set; } = string.Empty;
        public string Marketplace { get; set; } = string.Empty;
        public string Sku { get; set; } = string.Empty;
        public int Boxes { get; set; }
        public DateTime OrderDate { get; set; }
    }
}
