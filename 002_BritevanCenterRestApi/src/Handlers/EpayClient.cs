/*
 * Talks to a payment service over HTTP. Each public operation builds an anonymous request object,
 * and PostRequestAsync serializes it to JSON, fetches a fresh client-credentials token through
 * GetAccessTokenAsync and posts to the up-interface path under _baseUrl. Operations differ only by
 * the operationType field in the body. A failed token or request is written to the console and
 * returned to the caller as null rather than thrown. Each instance owns one HttpClient, and its
 * default Authorization header is shared by every call made through it.
 */
using Britevan.Center.RestApi.Controllers;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Net;

namespace Britevan.Center.RestApi.Handlers
{
    public class EpayClient
    {
        private readonly string _baseUrl;
        private readonly string _clientId;
        private readonly string _clientSecret;
        private readonly string _terminalId;

        /// <summary>
        /// Shared by every request from this instance, including token requests, so default headers
        /// set on it carry over from one call to the next.
        /// </summary>
        private readonly HttpClient _httpClient;

        public EpayClient(string baseUrl, string clientId, string clientSecret, string terminalId)
        {
            _baseUrl = baseUrl;
            _clientId = clientId;
            _clientSecret = clientSecret;
            _terminalId = terminalId;
            _httpClient = new HttpClient();
        }

        /// <summary>
        /// Posts grant_type, client_id and client_secret as form fields to the oauth2/token path
        /// and returns the access_token property of the JSON reply; a non-success status returns
        /// null.
        /// </summary>
        private async Task<string> GetAccessTokenAsync()
        {
            // Access token almak için gerekli URL
            var tokenUrl = $"{_baseUrl}/up-interface/oauth2/token";

            // Token isteği için gerekli form-encoded içeriği
            var requestBody = new FormUrlEncodedContent(new Dictionary<string, string>
        {
            { "grant_type", "client_credentials" },
            { "client_id", _clientId },
            { "client_secret", _clientSecret }
        });

            var response = await _httpClient.PostAsync(tokenUrl, requestBody);

            if (!response.IsSuccessStatusCode)
            {
                Console.WriteLine($"Failed to get access token: {response.StatusCode}");
                return null;
            }

            // Gelen JSON cevapını parse et
            var responseContent = await response.Content.ReadAsStringAsync();
            dynamic jsonResponse = Newtonsoft.Json.JsonConvert.DeserializeObject(responseContent);

            // Access token'ı döndür
            return jsonResponse.access_token;
        }
        /// <summary>
        /// A new token is requested on every call, so each operation costs two round trips. Returns
        /// the raw response body, or null if either the token request or the main request fails.
        /// </summary>
        private async Task<string> PostRequestAsync(string endpoint, object requestBody)
        {
            // Tam URL'yi oluştur
            var url = $"{_baseUrl}/{endpoint}";

            // JSON verisini serialize et ve HTTP Content'e çevir
            var jsonRequestBody = Newtonsoft.Json.JsonConvert.SerializeObject(requestBody);
            var content = new StringContent(jsonRequestBody, Encoding.UTF8, "application/json");

            // Access token al
            var accessToken = await GetAccessTokenAsync();
            if (accessToken == null)
            {
                // Token alınamadıysa işlemi sonlandır
                return null;
            }


            // HTTP istek başlıklarına Authorization ekle
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            // POST isteği gönder
            var response = await _httpClient.PostAsync(url, content);

            // Yanıtın başarılı olup olmadığını kontrol et
            if (!response.IsSuccessStatusCode)
            {
                Console.WriteLine($"API request failed: {response.StatusCode}, {await response.Content.ReadAsStringAsync()}");
                return null;
            }

            // Yanıtı string olarak döndür
            return await response.Content.ReadAsStringAsync();
        }


        public async Task<string> DiagnosticAsync()
        {
            // operationDate is local time in yyyy-MM-dd HH:mm:ss form and referenceId is a fresh
            // GUID, so every diagnostic call is a distinct request.
            var requestBody = new
            {
                operationType = "DIAGNOSTIC",
                operationDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), // Örnek format
                referenceId = Guid.NewGuid().ToString(), // Rastgele bir GUID üretir
                terminalId = _terminalId

            };

            return await PostRequestAsync($"up-interface", requestBody);
        }

        public async Task<string> CatalogFirstCallAsync(int page)
        {
            object requestBody = new
            {
                operationType = "CATALOG",
                terminalId = _terminalId,
                operationDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                referenceId = Guid.NewGuid().ToString()
            };
            // Page 1 or less sends no page field at all; page 3, for example, adds "page": 3,
            // while 0 or -1 behave like page 1.
            if (page > 1)
                requestBody = new
                {
                    operationType = "CATALOG",
                    terminalId = _terminalId,
                    operationDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    referenceId = Guid.NewGuid().ToString(),
                    page = page
                };

            return await PostRequestAsync($"up-interface", requestBody);
        }


        public async Task<string> SaleAsync(string ean, int amount,string currency,string txid)
        {
            // Unlike the other operations, referenceId is the caller's txid, so calls with the
            // same txid share one reference; products is a single object holding ean, not a list.
            var requestBody = new
            {
                terminalId = _terminalId,
                operationType = "SALE",
                referenceId = txid,
                operationDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                products = new { ean = ean },
                amount = amount,
                currency = currency
            };
            return await PostRequestAsync($"up-interface", requestBody);
        }
    }
}
