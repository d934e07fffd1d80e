using DRAMEVAN.Services.DTOs;
using DRAMEVAN.SQLiteDb;

namespace DRAMEVAN.Services;

/// <summary>
/// Sends unsynced article and carton logs to the server in the background, and works out how many
/// cartons of the chosen production order remain from the server's total and the cartons not yet
/// synced.
/// </summary>
public class CartonSyncService(SqLiteDb liteDb, ApiClient apiClient)
{
    private const int BatchSize = 100;
    private static readonly TimeSpan SyncInterval = TimeSpan.FromSeconds(5);

    /// <summary>
    /// Raised from a background thread with the server's total packed and the cartons remaining.
    /// </summary>
    public event Action<int, int>? OnTotalPackedCartonsUpdated;

    /// <summary>
    /// Raised from a background thread when no carton of the chosen order remains and
    /// SendNotification is set.
    /// </summary>
    public event Action? OnCartonsLimitReached;

    public string? MarketPlace { get; set; }
    public string? PoId { get; set; }
    public string? Sku { get; set; }
    public int TotalOrderedBoxes { get; set; }
    public bool SendNotification { get; set; }

    private readonly SqLiteDb _liteDb = liteDb;
    private readonly ApiClient _apiClient = apiClient;
    private CancellationTokenSource? _cancellation;

    public void Start()
    {
        if (_cancellation != null) return;
        _cancellation = new CancellationTokenSource();
        var token = _cancellation.Token;
        Task.Run(() => RunAsync(token));
    }

    public void Stop()
    {
        _cancellation?.Cancel();
        _cancellation = null;
    }

    /// <summary>
    /// Forgets the chosen order, so no remaining count or limit is worked out until one is chosen
    /// again.
    /// </summary>
    public void ResetFields()
    {
        MarketPlace = null;
        PoId = null;
        Sku = null;
        TotalOrderedBoxes = 0;
        SendNotification = false;
    }

    private async Task RunAsync(CancellationToken token)
    {
        while (!token.IsCancellationRequested)
        {
            try
            {
                await SyncArticleLogsAsync();
                int? totalPacked = await SyncCartonLogsAsync();
                await UpdateRemainingCartonsAsync(totalPacked);
            }
            catch (Exception ex)
            {
                // A failed round leaves the rows unsynced; the next round tries them again.
                AppLogger.Error("Background log sync failed", ex);
            }

            try
            {
                await Task.Delay(SyncInterval, token);
            }
            catch (TaskCanceledException)
            {
                return;
            }
        }
    }

    private async Task SyncArticleLogsAsync()
    {
        List<DailyLog> logs;
        do
        {
            logs = await _liteDb.GetUnsyncedArticleLogsAsync(BatchSize);
            if (logs.Count == 0) return;

            if (!await _apiClient.SyncArticleVerificationLogAsync(new ArticleSyncRequestDto { Articles = logs }))
                return;

            await _liteDb.MarkArticleLogsAsSyncedAsync(logs.Select(l => l.ID).ToList());
        }
        while (logs.Count == BatchSize);
    }

    /// <summary>
    /// Sends each batch grouped by PO and SKU, since a request names them once for all its cartons.
    /// Returns the server's total packed for the chosen order when one of the groups was that order.
    /// </summary>
    private async Task<int?> SyncCartonLogsAsync()
    {
        int? chosenOrderTotal = null;
        List<ModelLog> logs;
        do
        {
            logs = await _liteDb.GetUnsyncedCartonLogsAsync(BatchSize);

            foreach (var group in logs.GroupBy(l => (l.PO_NO, l.PO_SKU)))
            {
                var response = await _apiClient.SyncCartonVerificationLogAsync(new CartonSyncRequestDto
                {
                    PoId = group.Key.PO_NO,
                    Sku = group.Key.PO_SKU,
                    Cartons = group.ToList()
                });
                if (response == null) return chosenOrderTotal;

                await _liteDb.MarkCartonLogsAsSyncedAsync(group.Select(l => l.ID).ToList());
                if (group.Key.PO_NO == PoId && group.Key.PO_SKU == Sku)
                    chosenOrderTotal = response.TotalCartonsPacked;
            }
        }
        while (logs.Count == BatchSize);

        return chosenOrderTotal;
    }

    private async Task UpdateRemainingCartonsAsync(int? totalPacked)
    {
        string? marketPlace = MarketPlace, poId = PoId, sku = Sku;
        int totalOrderedBoxes = TotalOrderedBoxes;
        // Without an order that has ordered boxes there is no limit to count down to.
        if (string.IsNullOrEmpty(poId) || totalOrderedBoxes <= 0) return;

        // An empty batch asks the server for the order's total when this round sent none of its
        // cartons.
        totalPacked ??= (await _apiClient.SyncCartonVerificationLogAsync(
            new CartonSyncRequestDto { PoId = poId!, Sku = sku ?? string.Empty }))?.TotalCartonsPacked;
        if (totalPacked == null) return;

        int remaining = Math.Max(0,
            totalOrderedBoxes - totalPacked.Value - _liteDb.GetUnsyncedCartonCount(marketPlace, poId, sku));
        OnTotalPackedCartonsUpdated?.Invoke(totalPacked.Value, remaining);

        if (remaining == 0 && SendNotification)
            OnCartonsLimitReached?.Invoke();
    }
}
