/*
 * Calls a remote voucher and product API. Each public method names an API function and its
 * PARAMETERS, and SendRequestAsync wraps them with the stored credentials into a JSON body. It
 * hashes that JSON with HMAC-SHA256, encrypts it with AES-CBC and posts it as multipart form data
 * to the given endpoint number. The raw response text is returned unparsed, and the credentials
 * and HttpClient are fixed per instance and reused by every call.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Threading.Tasks;
using System.Text.Json;

public class PayThemVVSClient
{
    private readonly string _domain;
    private readonly string _publicKey;
    private readonly string _privateKey;
    private readonly string _username;
    private readonly string _password;
    private readonly HttpClient _httpClient;
    /// <summary>
    /// Sent both inside the body as SOURCE_IP and in two request headers on every call.
    /// </summary>
    private readonly string _sourceIp = "203.0.113.10"; 

    public PayThemVVSClient(string domain, string publicKey, string privateKey, string username, string password)
    {
        _domain = domain;
        _publicKey = publicKey;
        _privateKey = privateKey;
        _username = username;
        _password = password;
        _httpClient = new HttpClient();
    }

    private string GenerateTimestamp()
    {
        // UTC with second precision; one request puts the same string into SERVER_TIMESTAMP and
        // the X-Timestamp header.
        return DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
    }

    private string GenerateHash(string content, string privateKey)
    {
        // The key is the UTF-8 bytes of the private key, and the result is 64 lowercase hex
        // characters with BitConverter's dashes removed.
        using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(privateKey)))
        {
            var hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(content));
            return BitConverter.ToString(hash).Replace("-", "").ToLower();
        }
    }

    private string EncryptContent(string content, string privateKey, string iv)
    {
        using (var aes = Aes.Create())
        {
            // AES accepts only 16, 24 or 32 key bytes and a 16-byte IV. The private key's UTF-8
            // form must have one of those lengths or this assignment throws.
            aes.Key = Encoding.UTF8.GetBytes(privateKey);
            aes.IV = Encoding.UTF8.GetBytes(iv);
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;

            var encryptor = aes.CreateEncryptor(aes.Key, aes.IV);
            using (var ms = new MemoryStream())
            {
                using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                using (var sw = new StreamWriter(cs))
                {
                    sw.Write(content);
                }
                // ToArray is read only after the writer and CryptoStream are disposed, because
                // disposal flushes the final padded block; reading earlier would lose it.
                return Convert.ToBase64String(ms.ToArray());
            }
        }
    }


    /// <summary>
    /// Reverses EncryptContent: it decodes the Base64 ciphertext, applies the same key and IV byte
    /// rules, strips PKCS7 padding and returns the text.
    /// </summary>
    private string DecryptContent(string encryptedBase64, string privateKey, string iv)
    {
        byte[] encryptedContent = Convert.FromBase64String(encryptedBase64);
        byte[] keyBytes = Encoding.UTF8.GetBytes(privateKey);
        byte[] ivBytes = Encoding.UTF8.GetBytes(iv);

        using (var aes = Aes.Create())
        {
            aes.Key = keyBytes;
            aes.IV = ivBytes;
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;

            var decryptor = aes.CreateDecryptor(aes.Key, aes.IV);
            using (var ms = new MemoryStream(encryptedContent))
            using (var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
            using (var sr = new StreamReader(cs))
            {
                return sr.ReadToEnd();
            }
        }
    }

    
    private async Task<string> SendRequestAsync(int endPoint, string functionCall, Dictionary<string, object> parameters)
    {
        string timestamp = GenerateTimestamp();
        // The first 16 characters of a Guid's default text are hex digits and hyphens, giving
        // exactly 16 ASCII bytes, the IV length AES-CBC needs. A fresh IV is made per request.
        string iv = Guid.NewGuid().ToString().Substring(0, 16); 
        string requestUrl = $"{_domain}/API/{endPoint}/";  

        // Create request body before encryption
        var requestBody = new Dictionary<string, object>
        {
            { "SERVER_DEBUG", false },
            { "FAULTY_PROXY", false },
            { "DEBUG_OUTPUT", true },
            { "PARAMETERS", parameters },
            { "ENCRYPT_RESPONSE", false },
            { "PUBLIC_KEY", _publicKey },
            { "PRIVATE_KEY", _privateKey },
            { "USERNAME", _username },
            { "PASSWORD", _password },
            { "FUNCTION", functionCall },
            { "SOURCE_IP", _sourceIp },
            { "API_VERSION", "2.2.7" },
            { "SERVER_URI", requestUrl },
            { "SERVER_TIMESTAMP", timestamp },
            { "SERVER_TIMEZONE", "Atlantic/Reykjavik" },
            { "HASH_STUB", new Random().Next(1000000000) }
        };

        // Hash and ciphertext both come from this one serialized string, so the hash covers the
        // plaintext JSON, not the encrypted form. HASH_STUB's random value makes each body differ
        // even for identical calls.
        string content = JsonSerializer.Serialize(requestBody);
        string encryptedContent = EncryptContent(content, _privateKey, iv);
        string hash = GenerateHash(content, _privateKey);

        var formData = new MultipartFormDataContent();
        formData.Add(new StringContent(_publicKey), "PUBLIC_KEY");
        formData.Add(new StringContent("AES-CBC-256-OPENSSL"), "ENC_METHOD");
        // The IV is sent unencrypted in the ZAPI field beside the ciphertext.
        formData.Add(new StringContent(iv), "ZAPI");
        formData.Add(new StringContent(encryptedContent), "CONTENT");

        var request = new HttpRequestMessage(HttpMethod.Post, requestUrl)
        {
            Content = formData
        };

        request.Headers.Add("X-Public-Key", _publicKey);
        request.Headers.Add("X-Hash", hash);
        request.Headers.Add("X-Timestamp", timestamp);
        request.Headers.Add("X-Sourceip", _sourceIp);
        request.Headers.Add("X-Forwarded-For-Override", _sourceIp);

        var response = await _httpClient.SendAsync(request);
        // Any non-success status throws HttpRequestException here, so callers only receive bodies
        // of successful responses.
        response.EnsureSuccessStatusCode();

        var responseBody = await response.Content.ReadAsStringAsync();
        return responseBody;
    }


    /// <summary>
    /// The wrappers below differ only in function name and parameters. endPoint becomes the number
    /// in the URL path, so 4 gives the domain followed by /API/4/.
    /// </summary>
    public async Task<string> GetAccountBalanceAsync(int endPoint)
    {
        string functionCall = "get_AccountBalance";
        var parameters = new Dictionary<string, object>();
        return await SendRequestAsync(endPoint, functionCall, parameters);
    }

    public async Task<string> GetOEMListAsync(int endPoint)
    {
        string functionCall = "get_OEMList";
        var parameters = new Dictionary<string, object>();
        return await SendRequestAsync(endPoint, functionCall, parameters);
    }

    public async Task<string> GetBrandListAsync(int endPoint)
    {
        string functionCall = "get_BrandList";
        var parameters = new Dictionary<string, object>();
        return await SendRequestAsync(endPoint, functionCall, parameters);
    }

    public async Task<string> GetProductListAsync(int endPoint)
    {
        string functionCall = "get_ProductList";
        var parameters = new Dictionary<string, object>();
        return await SendRequestAsync(endPoint, functionCall, parameters);
    }

    /// <summary>
    /// referenceId is a string here but an int in the sales-transaction lookups; each value is
    /// serialized with its own JSON type inside PARAMETERS.
    /// </summary>
    public async Task<string> GetVouchersAsync(int endPoint, string referenceId, string productId, int quantity)
    {
        string functionCall = "get_Vouchers";
        var parameters = new Dictionary<string, object>
        { 
            { "REFERENCE_ID", referenceId },
            { "PRODUCT_ID", productId },
            { "QUANTITY", quantity }
        };
        return await SendRequestAsync(endPoint, functionCall, parameters);
    }


    public async Task<string> GetProductInfoAsync(int endPoint, int productId)
    {
        string functionCall = "get_ProductInfo";
        var parameters = new Dictionary<string, object>
    {
        { "PRODUCT_ID", productId }
    };
        return await SendRequestAsync(endPoint, functionCall, parameters);
    }

    public async Task<string> GetProductAvailabilityAsync(int endPoint, int productId)
    {
        string functionCall = "get_ProductAvailability";
        var parameters = new Dictionary<string, object>
        {
            { "PRODUCT_ID", productId }
        };
        return await SendRequestAsync(endPoint, functionCall, parameters);
    }

    public async Task<string> GetAllProductAvailabilityAsync(int endPoint)
    {
        string functionCall = "get_AllProductAvailability";
        var parameters = new Dictionary<string, object>();
        return await SendRequestAsync(endPoint, functionCall, parameters);
    }

    /// <summary>
    /// The date strings are passed through unchanged; no parsing or validation happens before
    /// sending.
    /// </summary>
    public async Task<string> GetFinancialTransactionByDateRangeAsync(int endPoint, string fromDate, string toDate)
    {
        string functionCall = "get_FinancialTransaction_ByDateRange";
        var parameters = new Dictionary<string, object>
        {
            { "FROM_DATE", fromDate },
            { "TO_DATE", toDate }
        };
        return await SendRequestAsync(endPoint, functionCall, parameters);
    }


    public async Task<string> GetSalesTransactionByDateRangeAsync(int endPoint, string fromDate, string toDate)
    {
        string functionCall = "get_SalesTransaction_ByDateRange";
        var parameters = new Dictionary<string, object>
        {
            { "FROM_DATE", fromDate },
            { "TO_DATE", toDate }
        };
        return await SendRequestAsync(endPoint, functionCall, parameters);
    }


    public async Task<string> GetSalesTransactionByReferenceIdAsync(int endPoint, int referenceId)
    {
        string functionCall = "get_SalesTransaction_ByReferenceId";
        var parameters = new Dictionary<string, object>
        {
            { "REFERENCE_ID", referenceId }
        };
        return await SendRequestAsync(endPoint, functionCall, parameters);
    }


    public async Task<string> GetSalesTransactionByTransactionIdAsync(int endPoint, int referenceId, int transactionId)
    {
        string functionCall = "get_SalesTransaction_ByTransactionId";
        var parameters = new Dictionary<string, object>
        {
            { "REFERENCE_ID", referenceId },
            { "TRANSACTION_ID", transactionId }
        };
        return await SendRequestAsync(endPoint, functionCall, parameters);
    }


    public async Task<string> GetProductFormatsAsync(int endPoint)
    {
        string functionCall = "get_ProductFormats";
        var parameters = new Dictionary<string, object>();
        return await SendRequestAsync(endPoint, functionCall, parameters);
    }


    /// <summary>
    /// Takes no parameters, like the list calls; the empty PARAMETERS dictionary is serialized as
    /// an empty JSON object.
    /// </summary>
    public async Task<string> GetMaxAllowedVouchersPerCallAsync(int endPoint)
    {
        string functionCall = "get_MaxAllowedVouchersPerCall";
        var parameters = new Dictionary<string, object>();
        return await SendRequestAsync(endPoint, functionCall, parameters);
    }



}
