/*
 * Fetches database listings and table-definition lines from an HTTP data service as JSON, blocking
 * on each request until the response arrives. One shared instance, created on the first read of
 * Instance, holds the single HttpClient. That client's base address comes from the
 * DATA_SERVICE_URL environment variable, or from a built-in default when the variable is unset.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Generate;
using Newtonsoft.Json;

namespace Database
{
    public class ApiClient
    {
        private static ApiClient _instance;
        private readonly HttpClient _client;

        /// <summary>
        /// Creates the shared instance on the first read and returns that same object on later
        /// reads.
        /// </summary>
        public static ApiClient Instance => _instance ?? (_instance = new ApiClient());

        private ApiClient()
        {
            _client = new HttpClient();
            _client.BaseAddress = new System.Uri(System.Environment.GetEnvironmentVariable("DATA_SERVICE_URL") ?? "http://data-service.example/");

            _client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
        }

        public List<System.Tuple<string, string>> ListDatabase(ListTypeEnum type)
        {
            HttpResponseMessage response = _client.GetAsync("api/ListDatabase?type="+(int)type).Result;
            if (response.IsSuccessStatusCode)
            {
                // Each returned string is split on ';' into a pair, e.g. "a;b" gives ("a", "b"),
                // and a string without ';' throws. A failed status returns null, unlike the empty
                // list from GetDatabase.
                return JsonConvert.DeserializeObject<IEnumerable<string>>(response.Content.ReadAsStringAsync().Result).Select(e => e.Split(';')).Select(s=> new System.Tuple<string, string>(s[0], s[1])).ToList();
            }
            return null;
        }

        public List<string> GetDatabase(string dbName)
        {
            // Uses the same endpoint as ListDatabase, selected by the dbName query parameter; the
            // returned lines are what FileToTable parses.
            HttpResponseMessage response = _client.GetAsync("api/ListDatabase?dbName=" + dbName).Result;
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<IEnumerable<string>>(response.Content.ReadAsStringAsync().Result).ToList();
            }
            return new List<string>();
        }

        public double GetVersion()
        {
            HttpResponseMessage response = _client.GetAsync("api/ListDatabase/GetVersion").Result;
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<double>(response.Content.ReadAsStringAsync().Result);
            }
            // A failed status reports version 0 instead of throwing.
            return 0;
        }
    }
}
