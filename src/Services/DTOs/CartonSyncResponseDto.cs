/*
 * Response body that carries a single count: the total cartons packed.
 */
using System.Text.Json.Serialization;

namespace DRAMEVAN.Services.DTOs;

public class CartonSyncResponseDto
{
    [JsonPropertyName("total_cartons_packed")]
    public int TotalCartonsPacked { get; set; }
}
