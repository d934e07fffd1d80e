/*
 * Turns raw scale text into a weight and raises WeightParsed exactly once per call, with either a
 * parsed value or a failure. The BigWeighingScale setting picks one of two text formats: a line
 * with a "kg" suffix, or '='-separated frames whose digits arrive reversed. Blank or unparsable
 * input gives a failed result with weight 0. Its message suggests the other scale type may be the
 * one connected.
 */
using DRAMEVAN.Services.DTOs;
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace DRAMEVAN.Services.WeightServices;

public class WeightParserService(ConfigService configService)
{
    private readonly ConfigService _configService = configService;

    public event Action<WeightParsingResult>? WeightParsed;

    public void ParseWeight(string data)
    {
        // Blank input still raises the event, so subscribers learn that nothing usable arrived.
        // The message names the scale type opposite to the configured one.
        if (string.IsNullOrWhiteSpace(data))
        {
            var emptyResult = new WeightParsingResult(
                success: false,
                weight: 0,
                successMessage: null,
                failureMessage: _configService.CurrentConfig.BigWeighingScale
                    ? "No data received. Connected device might be a SMALL weighing scale."
                    : "No data received. Connected device might be a BIG weighing scale."
            );

            WeightParsed?.Invoke(emptyResult);
            return;
        }

        bool success;
        double weight;
        string connectedScaleName;
        string missingScaleName;

        if (_configService.CurrentConfig.BigWeighingScale)
        {
            success = ParseBigScaleWeight(data, out weight);
            connectedScaleName = "Big";
            missingScaleName = "Small";
        }
        else
        {
            success = ParseSmallScaleWeight(data, out weight);
            connectedScaleName = "Small";
            missingScaleName = "Big";
        }

        // The weight is reported as 0 whenever parsing fails, and exactly one of the two messages
        // is set.
        var result = new WeightParsingResult(
            success: success,
            weight: success ? weight : 0,
            successMessage: success ? $"Machine connected ({connectedScaleName} Scale)" : null,
            failureMessage: success ? null : $"No data parsed. Possibly {missingScaleName} scale connected."
        );

        WeightParsed?.Invoke(result);
    }

    /// <summary>
    /// Regex.Match returns the first number followed by " kg". In " kg\r\n9.862 kg\r\n" the leading
    /// " kg" has no digits, so the match is "9.862 kg" and group 1 is "9.862".
    /// </summary>
    private bool ParseSmallScaleWeight(string message, out double weight)
    {
        weight = 0;

        // Example:
        // " kg\r\n9.862 kg\r\n"

        var match = Regex.Match(message, @"(\d+(\.\d+)?) kg");

        if (!match.Success)
            return false;

        // The invariant culture keeps '.' as the decimal separator whatever the PC's regional
        // settings are.
        return double.TryParse(
            match.Groups[1].Value,
            NumberStyles.Any,
            CultureInfo.InvariantCulture,
            out weight
        );
    }

    /// <summary>
    /// Each '='-separated part is reversed and parsed, and the last part that parses wins. For
    /// example, "...=50.120=" gives "021.05", which is 21.05.
    /// </summary>
    private bool ParseBigScaleWeight(string message, out double weight)
    {
        weight = 0;
        double? latestWeight = null;

        var parts = message.Split('=');

        for (int i = 0; i < parts.Length; i++)
        {
            // The last frame may be cut off mid-read; it counts only when no whole frame came
            // before it.
            if (i == parts.Length - 1 && latestWeight != null)
                break;

            // Whitespace and trailing dots are removed before the reversal, so "5.21." becomes
            // "5.21" and then reads as 12.5.
            var trimmedPart = parts[i].Trim().TrimEnd('.');

            if (string.IsNullOrEmpty(trimmedPart))
            {
                continue;
            }

            var reversedPart = new string(trimmedPart.Reverse().ToArray());

            // A part that fails to parse is skipped and does not clear an earlier value.
            // NumberStyles.Any also accepts signs, thousands separators and currency symbols.
            if (double.TryParse(
                    reversedPart,
                    NumberStyles.Any,
                    CultureInfo.InvariantCulture,
                    out var parsedWeight))
                latestWeight = parsedWeight;
        }

        // Parsing fails only when no part at all yielded a number.
        if (latestWeight == null)
        {
            return false;
        }

        weight = latestWeight.Value;
        return true;
    }
}
