using DRAMEVAN.SQLiteDb;

namespace DRAMEVAN.Services;

/// <summary>
/// Tracks item and carton counts for one SKU and runs the per-item weight check: scan, wait for the
/// item to land on the scale, then accept it or wait until the rejected item is taken off again.
/// </summary>
public class ScaningService(SKULog skuLog, ConfigService configService, SqLiteDb liteDb, string userName)
{
    public event Action<DailyLog>? OnCartonFilled;

    public event Action<int>? OnItemCountChanged;

    public event Action<int>? OnBoxCountChanged;

    public event Action<decimal, decimal, WeightTolerance>? OnAcceptedWeightRangeChanged;

    public event Action? ScanShouldBeDisabled;

    public event Action? ScanShouldBeEnabled;

    public event Action<string>? OnScanStatusChanged;

    public event Action<DailyLog>? OnItemWeightAccepted;

    public event Action<DailyLog>? OnItemWeightRejected;

    public WeightTolerance? AcceptedWeightRange
    {
        get => _acceptedWeightRange;
        set
        {
            _acceptedWeightRange = value;
            if (_acceptedWeightRange == null) return;
            // Assigning null raises no event, so listeners keep showing the previous range.
            var (minAcceptedWeight, maxAcceptedWeight) = CalculateAcceptedWeightRange();
            OnAcceptedWeightRangeChanged?.Invoke(minAcceptedWeight, maxAcceptedWeight,
                _acceptedWeightRange!);
        }
    }

    public int ItemCount
    {
        get => _itemCount;
        set
        {
            if (_itemCount == value) return;
            _itemCount = value;
            OnItemCountChanged?.Invoke(value);
        }
    }

    public int BoxCount
    {
        get => _boxCount;
        set
        {
            if (_boxCount == value) return;
            _boxCount = value;
            OnBoxCountChanged?.Invoke(value);
        }
    }

    private readonly SKULog _skuLog = skuLog;
    private readonly ConfigService _configService = configService;
    private readonly SqLiteDb _liteDb = liteDb;
    private readonly string _userName = userName;
    private readonly string _desktopIp = configService.GetSystemIp();
    private int _itemCount;
    private int _boxCount;

    private ScanWeightState _weightState = ScanWeightState.ReadyForScan;

    private decimal? _lastStableCartonWeight;
    private decimal _baselineWeightBeforeScan;
    private decimal _failedItemBaselineWeight;

    private DailyLog? _pendingDailyLog;

    private readonly decimal _baselineReturnToleranceKg = 0.2m;   // for removal check
    private readonly decimal _placementMotionThresholdKg = 0.2m;  // movement after scan
    private WeightTolerance? _acceptedWeightRange;

    /// <summary>
    /// Calculates the accepted weight range for an item by applying the tolerance factor around the item weight.
    /// </summary>
    /// <returns>
    /// A tuple containing the minimum and maximum accepted weight values.
    /// Returns (0, 0) when <see cref="AcceptedWeightRange"/> is null.
    /// </returns>
    public (decimal MinAcceptedWeight, decimal MaxAcceptedWeight) CalculateAcceptedWeightRange()
    {
        if (AcceptedWeightRange == null) return (0, 0);
        // WeightToleranceFactor is a percentage. With ItemWeight 0.5 and factor 10, tolerance is
        // 0.1 and the range is 0.45 to 0.55.
        var tolerance = AcceptedWeightRange.WeightToleranceFactor / 100;
        var minAcceptedWeight = AcceptedWeightRange.ItemWeight * (1 - tolerance);
        var maxAcceptedWeight = AcceptedWeightRange.ItemWeight * (1 + tolerance);
        return (minAcceptedWeight, maxAcceptedWeight);
    }

    /// <summary>
    /// Determines whether an item's actual weight falls within the accepted range.
    /// </summary>
    /// <param name="actualWeight">The measured weight of the item.</param>
    /// <returns>
    /// true if <see cref="AcceptedWeightRange"/> is not null and <paramref name="actualWeight"/>
    /// is between the lower and upper tolerance bounds (inclusive); otherwise, false.
    /// </returns>
    public bool IsItemWeightWithinTolerance(decimal actualWeight)
    {
        if (AcceptedWeightRange == null) return false;
        var (lowerBound, upperBound) = CalculateAcceptedWeightRange();
        return actualWeight >= lowerBound && actualWeight <= upperBound;
    }

    /// <summary>
    /// Creates a daily log entry for an item and saves it to the database.
    /// </summary>
    /// <param name="fnsku">The FNSKU identifying the scanned item.</param>
    /// <param name="liveWeight">The current scale weight.</param>
    /// <param name="isFnskuWrong">Indicates whether the scanned FNSKU is wrong.</param>
    /// <param name="isWeightWrong">Indicates whether the item weight is wrong.</param>
    /// <param name="wrongFnsku">The wrongly scanned FNSKU, when applicable.</param>
    /// <param name="recordDate">The optional record date to use instead of the current date.</param>
    /// <returns>The inserted daily log entry.</returns>
    public DailyLog CreateAndInsertDailyLog(string fnsku, decimal liveWeight, bool isFnskuWrong, bool isWeightWrong,
        string wrongFnsku = "0", DateTime? recordDate = null)
    {
        var dailyLog = new DailyLog
        {
            FNSKU = fnsku,
            SYS_IP = _desktopIp,
            RECORD_DATE = recordDate ?? DateTime.Now,
            LIVE_WEIGHT = liveWeight,
            WRONG_FNSKU = wrongFnsku,
            IS_FNSKU_WRONG = isFnskuWrong,
            IS_WEIGHT_WRONG = isWeightWrong,
            USER_ID = _userName,
            MODEL_NO = _skuLog.ModelNo,
            MARKET_PLACE = _skuLog.MARKET_PLACE,
            PC_NAME = _configService.CurrentConfig.SiteID
        };

        // The ID comes from the insert, so the returned log can be matched to its stored row.
        dailyLog.ID = _liteDb.InsertDailyLog(dailyLog);
        return dailyLog;
    }

    /// <summary>
    /// Creates a carton entry and resets the current carton weight state.
    /// </summary>
    /// <param name="qr">The QR code of the carton.</param>
    /// <param name="productionOrder">The production order number.</param>
    /// <param name="weight">The final carton weight.</param>
    public void CreateCartonEntry(string qr, string productionOrder, decimal weight)
    {
        var modelLog = new ModelLog
        {
            QR = qr,
            MODEL_NO = _skuLog.ModelNo,
            SYS_IP = _desktopIp,
            RECORD_DATE = DateTime.Now,
            USER_ID = _userName,
            LIVE_WEIGHT = weight,
            PC_NAME = _configService.CurrentConfig.SiteID,
            MARKET_PLACE = _skuLog.MARKET_PLACE,
            PO_NO = productionOrder,
            PO_SKU = _skuLog.SKU,
        };
        _liteDb.InsertModelLog(modelLog);
        // Counts the box before the weight state is reset, so BoxCount listeners fire while the
        // old carton state is still in place.
        BoxCount++;
        // A new carton begins empty, so the previous stable weight and baseline no longer apply
        // and the next scan must wait for a fresh stable reading.
        ResetCurrentCartonWeightState();
    }

    /// <summary>
    /// Creates and saves a simple daily log entry without performing any weight validation.
    /// </summary>
    /// <param name="currentLiveWeight">The current live scale weight.</param>
    /// <returns>True after the daily log is saved and the scan status is updated.</returns>
    public bool CreateSimpleEntryWithoutWeightValidation(decimal currentLiveWeight)
    {
        var dailyLog = CreateAndInsertDailyLog(_skuLog.FNSKU, currentLiveWeight, false, false);
        ItemCount++;
        // A carton is full every ItemsPerBox items. With 12 per box, counts 12, 24 and 36 raise
        // OnCartonFilled. If ItemsPerBox is zero the modulo throws.
        if (ItemCount % _skuLog.ItemsPerBox == 0 && ItemCount > 0)
        {
            OnCartonFilled?.Invoke(dailyLog);
        }
        OnScanStatusChanged?.Invoke("Item scanned.");
        return true;
    }


    /// <summary>
    /// Validates the weight-tolerance state before scanning an article and starts the pending item process.
    /// </summary>
    /// <returns>
    /// True when validation passes and the item is marked pending; otherwise, false with a status message for the user.
    /// </returns>
    public bool BeginScannedArticleWithWeightValidation()
    {
        // Only one item can be pending at a time. A second scan is refused until the first one is
        // accepted or removed.
        if (_weightState != ScanWeightState.ReadyForScan)
        {
            OnScanStatusChanged?.Invoke("Previous item is still pending.");
            return false;
        }

        // The baseline must be a stable reading taken before the item is placed. Without one, the
        // item weight could not be derived.
        if (_lastStableCartonWeight == null)
        {
            OnScanStatusChanged?.Invoke("Wait for stable scale weight before scanning.");
            return false;
        }

        if (AcceptedWeightRange == null)
        {
            OnScanStatusChanged?.Invoke("Weight tolerance is not configured for this item.");
            return false;
        }

        if (AcceptedWeightRange.ItemWeight <= 0)
        {
            OnScanStatusChanged?.Invoke("Invalid expected item weight.");
            return false;
        }

        // Snapshot of the carton weight before placement. The item weight is later taken as the
        // stable weight minus this value.
        _baselineWeightBeforeScan = _lastStableCartonWeight.Value;

        // Only the record date is carried forward from here. The row is written when the weight
        // settles, so RECORD_DATE reflects the scan time.
        _pendingDailyLog = new DailyLog
        {
            MODEL_NO = _skuLog.ModelNo,
            FNSKU = _skuLog.FNSKU,
            MARKET_PLACE = _skuLog.MARKET_PLACE,
            RECORD_DATE = DateTime.Now,
            USER_ID = _userName,
            SYS_IP = _desktopIp,
            PC_NAME = _configService.CurrentConfig.SiteID
        };

        _weightState = ScanWeightState.WaitingForPlacementMotion;

        // Scanning stays off while an item is pending, so a second scan cannot overwrite the
        // baseline.
        ScanShouldBeDisabled?.Invoke();

        OnScanStatusChanged?.Invoke("Item scanned. Place item in carton.");
        return true;
    }


    /// <summary>
    /// Processes a newly stable carton weight while validation is enabled.
    /// </summary>
    /// <param name="stableCartonWeight">The stable weight reported by the scale for the current carton.</param>
    /// <remarks>
    /// The stored weight is always recorded. When tolerance is enabled, the method advances the
    /// pending item or failed-item removal state machine for the currently scanned article.
    /// </remarks>
    public void HandleStableWeight(decimal stableCartonWeight)
    {
        // Stored even when tolerance is off or no scan is pending, so the next scan has a current
        // baseline.
        _lastStableCartonWeight = stableCartonWeight;
        if (!_configService.CurrentConfig.EnableTolerance) return;
        // No item is pending, scanning is enabled but tolerance service has nothing active to wait for.
        // So the stable weight must be ignored until the user starts a scan using the carton scan button.
        if (_weightState == ScanWeightState.ReadyForScan) return;
        if (_weightState == ScanWeightState.WaitingForPlacementMotion)
        {
            // Math.Abs lets either an increase or a decrease count as motion.
            var placementChange = Math.Abs(stableCartonWeight - _baselineWeightBeforeScan);

            // A change under 0.2 kg is treated as no placement yet. An item lighter than 0.2 kg
            // never moves the state on.
            if (placementChange < _placementMotionThresholdKg)
            {
                OnScanStatusChanged?.Invoke("Item scanned. Place item in carton.");
                return;
            }

            FinalizePendingItemUsingStableWeight(stableCartonWeight);
            return;
        }
        if (_weightState == ScanWeightState.WaitingForFailedItemRemoval)
        {
            CheckFailedItemRemoved(stableCartonWeight);
            return;
        }
    }

    private DailyLog? FinalizePendingItemUsingStableWeight(decimal stableCartonWeight)
    {
        if (_pendingDailyLog == null)
        {
            OnScanStatusChanged?.Invoke("No pending item found. Ignoring stable weight.");
            return null;
        }

        // With a baseline of 3.10 and a stable weight of 3.62, the item weight is 0.52.
        var itemWeight = stableCartonWeight - _baselineWeightBeforeScan;

        var isWeightWrong = !IsItemWeightWithinTolerance(itemWeight);

        // Rejected items are logged too, with IS_WEIGHT_WRONG set, before the user removes them.
        var dailyLog = CreateAndInsertDailyLog(
            _pendingDailyLog.FNSKU,
            itemWeight,
            false,
            isWeightWrong,
            recordDate: _pendingDailyLog.RECORD_DATE
        );

        if (!isWeightWrong)
        {
            HandleAcceptedItem(dailyLog);
        }
        else
        {
            HandleRejectedItem(dailyLog);
        }

        return dailyLog;
    }

    private void HandleAcceptedItem(DailyLog dailyLog)
    {
        _pendingDailyLog = null;

        ItemCount++;

        if (ItemCount % _skuLog.ItemsPerBox == 0 && ItemCount > 0)
        {
            OnCartonFilled?.Invoke(dailyLog);
        }

        // Resetting the baseline to 0 is safe because the next scan always takes a fresh baseline
        // from the last stable weight.
        _baselineWeightBeforeScan = 0;
        _weightState = ScanWeightState.ReadyForScan;

        OnItemWeightAccepted?.Invoke(dailyLog);
        OnScanStatusChanged?.Invoke("Scan next item.");
        ScanShouldBeEnabled?.Invoke();
    }

    private void HandleRejectedItem(DailyLog dailyLog)
    {
        // Keeps the pre-placement weight as the target the scale must return to once the wrong
        // item is removed.
        _failedItemBaselineWeight = _baselineWeightBeforeScan;
        _pendingDailyLog = null;

        _weightState = ScanWeightState.WaitingForFailedItemRemoval;
        ScanShouldBeDisabled?.Invoke();
        OnScanStatusChanged?.Invoke("Weight mismatch. Remove item.");
        OnItemWeightRejected?.Invoke(dailyLog);
    }

    private void CheckFailedItemRemoved(decimal stableCartonWeight)
    {
        var currentDiff = Math.Abs(stableCartonWeight - _failedItemBaselineWeight);

        // The carton counts as restored within 0.2 kg of the old baseline, either way. ItemCount
        // is never increased for a rejected item.
        if (currentDiff <= _baselineReturnToleranceKg)
        {
            _failedItemBaselineWeight = 0;
            _baselineWeightBeforeScan = 0;
            _weightState = ScanWeightState.ReadyForScan;

            OnScanStatusChanged?.Invoke("Scan next item.");
            ScanShouldBeEnabled?.Invoke();
        }
        else
        {
            // Shown while the scale is still away from the baseline, and scanning stays disabled.
            OnScanStatusChanged?.Invoke("Wrong item removed");
            ScanShouldBeDisabled?.Invoke();
        }
    }

    /// <summary>
    /// Fetches the item count from the database, updating the internal state.
    /// </summary>
    public void FetchCounts()
    {
        ItemCount = _liteDb.GetItemCount(_skuLog.FNSKU, _skuLog.MARKET_PLACE);

        BoxCount = _liteDb.GetBoxCount(_skuLog.MARKET_PLACE, _skuLog.ModelNo);
        // The stored tolerance is loaded only when checking is on. Otherwise the range already set
        // is kept.
        if (_configService.CurrentConfig.EnableTolerance)
        {
            AcceptedWeightRange = _liteDb.GetAverageItemWeight(_skuLog.FNSKU, _skuLog.MARKET_PLACE);
        }
    }

    /// <summary>
    /// Inserts or updates the item weight tolerance settings.
    /// </summary>
    /// <param name="averageItemWeight">
    /// The average item weight used as the expected target weight for validation.
    /// Example: 0.5 kg.
    /// </param>
    /// <param name="weightTolerancePercentage">
    /// The acceptable weight deviation percentage from the expected item weight.
    /// This value defines how much variance is allowed before the scanned item is considered
    /// weight-invalid, causing a red alert and error beep during scanning. Example: 10, 20, or 25.
    /// </param>
    /// 
    /// <returns>
    /// True when the record was inserted or updated; otherwise, false.
    /// </returns>
    public bool InsertOrUpdateWeightTolerance(decimal averageItemWeight, decimal weightTolerancePercentage)
    {
        var tolerance = new WeightTolerance
        {
            ItemWeight = averageItemWeight,
            WeightToleranceFactor = weightTolerancePercentage,
        };
        var result = _liteDb.InsertOrUpdateWeightTolerance(_skuLog.FNSKU, _skuLog.MARKET_PLACE, tolerance);
        if (!result) return false;
        // Assigned only after the save succeeds, so the range in memory never differs from the
        // stored one.
        AcceptedWeightRange = tolerance;
        return true;
    }

    /// <summary>
    /// Resets all fields to their default values. Typically called at the start of a new session.
    /// </summary>
    public void ResetFields()
    {
        // An empty WeightTolerance rather than null, so the range-changed event still fires.
        AcceptedWeightRange = new WeightTolerance();
        ItemCount = 0;
        BoxCount = 0;
        ResetCurrentCartonWeightState();
    }

    private void ResetCurrentCartonWeightState()
    {
        _pendingDailyLog = null;
        _lastStableCartonWeight = null;
        _baselineWeightBeforeScan = 0;
        _failedItemBaselineWeight = 0;
        _weightState = ScanWeightState.ReadyForScan;
    }
}
