/*
 * Names the three states of the scan-and-weigh cycle; the enum's default value is ReadyForScan.
 */
namespace DRAMEVAN.Services
{
    public enum ScanWeightState
    {
        ReadyForScan,
        WaitingForPlacementMotion,
        WaitingForFailedItemRemoval
    }
}
