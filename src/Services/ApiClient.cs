/*
 * Wraps the HTTP calls the app makes to an authentication endpoint and to a REST API. The API
 * covers product details, product and production-order sync, carton and article verification logs,
 * QR existence checks and client PC registration. Base URLs come from environment variables and
 * fall back to constants, and every endpoint URL is built once in static fields. All calls share
 * one static HttpClient with a 30-second timeout, except production-order sync, which uses a
 * second client bounded by its own 500-second cancellation. Failure handling differs by method:
 * some log and return false or null, others throw to the caller.
 */
using DRAMEVAN.Services.DTOs;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace DRAMEVAN.Services
{
    public class ApiClient
    {
        /// <summary>
        /// USE_LOCAL_API picks between the two base URLs only when DRAMEVAN_API_URL is unset.
        /// </summary>
        private const bool USE_LOCAL_API = false;
        private const string LOCAL_BASE_URL = "https://localhost:7271/";
        private const string DEPLOYED_BASE_URL = "http://192.168.2.174:8080/";
        // The settings DRAMEVAN_AUTH_URL and DRAMEVAN_API_URL point the client at another server.
        private static readonly string _authenticationUrl = Environment.GetEnvironmentVariable("DRAMEVAN_AUTH_URL") ?? "https://portal.example/misarex/rest/auth/user/";

        private static readonly string _misarexBaseUrl = Environment.GetEnvironmentVariable("DRAMEVAN_API_URL") ?? (USE_LOCAL_API ? LOCAL_BASE_URL : DEPLOYED_BASE_URL);
        private static readonly string _skuDetailUrl = _misarexBaseUrl + "api/Product/details/v2";
        private static readonly string _productSyncUrl = _misarexBaseUrl + "api/Product/sync";
        private static readonly string _syncCartonVerificationLogUrl = _misarexBaseUrl + "api/CartonVerificationLogs/sync";
        private static readonly string _syncArticleVerificationLogUrl = _misarexBaseUrl + "api/ArticleVerificationLogs/sync";
        private static readonly string _productionOrderSyncUrl = _misarexBaseUrl + "api/ProductionOrders/sync";
        private static readonly string _clientActivityRegisterUrl = _misarexBaseUrl + "api/ClientActivity/register-client-pc";
        private static readonly string _clientActivityUpdateUrl = _misarexBaseUrl + "api/ClientActivity/update";
        private static readonly string _qrExistsUrl = _misarexBaseUrl + "api/CartonVerificationLogs/qr-exists/";

        /// <summary>
        /// The one shared instance reuses connections across calls. Its 30-second timeout makes a
        /// slow request throw a TaskCanceledException, which each method handles in its own way.
        /// </summary>
        private static readonly HttpClient _httpClient = new HttpClient
        {
            Timeout = TimeSpan.FromSeconds(30)
        };

        // Production order sync may take longer than the shared client's 30 seconds; its own
        // CancellationTokenSource bounds it instead.
        private static readonly HttpClient _productionOrderHttpClient = new HttpClient
        {
            Timeout = Timeout.InfiniteTimeSpan
        };

        /// <summary>
        /// Sends the username and password as escaped path segments of a GET request. A success
        /// status counts as authenticated unless the trimmed body is "NOT FOUND" in any letter
        /// case. Any failure status or exception gives false.
        /// </summary>
        public async Task<bool> AuthenticateUserAsync(string username, string password)
        {
            try
            {
                // Escaping keeps a '/' or '?' in either value from splitting the path: the user
                // "a/b" becomes "a%2Fb".
                string parameters = Uri.EscapeDataString(username) + "/" + Uri.EscapeDataString(password);
                HttpResponseMessage response = await _httpClient.GetAsync(_authenticationUrl + parameters);

                if (!response.IsSuccessStatusCode)
                {
                    return false;
                }

                string responseString = (await response.Content.ReadAsStringAsync()).Trim();
                return !responseString.Equals("NOT FOUND", StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception ex)
            {
                AppLogger.Error("Error authenticating user", ex);
                return false;
            }
        }

        /// <summary>
        /// Builds a query string from the three values. The enum is written by its member name.
        /// </summary>
        public async Task<ProductDetailResponseDto?> GetSkuDataAsync(
            string marketplace,
            ProductSearchType searchType,
            string searchValue)
        {
            string url =
                _skuDetailUrl +
                $"?Marketplace={Uri.EscapeDataString(marketplace)}" +
                $"&SearchType={searchType}" +
                $"&SearchValue={Uri.EscapeDataString(searchValue)}";

            try
            {
                HttpResponseMessage response = await _httpClient.GetAsync(url);
                string content = await response.Content.ReadAsStringAsync();

                // Status 400 and 404 both mean no product and return null before
                // EnsureSuccessStatusCode can throw. Other failure codes throw, and the catch logs
                // the URL and rethrows.
                if (response.StatusCode == System.Net.HttpStatusCode.BadRequest ||
                    response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    return null;
                }

                response.EnsureSuccessStatusCode();

                // Case-insensitive matching lets camelCase JSON fill the DTO's PascalCase
                // properties. A JSON null body returns null.
                return JsonSerializer.Deserialize<ProductDetailResponseDto>(
                    content,
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            }
            catch (Exception ex)
            {
                AppLogger.Error($"Error while fetching SKU data: {url}", ex);
                throw;
            }
        }

        /// <summary>
        /// Posts the carton log as JSON and returns the parsed response. It returns null on a
        /// failure status, a timeout or any other error, and logs only the errors that are not
        /// timeouts.
        /// </summary>
        public async Task<CartonSyncResponseDto?> SyncCartonVerificationLogAsync(CartonSyncRequestDto request)
        {
            try
            {
                string jsonData = JsonSerializer.Serialize(request);

                using var content = new StringContent(
                    jsonData,
                    Encoding.UTF8,
                    "application/json");

                using var response = await _httpClient.PostAsync(
                    _syncCartonVerificationLogUrl,
                    content);

                if (!response.IsSuccessStatusCode)
                    return null;

                string responseJson = await response.Content.ReadAsStringAsync();

                var dto = JsonSerializer.Deserialize<CartonSyncResponseDto>(
                    responseJson,
                    new JsonSerializerOptions
                    {
                        PropertyNameCaseInsensitive = true
                    });

                return dto;
            }
            catch (OperationCanceledException)
            {
                // Timeouts and cancellations return null without logging.
                return null;
            }
            catch (Exception ex)
            {
                AppLogger.Error("SyncCartonVerificationLogAsync failed", ex);
                return null;
            }
        }


        /// <summary>
        /// Returns only whether the status was a success; the response body is never read.
        /// </summary>
        public async Task<bool> SyncArticleVerificationLogAsync(ArticleSyncRequestDto request)
        {
            try
            {
                string jsonData = JsonSerializer.Serialize(request);
                using var content = new StringContent(jsonData, Encoding.UTF8, "application/json");

                using var response = await _httpClient.PostAsync(_syncArticleVerificationLogUrl, content);
                return response.IsSuccessStatusCode;
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            catch (Exception ex)
            {
                AppLogger.Error("SyncArticleVerificationLogAsync failed", ex);
                return false;
            }
        }

        /// <summary>
        /// Unlike the other sync calls, every failure here reaches the caller. A failure status or
        /// a null body throws, and the 500-second token ends the post with an
        /// OperationCanceledException.
        /// </summary>
        public async Task<List<ProductionOrderSyncResponseDto>> SyncProductionOrdersAsync(
            ProductionOrderSyncRequestDto request)
        {
            // This client's timeout is infinite, so this source is the only time limit on the
            // post.
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(500));

            string jsonData = JsonSerializer.Serialize(request);
            using var content = new StringContent(
                jsonData,
                Encoding.UTF8,
                "application/json");

            using var response = await _productionOrderHttpClient.PostAsync(
                _productionOrderSyncUrl,
                content,
                cts.Token);

            if (!response.IsSuccessStatusCode)
                throw new Exception(
                    $"Production order sync failed. Status code: {(int)response.StatusCode}");

            string json = await response.Content.ReadAsStringAsync();

            var result = JsonSerializer.Deserialize<List<ProductionOrderSyncResponseDto>>(
                json,
                new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                });

            // A JSON literal null deserializes to null and is treated as an error. An empty array
            // [] passes through as an empty list.
            if (result == null)
                throw new Exception("Production order sync returned empty response.");

            return result;
        }


        public async Task<bool> UpdateClientActivityAsync(string pcName)
        {
            try
            {
                // With default options the anonymous object serializes as {"pcName":"..."},
                // keeping the property name as written.
                var payload = JsonSerializer.Serialize(new { pcName });
                using var content = new StringContent(payload, Encoding.UTF8, "application/json");

                using var response = await _httpClient.PostAsync(_clientActivityUpdateUrl, content);

                // For a failure status, the code and response body are logged and false is
                // returned; nothing is thrown.
                if (!response.IsSuccessStatusCode)
                {
                    string responseBody = await response.Content.ReadAsStringAsync();
                    AppLogger.Error(
                        $"Error updating client activity. StatusCode: {(int)response.StatusCode} {response.StatusCode}. ResponseBody: {responseBody}");

                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                AppLogger.Error("Error updating client activity", ex);
                return false;
            }
        }

        /// <summary>
        /// Empty or whitespace input returns false without sending a request. A 404 also gives
        /// false, and other failure statuses throw into the catch, which gives false too.
        /// </summary>
        public async Task<bool> CheckQrExistsAsync(string qr)
        {
            if (string.IsNullOrWhiteSpace(qr))
                return false;

            try
            {
                var url = _qrExistsUrl + Uri.EscapeDataString(qr);
                var response = await _httpClient.GetAsync(url);

                if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                    return false;

                response.EnsureSuccessStatusCode();

                var json = (await response.Content.ReadAsStringAsync()).Trim();
                // Accepts either a bare true/false body or an object with an "exists" property.
                // For example, "true" and {"exists":true} both return true, but {"exists":"true"}
                // returns false because only the JSON true literal counts.
                if (bool.TryParse(json, out bool directBool))
                    return directBool;

                using var doc = System.Text.Json.JsonDocument.Parse(json);

                if (doc.RootElement.ValueKind == System.Text.Json.JsonValueKind.Object &&
                    doc.RootElement.TryGetProperty("exists", out var existsProp))
                {
                    return existsProp.ValueKind == System.Text.Json.JsonValueKind.True;
                }

                // Any other shape, such as an array or an object without "exists", counts as not
                // existing. A body that is not JSON makes Parse throw, which the catch also turns
                // into false.
                return false;
            }
            catch (Exception ex)
            {
                AppLogger.Error("Error checking QR exists", ex);
                return false;
            }
        }


        /// <summary>
        /// Posts the old and new names together. Unlike most methods here it rethrows after
        /// logging, so the caller sees the failure.
        /// </summary>
        public async Task RegisterOrRenameClientPcAsync(string oldPcName, string newPcName)
        {
            try
            {
                var payload = JsonSerializer.Serialize(new { oldPcName, newPcName });
                var content = new StringContent(payload, Encoding.UTF8, "application/json");

                var response = await _httpClient.PostAsync(_clientActivityRegisterUrl, content);
                response.EnsureSuccessStatusCode();
            }
            catch (Exception ex)
            {
                AppLogger.Error("Error registering/renaming client pc", ex);
                throw;
            }
        }

        /// <summary>
        /// Throws on a failure status or a JSON null body, so any value it returns is non-null.
        /// Network errors and timeouts reach the caller unlogged.
        /// </summary>
        public async Task<ProductSyncResponseDto?> SyncProductsAsync(ProductSyncRequestDto request)
        {
            string jsonData = JsonSerializer.Serialize(request);
            using var content = new StringContent(jsonData, Encoding.UTF8, "application/json");

            using var response = await _httpClient.PostAsync(_productSyncUrl, content);
            if (!response.IsSuccessStatusCode)
                throw new Exception($"Product sync failed. Status code: {(int)response.StatusCode}");

            string responseJson = await response.Content.ReadAsStringAsync();
            return JsonSerializer.Deserialize<ProductSyncResponseDto>(
                responseJson,
                new JsonSerializerOptions { PropertyNameCaseInsensitive = true })
                ?? throw new Exception("Product sync returned empty response.");
        }
    }
}
