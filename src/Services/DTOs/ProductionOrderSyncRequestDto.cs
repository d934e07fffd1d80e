/*
 * Requests production orders for a list of SKU strings, empty by default.
 */
using System.Collections.Generic;

namespace DRAMEVAN.Services.DTOs
{
    public class ProductionOrderSyncRequestDto
    {
        public List<string> Skus { get; set; } = new List<string>();
    }
}
