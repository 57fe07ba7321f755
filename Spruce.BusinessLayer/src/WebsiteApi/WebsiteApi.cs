/*
 * Client for the website's REST API, holding one authenticated HTTP session. The constructor
 * restores that session from a stored token. LogInAsync replaces it, and LogOut clears it. Most
 * calls build a URI from the base address, ApiVersion and a section path, then send the request
 * through the session's client. On success they deserialize the JSON or bytes. On any other status
 * they read the body as text and throw WebSiteApiException with the numeric status code. Only the
 * constructor, LogInAsync, LogOut, IsLoggedIn, IsHealthy and toJsonStringContent avoid
 * dereferencing the session, so other calls need a login first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Spruce.BusinessLayer.Interfaces;
using Spruce.BusinessLayer.Model.Exceptions;
using Spruce.BusinessLayer.Model.Profile;
using Spruce.BusinessLayer.Model.Reports;
using Spruce.BusinessLayer.Model.Session;
using Spruce.BusinessLayer.Model.Settings;
using Spruce.BusinessLayer.Properties;

namespace Spruce.BusinessLayer.WebsiteApi
{
    public class WebsiteApi : Interfaces.IWebsiteApi
    {
      

        private Interfaces.ILogger _logger;
        /// <summary>
        /// Holds the authenticated client and parsed token. It is null until a token parses, and
        /// again after LogOut, which is what IsLoggedIn reports.
        /// </summary>
        private HttpSession _session;
        private readonly WebApiConfiguration _configuration;
        /// <summary>
        /// Relative paths are resolved against this base by the Uri constructor. A path beginning
        /// with "/", such as "/health", replaces any path part of BaseUrl.
        /// </summary>
        private readonly Uri _baseUri;

        public WebsiteApi(
            WebApiConfiguration configuration,
            Interfaces.IUserSettings settings,
            Interfaces.ILogger logger)
        {
            _configuration = configuration;
            // A null or malformed BaseUrl makes construction throw.
            _baseUri = new Uri(configuration.BaseUrl);
            _logger = logger;
            // A stored token that fails to parse is logged and leaves the session null, so the
            // user starts out logged out instead of the constructor failing.
            if (settings.SessionToken?.Token != null && settings.SessionToken.Token.Length > 0)
            {
                try
                {
                    var sessionToken = createSessionToken(settings.SessionToken.Token);
                    _session = createHttpSession(sessionToken);
                }
                catch
                {
                    _logger.Log(LogLevel.Info, Subsystem.WebsiteCommunication, Resources.WrongToken);
                }
            }
        }

        /// <summary>
        /// Network failures and a missing session both land in the catch block and yield false, as
        /// does any non-success status. This call never throws for those cases.
        /// </summary>
        public async Task<bool> IsHealthy()
        {
            var uri = new Uri(_baseUri, "/health");
            bool isHealthy = false;
            try
            {
                var response = await _session.Client.GetAsync(uri);
                isHealthy = response.IsSuccessStatusCode;
            }
            catch (Exception exception)
            {
                _logger.Log(LogLevel.Info, Subsystem.WebsiteCommunication, "There is exception during communication with server.\n " + exception.Message +" \n "+exception.StackTrace);
            }
            
            return isHealthy;
        }

        public async Task<OperatorProfile> GetMyProfileAsync(SessionToken userSettingsSessionToken)
        {
            // The tester id comes from the session token's UserId, taken from the JWT when the
            // session was created.
            var uri = new Uri(_baseUri, _configuration.ApiVersion + _configuration.TesterManagement + "/" + _session.Token.UserId);
            var response = await _session.Client.GetAsync(uri);

            if (response.IsSuccessStatusCode)
            {
                var operatorProfileString = await response.Content.ReadAsStringAsync();
                ProfileDto profile = JsonConvert.DeserializeObject<ProfileDto>(operatorProfileString);
                return DtoToBusinessObjectMapper.convertDtoToOperatorProfile(profile);
            }
            var error = await response.Content.ReadAsStringAsync();
            throw new WebSiteApiException((int) response.StatusCode, error);
        }

        public async Task<IEnumerable<SpruceTimeZone>> SearchTimeZones()
        {
            var uri = new Uri(_baseUri, _configuration.ApiVersion + "/TypeValue/TimeZones");
            var response = await _session.Client.GetAsync(uri);

            if (response.IsSuccessStatusCode)
            {
                var timeZonesString = await response.Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<SpruceTimeZone[]>(timeZonesString);
            }
            var error = await response.Content.ReadAsStringAsync();
            throw new WebSiteApiException((int) response.StatusCode, error);
        }

        /// <summary>
        /// Posts the serial and test-id pairs as one JSON array, then matches the returned DTOs
        /// back to the requested ids.
        /// </summary>
        public async Task<IDictionary<string, TestDetails>> DownloadBundleTestDetails(string deviceSerial, List<string> deviceTestIds)
        {
            var uri = new Uri(_baseUri, _configuration.ApiVersion + _configuration.TestDetailsManagement + "/SearchByDeviceGroup");
            var testIds = deviceTestIds.Select(testDeviceId => new TestIdDto(deviceSerial, testDeviceId)).ToList();
            var json = JsonConvert.SerializeObject(testIds);
            var testIdsContent = new StringContent(json, Encoding.UTF8, "application/json");
            var response = await _session.Client.PostAsync(uri, testIdsContent);

            if (response.IsSuccessStatusCode)
            {
                var testDetailsBundleDtoString = await response.Content.ReadAsStringAsync();
                var testDetailsDtos = JsonConvert.DeserializeObject<List<TestDetailsDto>>(testDetailsBundleDtoString);
                var results = new Dictionary<string, TestDetails>();
                foreach (var deviceTestId in deviceTestIds)
                {
                    // Find takes the first non-null DTO with that deviceTestId. Ids the server did
                    // not return are left out of the dictionary instead of being mapped to null.
                    // For example, a request for "a" and "b" that returns only "b" yields one
                    // entry.
                    var testDto = testDetailsDtos.Find(testDetailsDto => testDetailsDto != null && testDetailsDto.deviceTestId == deviceTestId);
                    if (testDto != null)
                    {
                        results[deviceTestId] = DtoToBusinessObjectMapper.convertTestDetailsDtoToTestDetails(testDto);
                    }
                }
                return results;
            }

            var error = await response.Content.ReadAsStringAsync();
            throw new WebSiteApiException((int)response.StatusCode, error);
        }

        public async Task SendAgreementConfirmationNotfication()
        {
            var uri = new Uri(_baseUri, _configuration.ApiVersion + _configuration.Acount + "/AcceptEula");
            // The request has no body. Success is signalled only by the absence of an exception.
            var response = await _session.Client.PostAsync(uri, null);

            if (!response.IsSuccessStatusCode)
            {
                var error = await response.Content.ReadAsStringAsync();
                throw new WebSiteApiException((int) response.StatusCode, error);
            }
        }

         public async Task<byte[]> DownloadChart(string extId)
         {
             Debug.WriteLine("DownloadChart: extId: "+extId);
             // extId goes through EncodeUrl, which escapes only spaces.
             var uri = new Uri(_baseUri, _configuration.ApiVersion + _configuration.TestDetailsManagement+"/"+EncodeUrl(extId)+"/downloadChart/");
             var response = await _session.Client.GetAsync(uri);
            
             if (response.IsSuccessStatusCode)
             {
                 return await response.Content.ReadAsByteArrayAsync();
             }

             var error = await response.Content.ReadAsStringAsync();
             throw new WebSiteApiException((int) response.StatusCode, error);
         }


        public async Task<byte[]> DownloadCsv(string extId)
        {
            Debug.WriteLine("DownloadCsv: extId: " + extId);
            var uri = new Uri(_baseUri, _configuration.ApiVersion + _configuration.TestDetailsManagement + "/" + EncodeUrl(extId) + "/downloadCSV/");
            var response = await _session.Client.GetAsync(uri);
            
            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadAsByteArrayAsync();
            }

            var error = await response.Content.ReadAsStringAsync();
            throw new WebSiteApiException((int)response.StatusCode, error);
        }

        public async Task<string> GetReportDownloadUrl(string extId, string templateId)
        {
     
            Debug.WriteLine("GetReportDownloadUrl: extId: " + extId + ", templateId: "+templateId);
            var uri = new Uri(_baseUri, _configuration.ApiVersion + _configuration.TestDetailsManagement + "/" + EncodeUrl(extId) + "/ReportUrl/" + EncodeUrl(templateId));
            var response = await _session.Client.GetAsync(uri);
             
            if (response.IsSuccessStatusCode)
            {
                var reportUrlResponse = await response.Content.ReadAsStringAsync();
                // Only the Link field of the response object is returned.
                return JsonConvert.DeserializeObject<ReportUrlRersponseDto>(reportUrlResponse).Link;
            }

            var error = await response.Content.ReadAsStringAsync();
            throw new WebSiteApiException((int) response.StatusCode, error);
        }

	    /// <summary>
	    /// Login needs no existing session. On success it builds a new session and copies the
	    /// agreement flag and URL from the response onto the returned token. On failure it logs the
	    /// username and status, then throws AutorizationException with the reason phrase.
	    /// </summary>
	    public async Task<SessionToken> LogInAsync(string username, string password)
        {
            var uri = new Uri(_baseUri,  _configuration.ApiVersion + _configuration.Acount + "/Login");

            var loginDto = new LoginDto {email = username, password = password};

            var json = JsonConvert.SerializeObject(loginDto);
            var loginContent = new StringContent(json, Encoding.UTF8, "application/json");

            HttpResponseMessage response;
            // A standalone client is used here because no session, and so no authenticated client,
            // exists before login.
            using (var httpClient = new HttpClient())
            {
                response = await httpClient.PostAsync(uri, loginContent);
            }

            if (response.IsSuccessStatusCode)
            {
                var tokenJsonString = await response.Content.ReadAsStringAsync();
                var loginResponseDto = JsonConvert.DeserializeObject<LoginResponseDto>(tokenJsonString);
                var sessionToken = createSessionToken(loginResponseDto.token);
                // Any earlier session is replaced here, before the agreement fields are filled in
                // on the same token object.
                _session = createHttpSession(sessionToken);
                sessionToken.IsAgreementConfirmed = loginResponseDto.eula;
                sessionToken.AgreementUrl = loginResponseDto.eulaUrl;
                return sessionToken;
            }
            _logger.Log(LogLevel.Warning, Subsystem.WebsiteCommunication, $"Login failed: username:{username}, http code: {response.StatusCode} ");
            throw new AutorizationException(response.ReasonPhrase);
        }
	    
	    /// <summary>
	    /// ReadJwtToken only decodes the token without validating its signature, and throws on a
	    /// malformed string. UserId is the token's Id, its jti claim.
	    /// </summary>
	    private SessionToken createSessionToken(string token)
        {
            var handler = new JwtSecurityTokenHandler();
            var jsonToken = handler.ReadJwtToken(token);
 
            return new SessionToken
            {
                Token = token,
                UserId = jsonToken.Id
            };
        }

	    private HttpSession createHttpSession(SessionToken sessionToken)
        {
            return new HttpSession(sessionToken);
        }

        /// <summary>
        /// Clears only the local session; no request is sent to the server, and the result is true
        /// in every case.
        /// </summary>
        public bool LogOut(SessionToken token)
        {
           _session = null;
           return true;
        }

        public async Task<IEnumerable<ReportTemplate>> ReportTemplates(SessionToken token)
        {
            var uri = new Uri(_baseUri, _configuration.ApiVersion + "/TypeValue/ReportTemplateLayout");
            var response = await _session.Client.GetAsync(uri);

            if (response.IsSuccessStatusCode)
            {
                var layoutsData = await response.Content.ReadAsStringAsync();
                var layouts = JsonConvert.DeserializeObject<string[]>(layoutsData);
                // Each layout name is passed to ReportTemplate for both of its arguments.
                return layouts.Select(x=> new ReportTemplate(x,x)).ToArray();
            }

            var error = await response.Content.ReadAsStringAsync();
            throw new WebSiteApiException((int) response.StatusCode, error);
        }

        public async Task SendEmailReport(string extId, string templateId, IEnumerable<string> toEmails, IEnumerable<string> ccEmails)
        {
            // toEmails and ccEmails must be non-null, because string.Join and ToArray both
            // enumerate them.
            Debug.WriteLine($"SendEmailReport:extId: {extId}, templateId: {templateId}, toEmails: {string.Join(", ", toEmails)}, ccEmails: {string.Join(", ", ccEmails)}");
            var uri = new Uri(_baseUri, _configuration.ApiVersion + _configuration.TestDetailsManagement + "/" + EncodeUrl(extId)+ "/SendEmail");
            var dto = new SendEmailReportDto() {Recipients = toEmails.ToArray(), InCopy = ccEmails.ToArray(), Layout = templateId};
            var jsonContent = toJsonStringContent(dto);
            var response = await _session.Client.PostAsync(uri, jsonContent);

            if (response.IsSuccessStatusCode)
            {
                return;
            }

            var error = await response.Content.ReadAsStringAsync();
            throw new WebSiteApiException((int) response.StatusCode, error);
        }

        /// <summary>
        /// Fetches the current server profile first and hands it to the mapper together with the
        /// edited profile, then PUTs the mapped result. A failure at either step throws.
        /// </summary>
        public async Task<bool> UpdateMyProfileAsync(SessionToken userSettingsSessionToken, OperatorProfile profile)
        {
            var readUri = new Uri(_baseUri, _configuration.ApiVersion + _configuration.TesterManagement + "/" + _session.Token.UserId);
            var getResponse = await _session.Client.GetAsync(readUri);ProfileDto dto;
            if (getResponse.IsSuccessStatusCode)
            {
                var operatorProfileString = await getResponse.Content.ReadAsStringAsync();
                dto = JsonConvert.DeserializeObject<ProfileDto>(operatorProfileString);
            }
            else
            {
                var error = await getResponse.Content.ReadAsStringAsync();
                throw new WebSiteApiException((int)getResponse.StatusCode, error);
            }
            var uri = new Uri(_baseUri, _configuration.ApiVersion + _configuration.TesterManagement + "/" + _session.Token.UserId);
            // This is decided before mapping. A signature that was changed and is now null counts
            // as a removal, which needs a separate DeleteSignature call after the PUT succeeds.
            // The method then returns that call's result.
            bool needDeleteSignautre = profile.SignatureBase64HasBeenChanged && profile.SignatureBase64 == null;
            var profileDto = DtoToBusinessObjectMapper.convertOperatorProfileToProfileDto(profile, dto);
            var jsonContent = toJsonStringContent(profileDto);
            var response = await _session.Client.PutAsync(uri, jsonContent);

            if (response.IsSuccessStatusCode)
            {
                if (needDeleteSignautre)
                {
                    return await DeleteSignature();
                }
                return true;
            }
            else
            {
                var error = await response.Content.ReadAsStringAsync();
                throw new WebSiteApiException((int)response.StatusCode, error);
            }
           
        }

		/// <summary>
		/// Unlike the other lookups, a 404 returns null here instead of throwing. EncodeUrl escapes
		/// only spaces, so characters such as "&amp;" in the serial or id reach the query string
		/// unescaped.
		/// </summary>
		public async Task<TestDetails> SearchByDeviceAndTestId(DeviceId deviceId, string deviceTestId)
        {
            var uri = new Uri(_baseUri,
                              _configuration.ApiVersion + _configuration.TestDetailsManagement + "/SearchByDevice" + 
                              "?serialNumber=" + EncodeUrl(deviceId.Serial) + "&deviceTestId=" + EncodeUrl(deviceTestId));
            var response = await _session.Client.GetAsync(uri);

            if (response.IsSuccessStatusCode)
            {
                var testDetailsDtoString = await response.Content.ReadAsStringAsync();
                return DtoToBusinessObjectMapper.convertTestDetailsDtoToTestDetails(JsonConvert.DeserializeObject<TestDetailsDto>(testDetailsDtoString));
            }
            if (response.StatusCode == HttpStatusCode.NotFound)
            {
                return null;
            }

            var error = await response.Content.ReadAsStringAsync();
            throw new WebSiteApiException((int)response.StatusCode, error);
        }

        /// <summary>
        /// Null-valued members are left out of the JSON, so unset fields are not sent as explicit
        /// nulls.
        /// </summary>
        StringContent toJsonStringContent(object sendingObject)
        {
            var json = JsonConvert.SerializeObject(sendingObject, Formatting.None, new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore
            });
            return new StringContent(json, Encoding.UTF8, "application/json");
        }

        public bool IsLoggedIn()
        {
            return _session != null;
        }

        
        /// <summary>
        /// The deviceTestId check runs before any request, so a missing id throws without
        /// contacting the server. On success the server's id for the new record is returned.
        /// </summary>
        public async Task<string> UploadTestDetails(TestDetails testDetails)
        {
            var uri = new Uri(_baseUri, _configuration.ApiVersion + _configuration.TestDetailsManagement);
            var testDetaildDto = DtoToBusinessObjectMapper.convertTestDetailsToTestDetailsDto(testDetails);
            if (string.IsNullOrEmpty(testDetaildDto.deviceTestId))
            {
                throw new BusinessAssertionException("Cannot upload test details without TestID, received from monitor device");
            }
            using (var jsonContent = toJsonStringContent(testDetaildDto))
            {
                var response = await _session.Client.PostAsync(uri, jsonContent);

                if (response.IsSuccessStatusCode)
                {
                    var uploadTestDetailsDtoString = await response.Content.ReadAsStringAsync();
                    var uploadTestDetailsDto = JsonConvert.DeserializeObject<UploadTestDetailsDto>(uploadTestDetailsDtoString);
                     return uploadTestDetailsDto.id;
                }

                var error = await response.Content.ReadAsStringAsync();
                throw new WebSiteApiException((int)response.StatusCode, error);
            }
        }

        public async Task<TestDetails> DownloadTestDetails(string extTestId)
        {
            var uri = new Uri(_baseUri, _configuration.ApiVersion + _configuration.TestDetailsManagement + "/"+ EncodeUrl(extTestId));

            var response = await _session.Client.GetAsync(uri);

            if (response.IsSuccessStatusCode)
            {
                var testDetailsDtoString = await response.Content.ReadAsStringAsync();
                var testDetailsDto = JsonConvert.DeserializeObject<TestDetailsDto>(testDetailsDtoString);
                return DtoToBusinessObjectMapper.convertTestDetailsDtoToTestDetails(testDetailsDto);
            }

            var error = await response.Content.ReadAsStringAsync();
            throw new WebSiteApiException((int)response.StatusCode, error);
        }

        /// <summary>
        /// Sends a multipart form. The results bytes go in a "file" part named test.txt,
        /// isCompleted as "True" or "False", and the end time only when it has a value.
        /// </summary>
        public async Task<UploadResultsResponse> UploadTestResults(string extId, byte[] results, bool isCompleted, DateTime? end)
        {
            var uri = new Uri(_baseUri, _configuration.ApiVersion + _configuration.TestDetailsManagement + "/"+ EncodeUrl(extId) + "/UploadResult");
            using (var content = new MultipartFormDataContent())
            {
                var fileContent = new StreamContent(new System.IO.MemoryStream(results));
                fileContent.Headers.Add("Content-Type", "text/plain");
                content.Add(fileContent, "file", "test.txt");
                content.Add(new StringContent(isCompleted.ToString()), "isCompleted");
                if (end.HasValue)
                {
                    // The invariant culture gives a fixed month/day/year format with 24-hour time,
                    // whatever the device's locale.
                    content.Add(new StringContent(end.Value.ToString(CultureInfo.InvariantCulture)), "end");
                }
                using (var response = await _session.Client.PostAsync(uri, content))
                {
                    return await ProcessUploadResultsResponse(response);
                }
            }
        }

        /// <summary>
        /// PUTs the mapped details and then removes server-side photos that no longer exist
        /// locally. The deviceTestId check runs before any request.
        /// </summary>
        public async Task UpdateTestDetails(TestDetails testDetails)
        {
            var uri = new Uri(_baseUri, _configuration.ApiVersion + _configuration.TestDetailsManagement + "/" + testDetails.ExtId);
            var testDetaildDto = DtoToBusinessObjectMapper.convertTestDetailsToTestDetailsDto(testDetails);
            if (string.IsNullOrEmpty(testDetaildDto.deviceTestId))
            {
                throw new BusinessAssertionException("Cannot upload test details without TestID, received from monitor device");
            }
            using (var jsonContent = toJsonStringContent(testDetaildDto))
            {
                var response = await _session.Client.PutAsync(uri, jsonContent);

                if (response.IsSuccessStatusCode)
                {
                    // A null photo list counts as zero. With two photos on the server and none
                    // locally, index 2 is deleted and then index 1. With two on the server and one
                    // locally, only index 2 goes. With one on the server and none locally, only
                    // index 1 goes. A failed delete throws after the PUT has already been applied.
                    var count = testDetails.PhotosBase64?.Count ?? 0;
                    if (testDetails.ServerPhotoCount > 1 && count <= 1)
                        await DeletePhoto(testDetails.ExtId, 2);
                    if (testDetails.ServerPhotoCount > 0 && count == 0)
                        await DeletePhoto(testDetails.ExtId, 1);
                    return;
                }

                var error = await response.Content.ReadAsStringAsync();
                throw new WebSiteApiException((int)response.StatusCode, error);
            }
        }

        public async Task<bool> DeleteSignature()
        {
            // Targets the logged-in tester from the session token. It returns true on success and
            // throws otherwise.
            var uri = new Uri(_baseUri, _configuration.ApiVersion + _configuration.TesterManagement + "/" + _session.Token.UserId + "/DeleteSignature");
            using (var response = await _session.Client.PostAsync(uri, null))
            {
                return await ProcessResponse(response);
            }
        }

        public async Task<bool> DeletePhoto(string extId, int index)
        {
            // The photo index is put into the path as given. UpdateTestDetails uses 1 and 2.
            var uri = new Uri(_baseUri,
                _configuration.ApiVersion + _configuration.TestDetailsManagement + $"/{EncodeUrl(extId)}/DeletePhoto/{index}");
            using (var response = await _session.Client.PostAsync(uri, null))
            {
                return await ProcessResponse(response);
            }
        }

        /// <summary>
        /// Never returns false; any non-success status becomes a WebSiteApiException.
        /// </summary>
        private async static Task<bool> ProcessResponse(HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
            {
                return true;
            }

            var error = await response.Content.ReadAsStringAsync();
            throw new WebSiteApiException((int)response.StatusCode, error);
        }

        private static async Task<UploadResultsResponse> ProcessUploadResultsResponse(HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
            {
               var resp = response.Content?.ReadAsStringAsync().Result;
               // A missing or empty body is treated as a completed upload, not an error.
               if (string.IsNullOrEmpty(resp)) return new UploadResultsResponse(){IsCompleted = true};
               return JsonConvert.DeserializeObject<UploadResultsResponse>(resp);
            }

            var error = await response.Content.ReadAsStringAsync();
            throw new WebSiteApiException((int)response.StatusCode, error);
        }

        /// <summary>
        /// Only spaces are escaped: "A B" becomes "A%20B". A null part becomes an empty string, so
        /// the path keeps its surrounding slashes.
        /// </summary>
        private string EncodeUrl(string urlPart)
        {
            return urlPart?.Replace(" ", "%20") ?? string.Empty;
        }
    }
}
