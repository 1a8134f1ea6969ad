/*
 * Checks over HTTP that the running service's start page lists the API, and that a kernel route
 * given a bad token answers with a JSON failure.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using Xunit;

namespace Britevan.Tests
{
    /// <summary>
    /// Drive the started program (start.sh) over HTTP; BRITEVAN_URL names it.
    /// </summary>
    public class WebApiTests
    {
        private static HttpClient Http => Api.Http;

        [Fact]
        public void StartPage_ListsTheApi()
        {
            string sayfa = Http.GetStringAsync("").Result;

            // The expected title writes ö and ü as numeric HTML entities, as the page text must
            // contain them.
            Assert.Contains("Pridetec WebAPIs D&#246;k&#252;manı", sayfa);
            Assert.Contains("api/kernel/create-token", sayfa);
            // The listing must leave out the team licence route.
            Assert.DoesNotContain("api/team/licence", sayfa);
        }

        [Fact]
        public void KernelRoute_WithABadToken_AnswersInvalidToken()
        {
            var cevap = JObject.Parse(Http.GetStringAsync("api/kernel/BADTOKEN/user-information").Result);

            // These casts throw if Status or InvalidToken is missing from the reply.
            Assert.False((bool)cevap["Status"]);
            Assert.True((bool)cevap["InvalidToken"]);
            Assert.Equal("Geçersiz token.", (string)cevap["Description"]);
        }
    }
}
