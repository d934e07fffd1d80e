/*
 * Decides when the scale reading has settled. Each raw weight is first smoothed by a median of the
 * last five readings. The result is then kept with a timestamp in a 1.5-second window. The weight
 * counts as stable once the window holds at least 8 samples spanning no more than 0.20 kg.
 * StableWeightDetected then reports the window median on the change to stable or on a later shift
 * of at least 0.03 kg. WeightBecameUnstable fires on leaving the stable state. All state sits
 * under one lock, and events are raised only after the lock is released. Reset clears everything.
 */
using DRAMEVAN.Services.DTOs;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRAMEVAN.Services.WeightServices;

public class WeightStabilityService
{
    public event Action<decimal>? StableWeightDetected;
    public event Action? WeightBecameUnstable;

    /// <summary>
    /// Filtered weights with arrival times, trimmed to the stability window.
    /// </summary>
    private readonly Queue<WeightSample> _stabilitySamples = new();
    /// <summary>
    /// The most recent raw readings, used only for the median filter.
    /// </summary>
    private readonly Queue<decimal> _medianSamples = new();

    private readonly TimeSpan _stabilityWindow;
    private readonly decimal _stableBandKg;
    private readonly decimal _newStableWeightThresholdKg;
    private readonly int _minimumSamples;
    private readonly int _medianSampleCount;

    public WeightStabilityService()
    {
        // Samples older than 1.5 s are dropped and 8 are needed, so the scale must deliver at
        // least 8 readings within 1.5 s, over 5 per second, or stability is never reached.
        _stabilityWindow = TimeSpan.FromMilliseconds(1500);
        _stableBandKg = 0.20m;
        _newStableWeightThresholdKg = 0.03m;
        _minimumSamples = 8;
        _medianSampleCount = 5;
    }

    private decimal? _lastStableWeight;
    private bool _isStable;
    private readonly object _lock = new();

    /// <summary>
    /// Locked reads, so callers on other threads see a consistent value.
    /// </summary>
    public decimal? LastStableWeight
    {
        get
        {
            lock (_lock)
            {
                return _lastStableWeight;
            }
        }
    }

    public bool IsStable
    {
        get
        {
            lock (_lock)
            {
                return _isStable;
            }
        }
    }

    /// <summary>
    /// Handles a parsed scale reading and forwards the weight to stability detection.
    /// </summary>
    public void HandleParsedWeight(WeightParsingResult result)
    {
        if (result == null) return;
        // A failed parse is ignored entirely. It neither adds a sample nor marks the weight
        // unstable.
        if (!result.Success)
            return;

        // WeightParsingResult uses double Weight internally after parsing.
        // Convert it back to decimal when calling AddWeight.
        var weightKg = Convert.ToDecimal(result.Weight);

        AddWeight(weightKg);
    }

    /// <summary>
    /// Adds a raw scale reading and updates weight stability state.
    /// </summary>
    public void AddWeight(decimal rawWeightKg)
    {
        // The outcomes are gathered inside the lock, and the events are raised after it, so
        // handlers never run while the lock is held.
        decimal? newlyStableWeight = null;
        var becameUnstable = false;

        lock (_lock)
        {
            var now = DateTime.Now;
            // The median filter absorbs single spikes. For example, the raw readings 1.00, 1.00,
            // 5.00, 1.00, 1.00 filter to 1.00.
            var filteredWeight = ApplyMedianFilter(rawWeightKg);

            _stabilitySamples.Enqueue(new WeightSample(now, filteredWeight));
            // The new sample has age zero, so trimming never removes it.
            RemoveOldSamples(now);

            // With fewer than 8 samples in the window the weight is treated as unstable.
            if (!HasEnoughSamplesForDecision())
            {
                MarkUnstableIfNeeded(ref becameUnstable);
            }
            else
            {
                var isStillWindowStable = IsCurrentWindowStable(out var stableWeight);

                if (isStillWindowStable)
                {
                    var wasPreviouslyUnstable = !_isStable;

                    // For example, if the last reported weight is 2.00, a new median of 2.02 stays
                    // silent while 2.03 is reported.
                    var isDifferentStableWeight =
                        _lastStableWeight == null ||
                        Math.Abs(stableWeight - _lastStableWeight.Value) >= _newStableWeightThresholdKg;

                    _isStable = true;

                    // Raised on the change from unstable, or on a shift of at least 0.03 kg from
                    // the weight last reported. Repeated equal readings stay silent.
                    if (wasPreviouslyUnstable || isDifferentStableWeight)
                    {
                        _lastStableWeight = stableWeight;
                        newlyStableWeight = stableWeight;
                    }
                }
                else
                {
                    MarkUnstableIfNeeded(ref becameUnstable);
                }
            }
        }

        if (becameUnstable)
            WeightBecameUnstable?.Invoke();

        if (newlyStableWeight.HasValue)
        {
            // Exceptions from StableWeightDetected handlers are logged and swallowed. Exceptions
            // from WeightBecameUnstable handlers reach the caller.
            try
            {
                StableWeightDetected?.Invoke(newlyStableWeight.Value);
            }
            catch (Exception e)
            {
                AppLogger.Error("AddWeight", e);
            }
        }
    }

    /// <summary>
    /// Clears all buffered samples and resets stability state.
    /// </summary>
    public void Reset()
    {
        // The next stable weight after a reset is always reported, because _lastStableWeight is
        // null.
        lock (_lock)
        {
            _stabilitySamples.Clear();
            _medianSamples.Clear();
            _lastStableWeight = null;
            _isStable = false;
        }
    }

    private decimal ApplyMedianFilter(decimal rawWeightKg)
    {
        _medianSamples.Enqueue(rawWeightKg);

        // Keeps at most five raw readings. The first few medians are taken over fewer values.
        while (_medianSamples.Count > _medianSampleCount)
        {
            _medianSamples.Dequeue();
        }

        return CalculateMedian(_medianSamples.ToList());
    }

    private void RemoveOldSamples(DateTime now)
    {
        // Only samples strictly older than 1.5 s are removed.
        while (_stabilitySamples.Count > 0 &&
               now - _stabilitySamples.Peek().Time > _stabilityWindow)
        {
            _stabilitySamples.Dequeue();
        }
    }

    private bool HasEnoughSamplesForDecision()
    {
        return _stabilitySamples.Count >= _minimumSamples;
    }

    private bool IsCurrentWindowStable(out decimal stableWeight)
    {
        var values = _stabilitySamples
            .Select(x => x.WeightKg)
            .ToList();

        var minimum = values.Min();
        var maximum = values.Max();

        // For example, filtered values from 1.00 to 1.18 give a spread of 0.18, which is stable,
        // while a reading of 1.25 raises the spread to 0.25, which is not.
        var variation = maximum - minimum;

        stableWeight = CalculateMedian(values);

        return variation <= _stableBandKg;
    }

    private void MarkUnstableIfNeeded(ref bool becameUnstable)
    {
        // Reports unstable only on the change from stable, so repeated unsettled readings raise
        // the event once.
        if (_isStable)
        {
            _isStable = false;
            becameUnstable = true;
        }
    }

    private static decimal CalculateMedian(List<decimal> values)
    {
        if (values == null || values.Count == 0)
            return 0;

        // The list is sorted in place. Callers pass ToList copies, so the queues keep their
        // arrival order.
        values.Sort();

        var middleIndex = values.Count / 2;

        if (values.Count % 2 == 1)
            return values[middleIndex];

        // With an even count the two middle values are averaged. For example, 1, 2, 3, 4 gives
        // middleIndex 2 and a median of (2 + 3) / 2 = 2.5.
        return (values[middleIndex - 1] + values[middleIndex]) / 2;
    }

    /// <summary>
    /// An immutable pair of arrival time and filtered weight.
    /// </summary>
    private class WeightSample(DateTime time, decimal weightKg)
    {
        public DateTime Time { get; private set; } = time;

        public decimal WeightKg { get; private set; } = weightKg;
    }
}
