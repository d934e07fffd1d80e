using DRAMEVAN.Services.DTOs;
using DRAMEVAN.SQLiteDb;

namespace DRAMEVAN.Services;
/// <summary>
/// Looks up article data, first locally and then from the server, and checks master-carton labels.
/// </summary>
internal class SkuService
{
    private readonly SqLiteDb _liteDb;
    private readonly ApiClient _apiClient;

    public SkuService(SqLiteDb liteDb)
    {
        _liteDb = liteDb;
        _apiClient = new ApiClient();
    }

    /// <summary>
    /// Retrieves SKU data based on marketplace, shipping mark, and optionally FNSKU.
    /// </summary>
    /// <param name="marketplace">The marketplace identifier.</param>
    /// <param name="shippingMark">
    /// Combined field in the format "ModelNo;QR". Example: "B-3625;T1_B-3625_ST26072025_1"
    /// </param>
    /// <param name="fnsku">Optional. The product FNSKU. Required for FBA articles.</param>
    /// <returns>A <see cref="FetchSkuResponseDto"/> holding the SKU details or the error that occurred.</returns>
    public async Task<FetchSkuResponseDto> GetSkuDataAsync(string marketplace, string shippingMark,
        string? fnsku = null, bool isFbuArticle = false)
    {
        // A mark without ';' yields an empty model number, with the whole text taken as the QR.
        var (modelNo, qr) = ParseShippingMark(shippingMark);

        // FBU articles are looked up by model number. Others are looked up by FNSKU, which must
        // then be given.
        var localSkuLog = isFbuArticle
            ? _liteDb.GetSkuLog(marketplace, "ModelNo", modelNo)
            : _liteDb.GetSkuLog(marketplace, "FNSKU", fnsku!);

        if (localSkuLog != null)
        {
            // The QR belongs to this carton scan, not to the stored article, so it overwrites
            // whatever the cached row held.
            localSkuLog.QR = qr;
            return new FetchSkuResponseDto { ErrorType = ErrorType.None, SKULog = localSkuLog };
        }
        try
        {

            var productResponse = isFbuArticle ?
                await _apiClient.GetSkuDataAsync(marketplace, ProductSearchType.ModelNumber, modelNo) :
                await _apiClient.GetSkuDataAsync(marketplace, ProductSearchType.Fnsku, fnsku!);
            if (productResponse == null)
            {
                return new FetchSkuResponseDto
                {
                    ErrorType = ErrorType.ArticleNotFound,
                    ErrorMessage = "Article is not available for this marketplace"
                };
            }
            // A server article whose model number differs from the carton label is refused and not
            // cached.
            if (!string.Equals(modelNo, productResponse.ModelNo, StringComparison.OrdinalIgnoreCase))
            {
                return new FetchSkuResponseDto
                {
                    ErrorType = ErrorType.MasterCartonMismatch,
                    ErrorMessage = "Invalid Master Carton"
                };
            }

            // The FBU branch leaves QR empty in the cached row, because cache hits overwrite QR
            // anyway.
            localSkuLog = isFbuArticle ? MapToSKULog(productResponse) : MapToSKULog(productResponse, qr);
            // Cached so later scans of the same article skip the server.
            _liteDb.InsertSkuLog(localSkuLog);
            return new FetchSkuResponseDto { ErrorType = ErrorType.None, SKULog = localSkuLog };


        }
        catch (Exception ex)
        {
            AppLogger.Error(ex.Message, ex);
            return new FetchSkuResponseDto
            {
                ErrorType = ErrorType.ApiError,
                ErrorMessage = ex.Message
            };
        }
    }



    /// <summary>
    /// Retrieves all SKU logs from the local database.
    /// </summary>
    /// <returns>A list of <see cref="SKULog"/> objects.</returns>
    public List<SKULog> GetAllSkuLogs()
    {
        return _liteDb.GetTodaySkuLogs();
    }

    /// <summary>
    /// Parses the shipping mark into model number and QR code parts.
    /// </summary>
    /// <param name="shippingMark">The shipping mark string (e.g., "ModelNo;QR").</param>
    /// <returns>A tuple containing the extracted ModelNo and QR.</returns>
    public (string modelNo, string qr) ParseShippingMark(string shippingMark)
    {
        var parts = shippingMark.Split(';');
        // Only the first two parts are used. Extra ';' parts are dropped.
        return parts.Length >= 2
            ? (parts[0].Trim(), parts[1].Trim())
            : (string.Empty, parts[0].Trim());
    }

    /// <summary>
    /// Maps the <see cref="ProductDetailResponseDto"/> to a <see cref="SKULog"/> entity.
    /// </summary>
    /// <param name="dto">The API response DTO object.</param>
    /// <param name="qr">The QR code extracted from the shipping mark.</param>
    /// <returns>A SKULog entity populated with appropriate values.</returns>
    private SKULog MapToSKULog(ProductDetailResponseDto dto, string qr = "")
    {
        return new SKULog
        {
            FNSKU = dto.Fnsku ?? string.Empty,
            SKU = dto.Sku ?? string.Empty,
            Title = dto.Title ?? string.Empty,
            ItemsPerBox = dto.ItemPerBox,
            Colour = dto.Colour ?? string.Empty,
            Size = dto.Size ?? string.Empty,
            ModelNo = dto.ModelNo ?? string.Empty,
            MARKET_PLACE = dto.Marketplace ?? string.Empty,
            QR = qr // QR from shipping mark string
        };
    }

    /// <summary>
    /// Validates the shipping mark against expected rules.
    /// </summary>
    /// <param name="shippingMark">The shipping mark string to validate.</param>
    /// <param name="expectedModelNo">The expected model number (e.g., SKUMaster.ModelNo).</param>
    /// <returns>
    /// A <see cref="ValidateShippingMarkDto"/> holding the error type and message, or the extracted QR code if valid.
    /// </returns>
    public ValidateShippingMarkDto ValidateCarton(string shippingMark, string expectedModelNo)
    {
        // Assuming QR (or ItemID) is the second part of the shipping mark.
        var (modelNo, qr) = ParseShippingMark(shippingMark);
        // Both model number and QR must be present. A mark without ';' always fails here.
        if (string.IsNullOrEmpty(modelNo) || string.IsNullOrEmpty(qr))
        {
            return new ValidateShippingMarkDto
            {
                ErrorType = ErrorType.MasterCartonMismatch,
                ErrorMessage = "Invalid Master Carton"
            };
        }

        // An empty expected model number skips the model check, so any model is accepted.
        if (!string.IsNullOrEmpty(expectedModelNo) && !expectedModelNo.Equals(modelNo, StringComparison.OrdinalIgnoreCase))
        {
            return new ValidateShippingMarkDto
            {
                ErrorType = ErrorType.MasterCartonMismatch,
                ErrorMessage = "Invalid Master Carton"
            };
        }

        // Each carton QR may be logged only once. This check runs after the model checks, so a
        // mismatch is reported ahead of a duplicate.
        if (_liteDb.CheckCartonExists(qr))
        {
            return new ValidateShippingMarkDto
            {
                ErrorType = ErrorType.MasterCartonDuplicate,
                ErrorMessage = "Qr Already Scanned"
            };
        }

        return new ValidateShippingMarkDto { ErrorType = ErrorType.None, Qr = qr };
    }
}
