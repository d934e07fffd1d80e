/*
 * Names the two keys a product search can use: FNSKU or model number.
 */
namespace DRAMEVAN.Services.DTOs
{
    public enum ProductSearchType
    {
        Fnsku,
        ModelNumber
    }
}
