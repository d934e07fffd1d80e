/*
 * Holds the outcome of parsing a weight: a success flag, the weight value, and separate success
 * and failure messages, all set only through the constructor.
 */
namespace DRAMEVAN.Services.DTOs
{
    public class WeightParsingResult
    {
        public bool Success { get; }
        public double Weight { get; }
        public string SuccessMessage { get; }
        public string FailureMessage { get; }

        public WeightParsingResult(bool success, double weight, string successMessage, string failureMessage)
        {
            Success = success;
            Weight = weight;
            SuccessMessage = successMessage;
            FailureMessage = failureMessage;
        }
    }
}
