/*
 * Holds a production order's identifier, which may be null.
 */
namespace DRAMEVAN.Services.DTOs
{
    public class ProductionOrderDto
    {
        public string? Id { get; set; }
    }
}
