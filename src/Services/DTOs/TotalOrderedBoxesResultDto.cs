/*
 * Reports a total box count, with a NotFound flag and a nullable total.
 */
namespace DRAMEVAN.Services.DTOs
{
    public class TotalOrderedBoxesResultDto
    {
        public bool NotFound { get; set; }
        public int? TotalBoxes { get; set; }
    }
}
