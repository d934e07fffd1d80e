/*
 * Request body that carries a list of daily log entries under one JSON key.
 */
using DRAMEVAN.SQLiteDb;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace DRAMEVAN.Services.DTOs;

public class ArticleSyncRequestDto
{
    [JsonPropertyName("artciles")]
    public List<DailyLog> Articles { get; set; } = new List<DailyLog>();
}
