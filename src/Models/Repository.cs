/*
 * Wraps every server call for member data in one lazily created singleton that shares a single
 * HttpClient with a Basic Authorization header built from the saved username and password. Each
 * network method first asks NetworkConnectivityChecker whether a network is up; if not, it shows a
 * message box and returns null or false without sending anything. Reads are GET requests with the
 * action and filters in the query string. Writes are form-urlencoded POSTs that name the action in
 * a field and carry members or number lists as JSON text. GetAllMembers also keeps its last result
 * in a static list, which SearchMembersAsync filters locally.
 */
using Newtonsoft.Json;
using Registry_Management.Properties;
using Registry_Management.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

namespace Registry_Management.Models
{
    public class Repository
    {
        /// <summary>
        /// Created on the first read of Instance and reused for the life of the process.
        /// </summary>
        private static Repository _instance;
        /// <summary>
        /// Static cache shared by all callers. Only a successful GetAllMembers writes it and
        /// SearchMembersAsync reads it, so it stays null until that call has succeeded once.
        /// </summary>
        private static List<Member> allMembers;

        /// <summary>
        /// Guards creation of _instance so that two threads reading Instance at once cannot build
        /// two repositories with separate clients.
        /// </summary>
        private static readonly object _lock = new object();
        /// <summary>
        /// One client serves all requests, so every call carries the same BaseAddress and
        /// Authorization header.
        /// </summary>
        private readonly HttpClient _httpClient;
        private readonly NetworkConnectivityChecker _connectivityChecker;
        
        /// <summary>
        /// Copied from Settings once in the constructor. The two endpoint values are used as paths
        /// joined to _server, either through BaseAddress or by plain concatenation.
        /// </summary>
        string _server;
        string _endpoint;
        string _resetPasswordEndpoint;



        /// <summary>
        /// Private, so Instance is the only way to get a repository. The settings fields must be
        /// read before the client is built, because CreateHttpClientWithBasicAuth uses _server.
        /// </summary>
        private Repository()
        {
            
            _server = Settings.Default.server;
            _endpoint = Settings.Default.endpoint;
            _resetPasswordEndpoint = Settings.Default.reset_password_endpoint;
            // Credentials are read once, here, and the client is kept for the life of the
            // singleton, so a later SetCredentials call does not change the Authorization
            // header of an instance that already exists.
            _httpClient = CreateHttpClientWithBasicAuth(); // Initialize the HttpClient when the repository instance is created
            _connectivityChecker = new NetworkConnectivityChecker();

        }

        public static Repository Instance
        {
            get
            {
                // The lock is taken on every read, not only the first; after creation it simply
                // returns the stored instance.
                lock (_lock)
                {
                    return _instance ?? (_instance = new Repository());
                }
            }
        }

        /// <summary>
        /// Builds the Basic credential by joining username and password with a colon, encoding that
        /// text as ASCII bytes and then as Base64. For example, user ab and password cd give ab:cd,
        /// which is sent as Basic YWI6Y2Q=.
        /// </summary>
        private HttpClient CreateHttpClientWithBasicAuth()
        {
            // BaseAddress lets the POST methods pass only the relative endpoint. The GET methods
            // that pass _server + _endpoint build an absolute URL, where BaseAddress plays no
            // part.
            var httpClient = new HttpClient
            {
                BaseAddress = new Uri(_server)
            };



            string username = Settings.Default.username;
            string password = Settings.Default.password;
            var authenticationString = Convert.ToBase64String(Encoding.ASCII.GetBytes(username + ":" + password));
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", authenticationString);

            return httpClient;
        }

        // Client with SSL validation enabled
        private HttpClient CreateHttpClientWithSSLValidation()
        {
            // Accepts a server certificate only when the platform reports no SSL policy errors.
            // This client gets the same BaseAddress but no Authorization header.
            var httpClient = new HttpClient(new HttpClientHandler
            {
                ServerCertificateCustomValidationCallback = (sender, cert, chain, sslPolicyErrors) =>
                {
                    // This basic validation ensures the certificate presented is correct.
                    return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
                }
            });

            httpClient.BaseAddress = new Uri(_server);

            return httpClient;
        }


        /// <summary>
        /// Returns the server's response body on success, null when offline, and a fixed Greek
        /// error text on any exception. A caller can therefore tell failure from success only by
        /// comparing the result against that text.
        /// </summary>
        public async Task<string> AddMember(Member newMember)
        {
            
            if (!_connectivityChecker.IsConnectedToInternet())
            {
                MessageBox.Show("Δεν υπάρχει διαθέσιμη σύνδεση στο διαδίκτυο. Ελέγξτε τη σύνδεση σας και δοκιμάστε ξανά.");
                return null;
            }
            var url = _endpoint;
            try
            {

                // The member travels as JSON inside one form field, escaped with
                // Uri.EscapeDataString so that characters such as & and = inside it cannot split
                // the form body.
                var json = JsonConvert.SerializeObject(newMember);
                var content = new StringContent($"action=addMember&newMember={Uri.EscapeDataString(json)}", Encoding.UTF8, "application/x-www-form-urlencoded");
                var response = await _httpClient.PostAsync(url, content);
                // A non-success status becomes an exception here, which the catch below reports as
                // the error text.
                response.EnsureSuccessStatusCode();

                return await response.Content.ReadAsStringAsync();

            }
            catch (Exception) { return ("Προέκυψε κάποιο σφάλμα"); }
        }

        /// <summary>
        /// Returns null when offline, on a non-success status or on any exception, and shows a
        /// message in each case. Only a parsed list replaces the cached allMembers.
        /// </summary>
        public async Task<List<Member>> GetAllMembers(string sortColumn = null)
        {
            if (!_connectivityChecker.IsConnectedToInternet())
            {
                MessageBox.Show("Δεν υπάρχει διαθέσιμη σύνδεση στο διαδίκτυο. Ελέγξτε τη σύνδεση σας και δοκιμάστε ξανά.");
                return null;
            }

            try
            {
                // The two settings are joined directly, so _server must end with a slash for them
                // to form a valid path.
                string url = _server + _endpoint + "?action=getAllMembers";

                // If a sort column is provided, append it to the URL
                if (!string.IsNullOrEmpty(sortColumn))
                {
                    // Added only when a column is given; a null or empty column leaves the
                    // parameter out entirely.
                    url += "&sortColumn=" + sortColumn;
                }

                var response = await _httpClient.GetAsync(url);

                if (response.IsSuccessStatusCode)
                {
                    var responseData = await response.Content.ReadAsStringAsync();
                    // Uses MemberConverter here, while the other member-list readers use
                    // BoolConverter.
                    List<Member> allMembersData =  JsonConvert.DeserializeObject<List<Member>>(responseData, new JsonSerializerSettings
                    {
                        Converters = new List<JsonConverter> { new MemberConverter() }
                    });
                    allMembers = allMembersData;
                    return allMembersData;
                }

                MessageBox.Show("Προέκυψε κάποιο σφάλμα");
                return null;
            }
            catch (Exception) { MessageBox.Show("Προέκυψε κάποιο σφάλμα"); return null; }
        }


        /// <summary>
        /// Unlike GetAllMembers, this method has no try/catch, so a failed request throws to the
        /// caller. A non-success status returns null with no message, and the result never touches
        /// the cache.
        /// </summary>
        public async Task<List<Member>> GetAllActiveMembers()
        {
            if (!_connectivityChecker.IsConnectedToInternet())
            {
                MessageBox.Show("Δεν υπάρχει διαθέσιμη σύνδεση στο διαδίκτυο. Ελέγξτε τη σύνδεση σας και δοκιμάστε ξανά.");
                return null;
            }

            string url = _server + _endpoint + "?action=getAllActiveMembers";
            var response = await _httpClient.GetAsync(url);

            if (response.IsSuccessStatusCode)
            {
                var responseData = await response.Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<List<Member>>(responseData, new JsonSerializerSettings
                {
                    Converters = new List<JsonConverter> { new BoolConverter() }
                });
            }
            return null;
        }

        /// <summary>
        /// Works like GetAllActiveMembers with a different action: exceptions propagate, a
        /// non-success status returns null silently, and the cache is left alone.
        /// </summary>
        public async Task<List<Member>> GetAllInactiveMembers()
        {
            if (!_connectivityChecker.IsConnectedToInternet())
            {
                MessageBox.Show("Δεν υπάρχει διαθέσιμη σύνδεση στο διαδίκτυο. Ελέγξτε τη σύνδεση σας και δοκιμάστε ξανά.");
                return null;
            }

            string url = _server + _endpoint + "?action=getAllInactiveMembers";
            var response = await _httpClient.GetAsync(url);

            if (response.IsSuccessStatusCode)
            {
                var responseData = await response.Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<List<Member>>(responseData, new JsonSerializerSettings
                {
                    Converters = new List<JsonConverter> { new BoolConverter() }
                });
            }
            return null;
        }

        /// <summary>
        /// Sends all five filters on every call, turning null values into empty strings. With only
        /// firstName Ana, the query carries firstName=Ana plus memberNumber=, lastName=, company=
        /// and telephone= with empty values.
        /// </summary>
        public async Task<List<Member>> GetMembersByFilters(string searchMemberNumber, string searchFirstName, string searchLastName, string searchCompany,
            string searchTelephone)
        {
            if (!_connectivityChecker.IsConnectedToInternet())
            {
                MessageBox.Show("Δεν υπάρχει διαθέσιμη σύνδεση στο διαδίκτυο. Ελέγξτε τη σύνδεση σας και δοκιμάστε ξανά.");
                return null;
            }


            // Handling multiple search conditions in URL
            var conditions = new Dictionary<string, string>
        {
            { "memberNumber", searchMemberNumber },
            { "firstName", searchFirstName },
            { "lastName", searchLastName },
            { "company", searchCompany },
            { "telephone", searchTelephone }
        };

            var url = _server +
                      _endpoint +
                      "?action=getMembersByFilters&"
                      + string.Join("&",
                          conditions.Select(kv => $"{kv.Key}={Uri.EscapeDataString(kv.Value ?? string.Empty)}"));
            var response = await _httpClient.GetAsync(url);

            if (response.IsSuccessStatusCode)
            {
                var responseData = await response.Content.ReadAsStringAsync();
                // Shows the raw response text in a message box before parsing it.
                MessageBox.Show(responseData);
                return JsonConvert.DeserializeObject<List<Member>>(responseData, new JsonSerializerSettings
                {
                    Converters = new List<JsonConverter> { new BoolConverter() }
                });
            }
            return null;
        }


        /// <summary>
        /// Returns true only after a success status. When offline, or on any exception, it shows a
        /// message and returns false.
        /// </summary>
        public async Task<bool> DeleteMember(Member memberToDelete)
        {
            if (!_connectivityChecker.IsConnectedToInternet())
            {
                MessageBox.Show("Δεν υπάρχει διαθέσιμη σύνδεση στο διαδίκτυο. Ελέγξτε τη σύνδεση σας και δοκιμάστε ξανά");
                return false;
            }
            try
            {
                var url = _endpoint;
                // Serializing an int yields just its digits, so member number 42 is sent as
                // memberId=42 and needs no escaping.
                var memberId = JsonConvert.SerializeObject(memberToDelete.MemberNumber);
                var content = new StringContent($"action=deleteMember&memberId={memberId}", Encoding.UTF8, "application/x-www-form-urlencoded");
                var response = await _httpClient.PostAsync(url, content);
                response.EnsureSuccessStatusCode();
                return true;
            }
            catch (Exception) { MessageBox.Show("Προέκυψε κάποιο σφάλμα"); return false; }
        }

        /// <summary>
        /// Resolves the relative endpoint through BaseAddress. On a non-success status or any
        /// exception it returns null with no message; only the offline case shows one.
        /// </summary>
        public async Task<List<string>> GetAllCompanies()
        {
            if (!_connectivityChecker.IsConnectedToInternet())
            {
                MessageBox.Show("Δεν υπάρχει διαθέσιμη σύνδεση στο διαδίκτυο. Ελέγξτε τη σύνδεση σας και δοκιμάστε ξανά.");
                return null;
            }
            try
            {
                var response = await _httpClient.GetAsync(_endpoint + "?action=getAllCompanies");
            if (response.IsSuccessStatusCode)
            {
                var responseData = await response.Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<List<string>>(responseData);
            }
            return null;
            }
            catch (Exception) {  return null; }
        }

        /// <summary>
        /// Same pattern as GetAllCompanies with a different action: a silent null on failure, and a
        /// message only when offline.
        /// </summary>
        public async Task<List<string>> GetCompanyAutoCompleteExistingInMembers()
        {
            if (!_connectivityChecker.IsConnectedToInternet())
            {
                MessageBox.Show("Δεν υπάρχει διαθέσιμη σύνδεση στο διαδίκτυο. Ελέγξτε τη σύνδεση σας και δοκιμάστε ξανά.");
                return null;
            }
            try
            {
            var response = await _httpClient.GetAsync(_endpoint + "?action=getCompanyAutoCompleteExistingInMembers");
            if (response.IsSuccessStatusCode)
            {
                var responseData = await response.Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<List<string>>(responseData);
            }
            return null;
            }
            catch (Exception) { return null; }
        }

        /// <summary>
        /// Sends the whole member as JSON in updatedMember, escaped as in AddMember. Any failure
        /// shows a message and returns false.
        /// </summary>
        public async Task<bool> UpdateMember(Member updatedMember)
        {
            if (!_connectivityChecker.IsConnectedToInternet())
            {
                MessageBox.Show("Δεν υπάρχει διαθέσιμη σύνδεση στο διαδίκτυο. Ελέγξτε τη σύνδεση σας και δοκιμάστε ξανά.");
                return false;
            }
            try
            {
                var url = _endpoint;
                var json = JsonConvert.SerializeObject(updatedMember);
                var content = new StringContent($"action=updateMember&updatedMember={Uri.EscapeDataString(json)}", Encoding.UTF8, "application/x-www-form-urlencoded");
                var response = await _httpClient.PostAsync(url, content);
                response.EnsureSuccessStatusCode();
                return true;
            }
            catch (Exception) { MessageBox.Show("Προέκυψε κάποιο σφάλμα"); return false; }
        }

        /// <summary>
        /// Filters the cached allMembers in memory, with no request and no connectivity check.
        /// GetAllMembers must have succeeded first and searchText must not be null, or the Where
        /// call or string.Contains throws.
        /// </summary>
        public async Task<List<Member>> SearchMembersAsync(string searchText)
        {
            try
            {
                // A member matches when any non-null text field contains searchText, ignoring
                // case, so ath matches a City of Athens. Notes and MemberNumber are not searched.
                // An empty searchText matches every member that has at least one non-null searched
                // field.
                return allMembers.Where(member =>
                   (member.FirstName != null && member.FirstName.Contains(searchText, StringComparison.OrdinalIgnoreCase)) ||
                   (member.LastName != null && member.LastName.Contains(searchText, StringComparison.OrdinalIgnoreCase)) ||
                   (member.FathersName != null && member.FathersName.Contains(searchText, StringComparison.OrdinalIgnoreCase)) ||
                   (member.Street != null && member.Street.Contains(searchText, StringComparison.OrdinalIgnoreCase)) ||
                   (member.StreetNumber != null && member.StreetNumber.Contains(searchText, StringComparison.OrdinalIgnoreCase)) ||
                   (member.City != null && member.City.Contains(searchText, StringComparison.OrdinalIgnoreCase)) ||
                   (member.IdentificationDocumentNumber != null && member.IdentificationDocumentNumber.Contains(searchText, StringComparison.OrdinalIgnoreCase)) ||
                   (member.Telephone != null && member.Telephone.Contains(searchText, StringComparison.OrdinalIgnoreCase)) ||
                   (member.Mobile != null && member.Mobile.Contains(searchText, StringComparison.OrdinalIgnoreCase)) ||
                   (member.Company != null && member.Company.Contains(searchText, StringComparison.OrdinalIgnoreCase)) ||
                   (member.Email != null && member.Email.Contains(searchText, StringComparison.OrdinalIgnoreCase)) ||
                   (member.Status != null && member.Status.Contains(searchText, StringComparison.OrdinalIgnoreCase))).ToList();
            }


            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Posts only an email field, with no action field, to the separate reset endpoint. Both
        /// catch branches show the same message and return false.
        /// </summary>
        public async Task<bool> SendEmailForNewPassword(string email)
        {
            if (!_connectivityChecker.IsConnectedToInternet())
            {
                MessageBox.Show("Δεν υπάρχει διαθέσιμη σύνδεση στο διαδίκτυο. Ελέγξτε τη σύνδεση σας και δοκιμάστε ξανά.");
                return false;
            }
            try
            {
                var url = _resetPasswordEndpoint;
                var content = new FormUrlEncodedContent(new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("email", email)
                    });
                var response = await _httpClient.PostAsync(url, content);
                response.EnsureSuccessStatusCode();
                return true;
            }
            catch (HttpRequestException e)
            {
                MessageBox.Show("Προέκυψε κάποιο σφάλμα");
                return false;
            }
            catch (Exception e)
            {
                MessageBox.Show("Προέκυψε κάποιο σφάλμα");
                return false;
            }
        }

        /// <summary>
        /// The number list travels as one JSON array field, so numbers 3 and 7 become [3,7], which
        /// FormUrlEncodedContent encodes as %5B3%2C7%5D.
        /// </summary>
        public async Task<bool> UpdateMultipleMembersStatusAsync(List<int> memberNumbers, string newStatus)
        {
            if (!_connectivityChecker.IsConnectedToInternet())
            {
                MessageBox.Show("Δεν υπάρχει διαθέσιμη σύνδεση στο διαδίκτυο. Ελέγξτε τη σύνδεση σας και δοκιμάστε ξανά.");
                return false;
            }
            try
            {
                var url = _endpoint;
                var content = new FormUrlEncodedContent(new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("action", "updateMultipleMembersStatus"),
                        new KeyValuePair<string, string>("memberNumbers", JsonConvert.SerializeObject(memberNumbers)),
                        new KeyValuePair<string, string>("newStatus", newStatus)
                    });
                var response = await _httpClient.PostAsync(url, content);
                response.EnsureSuccessStatusCode();
                return true;
            }
            catch (HttpRequestException e)
            {
                MessageBox.Show("Προέκυψε κάποιο σφάλμα");
                return false;
            }
            catch (Exception e)
            {
                // Exceptions other than HttpRequestException show their own message text instead
                // of the Greek notice.
                MessageBox.Show($"An unexpected error occurred: {e.Message}");
                return false;
            }
        }



        /// <summary>
        /// Only assigns the two values on Settings.Default. Call it before Instance is first read,
        /// because the constructor copies the credentials into the shared client.
        /// </summary>
        public static void SetCredentials(string user, string password)
        {
            Settings.Default.username = user;
            Settings.Default.password = password;
        }

        /// <summary>
        /// The parameter order differs from UpdateMultipleMembersStatusAsync: the code comes first,
        /// then the numbers. The action name is sent with its capital A exactly as written.
        /// </summary>
        public async Task<bool> AddMultipleCountryCodesAsync(string newCountryCode, List<int> memberNumbers)
        {
            if (!_connectivityChecker.IsConnectedToInternet())
            {
                MessageBox.Show("Δεν υπάρχει διαθέσιμη σύνδεση στο διαδίκτυο. Ελέγξτε τη σύνδεση σας και δοκιμάστε ξανά.");
                return false;
            }

            try
            {
                var url = _endpoint;
                var content = new FormUrlEncodedContent(new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("action", "AddMultipleCountryCodes"),
                        new KeyValuePair<string, string>("memberNumbers", JsonConvert.SerializeObject(memberNumbers)),
                        new KeyValuePair<string, string>("newCountryCode", newCountryCode)
                    });
                var response = await _httpClient.PostAsync(url, content);
                response.EnsureSuccessStatusCode();
                return true;
            }
            catch (HttpRequestException e)
            {
                MessageBox.Show("Προέκυψε κάποιο σφάλμα");
                return false;
            }
            catch (Exception e)
            {
                MessageBox.Show($"An unexpected error occurred: {e.Message}");
                return false;
            }
        }

        /// <summary>
        /// Sends the whole imported list as one JSON array in the importedMembers field, so every
        /// public property of each Member goes to the server.
        /// </summary>
        public async Task<bool> UpdateMembersFromFile(List<Member> importedMembers)
        {
            if (!_connectivityChecker.IsConnectedToInternet())
            {
                MessageBox.Show("Δεν υπάρχει διαθέσιμη σύνδεση στο διαδίκτυο. Ελέγξτε τη σύνδεση σας και δοκιμάστε ξανά.");
                return false;
            }

            try
            {
                var url = _endpoint;
                var importedMembersJson = JsonConvert.SerializeObject(importedMembers);// Serialize the imported data to JSON string

                var content = new FormUrlEncodedContent(new List<KeyValuePair<string, string>>
        {
            new KeyValuePair<string, string>("action", "updateMembersFromFile"),
            new KeyValuePair<string, string>("importedMembers", importedMembersJson)  // Send the JSON string
        });

                var response = await _httpClient.PostAsync(url, content);
                response.EnsureSuccessStatusCode();
                return true;
            }
            catch (HttpRequestException e)
            {
                MessageBox.Show("Προέκυψε κάποιο σφάλμα");
                return false;
            }
            catch (Exception e)
            {
                MessageBox.Show("Υπήρξε κάποιο σφάλμα.");
                return false;
            }
        }
    }
}
