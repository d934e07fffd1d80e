using DRAMEVAN.SQLiteDb;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace DRAMEVAN.Services.DTOs;

/// <summary>
/// A carton batch sent to the server. The PO and SKU are given once for the whole batch, not on
/// each carton.
/// </summary>
public class CartonSyncRequestDto
{
    /// <summary>
    /// The PO ID of the cartons being synced. Sent once for the entire batch
    /// because all cartons in a single session belong to the same PO.
    /// </summary>
    [JsonPropertyName("PO_ID")]
    public string PoId { get; set; } = string.Empty;

    /// <summary>
    /// The SKU of the cartons being synced. Sent once for the entire batch
    /// because all cartons in a single session belong to the same SKU.
    /// </summary>
    [JsonPropertyName("SKU_No")]
    public string Sku { get; set; } = string.Empty;

    /// <summary>
    /// The list of cartons to be synced to the server.
    /// </summary>
    [JsonPropertyName("cartons")]
    public List<ModelLog> Cartons { get; set; } = new List<ModelLog>();
}
