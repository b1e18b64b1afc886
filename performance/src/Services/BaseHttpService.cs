/*
 * Builds, sends and interprets REST calls for service subclasses, joining BaseUrl to a path that
 * is usually "/v3/{type}" or "/v3/{type}/{id}". The verb builders (Get, Insert, Update, Delete and
 * the two multipart upload builders) each create an HttpRequestMessage with a bearer token, device
 * headers and caller headers, then hand it to GetResponseAsync, which sends it on a fresh
 * HttpClient. The *WithResponse methods work out the path from an object, from parameter
 * dictionaries or from an "url" option, call a builder, and fold the reply into a (success,
 * result, error) tuple, reading JSON with plain Newtonsoft settings or JsonApiSerializerSettings.
 * Shared state is BaseUrl, AuthToken, Type and the protected parameters/options dictionaries,
 * which act as fallbacks when a call gives no usable "key". Every options dictionary a
 * *WithResponse method passes down is also sent as request headers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

using JsonApiSerializer;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using performance.Helpers;
using performance.Interfaces;
using performance.Models;

using Xamarin.Forms;

namespace performance.Services
{
    public abstract class BaseHttpService
    {

        /// <summary>
        /// Instance-level parameters. GetWhitResponse consults them only when the call's own
        /// options and parameters give no non-blank value for the "key" entry. The constructor
        /// starts this empty.
        /// </summary>
        protected IDictionary<string, object> parameters;
        /// <summary>
        /// Instance-level options. GetWhitResponse and GetChildren read "key" here as a fallback.
        /// GetChildren also indexes "title" directly, so a missing "title" makes it throw
        /// KeyNotFoundException.
        /// </summary>
        protected IDictionary<string, string> options;

        /// <summary>
        /// Prefix joined to paths with no separator, so the path supplies the leading slash:
        /// BaseUrl followed by "/v3/users/5" gives the request URL.
        /// </summary>
        public virtual string BaseUrl { get; set; }
        /// <summary>
        /// When this is not blank, each request builder adds the header "Authorization: Bearer
        /// {AuthToken}".
        /// </summary>
        public virtual string AuthToken { get; set; }
        /// <summary>
        /// Uses the same whitespace test as the builders, so HasToken is true exactly when an
        /// Authorization header would be added.
        /// </summary>
        public bool HasToken
        {
            get
            {
                return !string.IsNullOrWhiteSpace(AuthToken);
            }
        }
        /// <summary>
        /// Default resource type used when the payload or parameters name none. "__" becomes "/" in
        /// paths, so "posts__likes" turns into "/v3/posts/likes".
        /// </summary>
        public virtual string Type { get; set; }
        /// <summary>
        /// Both dictionaries start empty. Subclasses fill them later through the protected fields.
        /// </summary>
        protected BaseHttpService()
        {
            parameters = new Dictionary<string, object>();
            options = new Dictionary<string, string>();

            options.Clear();

        }

        /// <summary>
        /// Método que obtiene el usuario actual.
        /// </summary>
        /// <returns></returns>
        private string GetCurrentUser()
        {
            // Null or empty email gives a fixed placeholder text, so the "usuario" header always
            // has a non-empty value. The "idUsuario" header in the upload builders uses the raw
            // email instead.
            if (string.IsNullOrEmpty(AppMobileSettings.UserEmail))
            {
                return "Usuario No Logeado";
            }
            return AppMobileSettings.UserEmail;
        }

        /// <summary>
        /// GET builder. A string payload is sent as it is. Any other non-null object is serialized
        /// with nulls omitted and attached as a JSON body even on GET; GetWithResponse relies on
        /// this to send its JObject.
        /// </summary>
        public async Task<HttpResponseMessage> Get(Uri url, IDictionary<string, string> headers = null, object requestData = null)
        {
            HttpMethod method = HttpMethod.Get;
            string data = requestData == null ? null : requestData is string ? requestData.ToString() : JsonConvert.SerializeObject(requestData, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
            using (var request = new HttpRequestMessage(method, url))
            {
                if (data != null)
                {
                    request.Method = method;
                    request.Content = new StringContent(data, Encoding.UTF8, "application/json");
                }

                if (!request.Headers.Contains("Authorization"))
                {
                    if (!string.IsNullOrWhiteSpace(AuthToken))
                    {
                        request.Headers.TryAddWithoutValidation("Authorization", string.Format("Bearer {0}", AuthToken));
                    }

                }
                // Version and build are resolved through DependencyService on each request.
                // "plataforma" is "android" only on the Android runtime, and any other runtime
                // reports "ios".
                request.Headers.TryAddWithoutValidation("version", DependencyService.Get<IManagerAppVersion>().AppVersionName());
                request.Headers.TryAddWithoutValidation("build", DependencyService.Get<IManagerAppVersion>().GetBuildNumber());
                request.Headers.TryAddWithoutValidation("plataforma", Device.RuntimePlatform == "Android" ? "android" : "ios");
                request.Headers.TryAddWithoutValidation("usuario", GetCurrentUser());

                // Caller headers are added last. Here TryAddWithoutValidation drops names the
                // request header collection refuses, such as Content-Type, instead of throwing.
                if (headers != null)
                {
                    foreach (var h in headers)
                    {
                        request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }

                return await GetResponseAsync(request);
            }
        }

        /// <summary>
        /// PUT builder that mirrors Get. Caller headers go through Headers.Add, which throws
        /// InvalidOperationException for a content header name and FormatException for a value it
        /// cannot parse. Those exceptions come before GetResponseAsync and reach the caller.
        /// </summary>
        public async Task<HttpResponseMessage> Update(Uri url, IDictionary<string, string> headers = null, object requestData = null)
        {

            HttpMethod method = HttpMethod.Put;
            string data = requestData == null ? null : requestData is string ? requestData.ToString() : JsonConvert.SerializeObject(requestData, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
            using (var request = new HttpRequestMessage(method, url))
            {
                if (data != null)
                {
                    
                    request.Content = new StringContent(data, Encoding.UTF8, "application/json");
                }

                if (!request.Headers.Contains("Authorization"))
                {
                    if (!string.IsNullOrWhiteSpace(AuthToken))
                    {
                        request.Headers.TryAddWithoutValidation("Authorization", string.Format("Bearer {0}", AuthToken));
                    }

                }
                request.Headers.TryAddWithoutValidation("version", DependencyService.Get<IManagerAppVersion>().AppVersionName());
                request.Headers.TryAddWithoutValidation("build", DependencyService.Get<IManagerAppVersion>().GetBuildNumber());
                request.Headers.TryAddWithoutValidation("plataforma", Device.RuntimePlatform == "Android" ? "android" : "ios");
                request.Headers.TryAddWithoutValidation("usuario", GetCurrentUser());

                if (headers != null)
                {
                    foreach (var h in headers)
                    {
                        // Options dictionaries from UpdateWithResponse reach this loop, so entries
                        // such as "url" are sent as headers too.
                        request.Headers.Add(h.Key, h.Value);
                    }
                }

                return await GetResponseAsync(request);

            }
        }


        /// <summary>
        /// DELETE builder. It attaches a JSON body when requestData is given, which
        /// DeleteWithResponse does with its parsed JObject.
        /// </summary>
        public async Task<HttpResponseMessage> Delete(Uri url, IDictionary<string, string> headers = null, object requestData = null)
        {
            HttpMethod method = HttpMethod.Delete;
            string data = requestData == null ? null : requestData is string ? requestData.ToString() : JsonConvert.SerializeObject(requestData, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
            using (var request = new HttpRequestMessage(method, url))
            {
                if (data != null)
                {
                    request.Content = new StringContent(data, Encoding.UTF8, "application/json");
                }

                if (!request.Headers.Contains("Authorization"))
                {
                    if (!string.IsNullOrWhiteSpace(AuthToken))
                    {
                        request.Headers.TryAddWithoutValidation("Authorization", string.Format("Bearer {0}", AuthToken));
                    }

                }

                request.Headers.TryAddWithoutValidation("version", DependencyService.Get<IManagerAppVersion>().AppVersionName());
                request.Headers.TryAddWithoutValidation("build", DependencyService.Get<IManagerAppVersion>().GetBuildNumber());
                request.Headers.TryAddWithoutValidation("plataforma", Device.RuntimePlatform == "Android" ? "android" : "ios");

                request.Headers.TryAddWithoutValidation("usuario", GetCurrentUser());

                
                if (headers != null)
                {
                    foreach (var h in headers)
                    {
                        request.Headers.Add(h.Key, h.Value);
                    }
                }

                return await GetResponseAsync(request);

            }
        }




        /// <summary>
        /// POST builder used by InsertWithResponse. Its header rules are the same as Update,
        /// including Add throwing on headers it refuses.
        /// </summary>
        public async Task<HttpResponseMessage> Insert(Uri url, IDictionary<string, string> headers = null, object requestData = null)
        {
            HttpMethod method = HttpMethod.Post;
            string data = requestData == null ? null : requestData is string ? requestData.ToString() : JsonConvert.SerializeObject(requestData, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
            using (var request = new HttpRequestMessage(method, url))
            {
                if (data != null)
                {
                    request.Content = new StringContent(data, Encoding.UTF8, "application/json");
                }

                if (!request.Headers.Contains("Authorization"))
                {
                    if (!string.IsNullOrWhiteSpace(AuthToken))
                    {
                        request.Headers.TryAddWithoutValidation("Authorization", string.Format("Bearer {0}", AuthToken));
                    }

                }
                request.Headers.TryAddWithoutValidation("version", DependencyService.Get<IManagerAppVersion>().AppVersionName());
                request.Headers.TryAddWithoutValidation("build", DependencyService.Get<IManagerAppVersion>().GetBuildNumber());
                request.Headers.TryAddWithoutValidation("plataforma", Device.RuntimePlatform == "Android" ? "android" : "ios");
                request.Headers.TryAddWithoutValidation("usuario", GetCurrentUser());

                if (headers != null)
                {
                    foreach (var h in headers)
                    {
                        request.Headers.Add(h.Key, h.Value);
                    }
                }

               return await GetResponseAsync(request);

            }
        }



        /// <summary>
        /// PATCH builder for multipart uploads. A form is built only when requestData is non-null,
        /// so a file path given with null requestData sends a request with no body at all.
        /// </summary>
        public async Task<HttpResponseMessage> UpdateWithUploadFile(Uri url, IDictionary<string, string> headers = null, IDictionary<string, string> requestData = null, string fileFullPath = null, string fileParameterName = null)
        {
            HttpMethod method = new HttpMethod("PATCH");
            using (var request = new HttpRequestMessage(method, url))
            {
                // Turning off Expect: 100-continue makes the client send the multipart body at
                // once instead of waiting for an interim server reply.
                request.Headers.ExpectContinue = false;
                if (requestData != null)
                {
                    // The boundary is a fixed literal, so it must not appear inside any field
                    // value or file bytes, or the server will split the parts wrongly.
                    var form = new MultipartFormDataContent("---ConvencionAnualDorvafen2019UpdateUserImage");
                    foreach (var h in requestData)
                    {
                        form.Add(new StringContent(h.Value), h.Key);
                    }
                    // The file part is added only when both the path and the form field name are
                    // non-blank. Any read failure is swallowed, and the request still goes out
                    // with the text fields alone.
                    if (!string.IsNullOrWhiteSpace(fileFullPath) && !string.IsNullOrWhiteSpace(fileParameterName))
                    {
                        try
                        {
                            System.IO.FileInfo fileInf = new System.IO.FileInfo(fileFullPath);
                            string fileName = fileInf.Name;
                            // ReadAllBytes loads the whole file into memory before sending, so
                            // memory use grows with file size.
                            var newContent = new ByteArrayContent(System.IO.File.ReadAllBytes(fileInf.FullName));
                            newContent.Headers.Add("Content-Type", "multipart/form-data");
                            form.Add(newContent, fileParameterName, fileName);
                        }
                        catch (Exception)
                        {
                            // ignore
                        }
                    }
                    // Add file reference
                    request.Content = form;
                }

                if (!request.Headers.Contains("Authorization"))
                {
                    if (!string.IsNullOrWhiteSpace(AuthToken))
                    {
                        request.Headers.TryAddWithoutValidation("Authorization", string.Format("Bearer {0}", AuthToken));
                    }

                }
                request.Headers.TryAddWithoutValidation("version", DependencyService.Get<IManagerAppVersion>().AppVersionName());
                request.Headers.TryAddWithoutValidation("build", DependencyService.Get<IManagerAppVersion>().GetBuildNumber());
                request.Headers.TryAddWithoutValidation("plataforma", Device.RuntimePlatform == "Android" ? "android" : "ios");

                // "idUsuario" carries the raw setting, which may be empty. "usuario" carries the
                // GetCurrentUser value, which falls back to the placeholder.
                request.Headers.TryAddWithoutValidation("idUsuario", AppMobileSettings.UserEmail);
                request.Headers.TryAddWithoutValidation("usuario", GetCurrentUser());

                if (headers != null)
                {
                    foreach (var h in headers)
                    {
                        request.Headers.Add(h.Key, h.Value);
                    }
                }

                return await GetResponseAsync(request);
            }
        }

        /// <summary>
        /// POST twin of UpdateWithUploadFile with a different fixed boundary. The form, file and
        /// header rules are the same.
        /// </summary>
        public async Task<HttpResponseMessage> InsertWithUploadFile(Uri url, IDictionary<string, string> headers = null, IDictionary<string, string> requestData = null, string fileFullPath = null, string fileParameterName = null)
        {
            HttpMethod method = HttpMethod.Post;
            using (var request = new HttpRequestMessage(method, url))
            {
                request.Headers.ExpectContinue = false;
                if (requestData != null)
                {
                    var form = new MultipartFormDataContent("---Convencion8d0f01e6b3b5dafaaadaada");
                    foreach (var h in requestData)
                    {
                        form.Add(new StringContent(h.Value), h.Key);
                    }
                    if (!string.IsNullOrWhiteSpace(fileFullPath) && !string.IsNullOrWhiteSpace(fileParameterName))
                    {
                        try
                        {
                            System.IO.FileInfo fileInf = new System.IO.FileInfo(fileFullPath);
                            string fileName = fileInf.Name;
                            var newContent = new ByteArrayContent(System.IO.File.ReadAllBytes(fileInf.FullName));
                            newContent.Headers.Add("Content-Type", "multipart/form-data");
                            form.Add(newContent, fileParameterName, fileName);
                        }
                        catch (Exception)
                        {
                            // ignore
                        }
                    }
                    // Add file reference
                    request.Content = form;
                }

                if (!request.Headers.Contains("Authorization"))
                {
                    if (!string.IsNullOrWhiteSpace(AuthToken))
                    {
                        request.Headers.TryAddWithoutValidation("Authorization", string.Format("Bearer {0}", AuthToken));
                    }

                }
                request.Headers.TryAddWithoutValidation("version", DependencyService.Get<IManagerAppVersion>().AppVersionName());
                request.Headers.TryAddWithoutValidation("build", DependencyService.Get<IManagerAppVersion>().GetBuildNumber());
                request.Headers.TryAddWithoutValidation("plataforma", Device.RuntimePlatform == "Android" ? "android" : "ios");

                request.Headers.TryAddWithoutValidation("idUsuario", AppMobileSettings.UserEmail);
                request.Headers.TryAddWithoutValidation("usuario", GetCurrentUser());
                if (headers != null)
                {
                    foreach (var h in headers)
                    {
                        request.Headers.Add(h.Key, h.Value);
                    }
                }

                return await GetResponseAsync(request);
            }
        }

        /// <summary>
        /// Sends one request on a throwaway client and maps transport failures to synthetic status
        /// codes. Failures under 30 seconds become 408 and slower ones become 400; the client
        /// timeout gives 408. Any other exception is only logged, and the method then returns
        /// null. Among the callers shown, only InsertWithResponse checks for that null.
        /// </summary>
        private async Task<HttpResponseMessage> GetResponseAsync(HttpRequestMessage request)
        {
            HttpResponseMessage response = null;
            DateTime ini = DateTime.Now;
            try
            {
                // A new handler and client are created and disposed for every call. With
                // ResponseContentRead the body is already buffered, so callers can still read
                // response.Content after the client is gone.
                using (HttpClientHandler handler = new HttpClientHandler())
                {
                    using (HttpClient client = new HttpClient(handler))
                    {
                        client.Timeout = TimeSpan.FromSeconds(30);
                        // The start time is taken again just before sending, so setup time does
                        // not count toward the 30 second split. For example, a connection refused
                        // after 2 seconds maps to 408, and a failure after 31 seconds maps to 400.
                        ini = DateTime.Now;
                        response = await client.SendAsync(request, HttpCompletionOption.ResponseContentRead);
                    }
                }
            }
            catch (HttpRequestException)
            {
                if (((DateTime.Now - ini).TotalSeconds) < 30)
                {
                    response = new HttpResponseMessage(HttpStatusCode.RequestTimeout);
                }
                else
                {
                    response = new HttpResponseMessage(HttpStatusCode.BadRequest);
                }
            }
            catch (WebException)
            {
                if (((DateTime.Now - ini).TotalSeconds) < 30)
                {
                    response = new HttpResponseMessage(HttpStatusCode.RequestTimeout);
                }
                else
                {
                    response = new HttpResponseMessage(HttpStatusCode.BadRequest);
                }
            }
            catch (TaskCanceledException)
            {
                // The 30 second client timeout ran out.
                response = new HttpResponseMessage(HttpStatusCode.RequestTimeout);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return response;
        }

        /// <summary>
        /// Reads one resource or a list. The id segment comes from the parameter named by
        /// options["key"], else by this.options["key"], else from "id". Example: options
        /// {key:"userId"}, parameters {userId:7, type:"users"} gives "/v3/users/7".
        /// </summary>
        public async Task<(bool, T, TError)> GetWhitResponse<T>(IDictionary<string, object> parameters = null, IDictionary<string, string> options = null, bool UseOldApi = false)
        {
            if (parameters == null)
            {
                parameters = new Dictionary<string, object>();
            }
            if (options == null)
            {
                options = new Dictionary<string, string>();
            }
            // A key is accepted only if it names a parameter with a non-blank value. Otherwise the
            // lookup falls through to the instance fields and then to "id".
            var strId = "id";
            if (options.ContainsKey("key") && parameters.ContainsKey(options["key"].ToString()) && !string.IsNullOrWhiteSpace(parameters[options["key"].ToString()]?.ToString()))
            {
                strId = options["key"].ToString();
            }
            else if (this.options.ContainsKey("key") && this.parameters.ContainsKey(this.options["key"].ToString()) && !string.IsNullOrWhiteSpace(this.parameters[this.options["key"].ToString()]?.ToString()))
            {
                strId = this.options["key"].ToString();
            }

            // A present but blank id value adds no segment: parameters {id:""} with Type "users"
            // gives "/v3/users".
            var paramId = parameters.ContainsKey(strId) ? string.IsNullOrWhiteSpace(parameters[strId]?.ToString()) ? "" : "/" + parameters[strId].ToString() : "";
            // Without an "url" option, either parameters["type"] or Type must be non-null, because
            // type.Replace below runs on it.
            var type = parameters.ContainsKey("type") ? parameters["type"] == null ? Type : parameters["type"].ToString() : Type;
            var strUrl = options.ContainsKey("url") ? options["url"].ToString() : string.Format("/v3/{0}{1}", type.Replace("__", "/"), paramId);
            

            // The id value is also copied into options["id"]. Since options become headers, the
            // call sends an "id" header as well as the path segment.
            if (parameters.ContainsKey(strId))
            {
                if (parameters[strId] != null)
                {
                    options["id"] = parameters[strId].ToString();
                }
            }


            // Only one query pair is appended, built from the "filters" entry by ObjectToURI. An
            // "url" option that already has a query string would then get a second "?".
            if (parameters.ContainsKey("filters"))
            {
                if (parameters["filters"] != null)
                    strUrl += "?" + ObjectToURI(parameters, "filters");
            }

            // The joined URL is used as a format string with no arguments, so it must not contain
            // braces. A relative or malformed result makes the Uri constructor throw.
            var url = new Uri(string.Format(BaseUrl + "" + strUrl));
            HttpResponseMessage response = await Get(url, options, null);
            if (response.IsSuccessStatusCode)
            {
                if (response.Content != null)
                {
                    var responseAsString = await response.Content.ReadAsStringAsync();
                    if (!string.IsNullOrEmpty(responseAsString))
                    {
                        try
                        {
                            
                            // UseOldApi reads the body as plain JSON. Otherwise
                            // JsonApiSerializerSettings maps a JSON:API document, with its "data"
                            // and "included" sections, onto T.
                            if (UseOldApi)
                            {
                                return (true, JsonConvert.DeserializeObject<T>(responseAsString, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore }), null);
                            }
                            return (true, JsonConvert.DeserializeObject<T>(responseAsString, new JsonApiSerializerSettings()), null);
                        }
                        catch (Exception)
                        {
                            // A body that does not fit T still counts as success. The caller gets
                            // no result and a freshly built TError instead.
                            return (true, default, new TError());
                        }
                    }
                    else
                    {
                        // A successful empty body gives success with both result and error at
                        // their defaults.
                        return (true, default, default);
                    }
                }
            }
            else
            {
                if (response.Content != null)
                {
                    // A failure body that is not JSON gives no errors.
                    try
                    {
                        var errors = JsonConvert.DeserializeObject<TError>(await response.Content.ReadAsStringAsync());
                        return (false, default, errors);
                    }
                    catch (Exception)
                    {
                        return (false, default, default);
                    }
                }
            }
            return (false, default, default);
        }
       
        /// <summary>
        /// Forwards to the two-type-parameter overload, with the TError type in scope as the error
        /// type.
        /// </summary>
        public async Task<(bool, T, TError)> InsertWithResponse<T>(object obj = null, IDictionary<string, string> options = null)
        {

            return await InsertWithResponse<T, TError>(obj, options);

        }

        /// <summary>
        /// Inserta un elemento en la base de datos
        /// </summary>
        /// <typeparam name="T">Tipo de la respuesta</typeparam>
        /// <param name="obj">Objeto de elemento</param> 
        /// <returns></returns>
        public async Task<(bool, T, TError)> InsertWithResponse<T, TError>(object obj = null, IDictionary<string, string> options = null)
        {
            // A null payload becomes an empty string. Deserializing that yields a null JObject, so
            // the path then comes from Type alone.
            if (obj == null)
            {
                obj = string.Empty;
            }
            if (options == null)
            {
                options = new Dictionary<string, string>();
            }

            JObject jo = null;
            if (obj is string)
            {
                jo = JsonConvert.DeserializeObject<JObject>((string)obj, new JsonApiSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
            }
            else
            {
                // Non-string payloads are round-tripped through JsonApiSerializerSettings, so a
                // model turns into a JSON:API document with a "data" object, and that document is
                // what gets posted.
                var objString = JsonConvert.SerializeObject(obj, new JsonApiSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
                jo = JsonConvert.DeserializeObject<JObject>(objString, new JsonApiSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
            }

            var data = "";
            if (jo != null && jo.ContainsKey("data"))
            {
                try
                {
                    // The resource type comes from data.type. {"data":{"type":"posts__likes"}}
                    // posts to "/v3/posts/likes". A missing or non-string token drops to the catch
                    // and uses Type.
                    data = jo.SelectToken("data.type").Value<string>();
                }
                catch (Exception)
                {
                    data = Type;
                }
            }
            if (string.IsNullOrWhiteSpace(data))
            {
                data = Type;
            }
            if (string.IsNullOrWhiteSpace(data))
            {
                data = string.Empty;
            }
            data = data.Replace("__", "/");

            // An "url" option replaces the derived path entirely. It stays in options and is
            // therefore also sent as a header.
            var url = options.ContainsKey("url") ? options["url"].ToString() : string.Format("/v3/{0}", data);

            var urlUI = new Uri(string.Format(BaseUrl + "" + url));
            // Only the presence of the key counts. "useNewApi" set to "false" still selects
            // JSON:API parsing.
            var useNewApi = options.ContainsKey("useNewApi") ? 1 : 0;
            HttpResponseMessage response = await Insert(urlUI, options, jo);
            var responseAsString = string.Empty;
            try
            {
                // GetResponseAsync returns null after an unexpected exception. DeserializeError
                // then gets an empty string, so the error slot ends up at its default.
                if (response == null)
                {
                    return (false, default, DeserializeError<TError>(responseAsString, useNewApi == 1));
                }
                if (response.IsSuccessStatusCode)
                {
                    if (response.Content != null)
                    {
                        responseAsString = await response.Content.ReadAsStringAsync();
                        if (!string.IsNullOrEmpty(responseAsString))
                        {
                            try
                            {
                                // With useNewApi the body is tried as JSON:API first and then as
                                // plain JSON. Without it, plain JSON is tried twice. If every
                                // parse fails, success is still reported with no result.
                                if (useNewApi == 1)
                                {
                                    return (true, JsonConvert.DeserializeObject<T>(responseAsString, new JsonApiSerializerSettings() { NullValueHandling = NullValueHandling.Ignore }), default);
                                }
                                else
                                {
                                    return (true, JsonConvert.DeserializeObject<T>(responseAsString, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore }), default);
                                }
                            }
                            catch
                            {
                                try
                                {
                                    return (true, JsonConvert.DeserializeObject<T>(responseAsString, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore }), default);
                                }
                                catch
                                {
                                    return (true, default, default);
                                }
                            }
                        }
                        else
                        {
                            return (true, default, default);
                        }
                    }
                }
                else if (Convert.ToInt32(response.StatusCode) == 500)
                {
                    // For 500 the body is never read, so responseAsString is still empty here and
                    // the error comes back at its default.
                    return (false, default, DeserializeError<TError>(responseAsString, useNewApi == 1));
                }
                else if (Convert.ToInt32(response.StatusCode) == 422)
                {
                    // For 422 the body is read first, so validation details from the server reach
                    // DeserializeError.
                    if (response.Content != null)
                    {
                        responseAsString = await response.Content.ReadAsStringAsync();
                    }
                    return (false, default, DeserializeError<TError>(responseAsString, useNewApi == 1));
                }
                else if (response.Content != null)
                {
                    // Other failures use the same parse order as success. If the body is not JSON,
                    // the second attempt below still runs.
                    responseAsString = await response.Content.ReadAsStringAsync();
                    try
                    {
                        if (useNewApi == 1)
                        {
                            return (false, default, JsonConvert.DeserializeObject<TError>(responseAsString, new JsonApiSerializerSettings()));
                        }
                        return (false, default, JsonConvert.DeserializeObject<TError>(responseAsString, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore }));
                    }
                    catch
                    {
                        try
                        {
                            // One exact plain-text body is wrapped into an errors document with
                            // code -1001. The single-quoted JSON is accepted by Newtonsoft's
                            // lenient reader.
                            if (!string.IsNullOrWhiteSpace(responseAsString) && responseAsString == "Usuario ya dio like")
                            {
                                var error = "{'errors':[{'code':-1001,'message':'" + responseAsString + "'}]}";
                                return (false, default, JsonConvert.DeserializeObject<TError>(error, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore }));
                            }
                            return (false, default, JsonConvert.DeserializeObject<TError>(responseAsString, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore }));
                        }
                        catch
                        {
                            return (false, default, default);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // ignore
            }
            return (false, default, default);
        }

        /// <summary>
        /// Tries JSON:API settings first when asked, then plain settings, and returns default if
        /// both fail. An empty input deserializes to null, which is default for reference types.
        /// </summary>
        private static TError DeserializeError<TError>(string json, bool useNewApi)
        {
            try
            {
                if (useNewApi)
                {
                    return JsonConvert.DeserializeObject<TError>(json, new JsonApiSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
                }
                return JsonConvert.DeserializeObject<TError>(json, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
            }
            catch (Exception)
            {
                try
                {
                    return JsonConvert.DeserializeObject<TError>(json, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
                }
                catch (Exception)
                {
                    return default;
                }
            }
        }


        /// <summary>
        /// Multipart POST whose path comes only from options["url"]; without it the request goes to
        /// BaseUrl alone. Parameters become form fields, and options are also sent as headers.
        /// </summary>
        public async Task<(bool, T, TError)> InsertUploadFileWithResponse<T>(IDictionary<string, string> parameters = null, IDictionary<string, string> options = null, string fileFullPath = null, string fileParamaterKeyName = null)
        {
            if (parameters == null)
            {
                parameters = new Dictionary<string, string>();
            }
            if (options == null)
            {
                options = new Dictionary<string, string>();
            }

            var url = options.ContainsKey("url") ? options["url"]?.ToString() : string.Empty;


            var urlUI = new Uri(string.Format(BaseUrl + "" + url));
            var useNewApi = options.ContainsKey("useNewApi") ? 1 : 0;
            HttpResponseMessage response = await InsertWithUploadFile(urlUI, options, parameters, fileFullPath, fileParamaterKeyName);
            try
            {
                // A null response, or a failure body that is not valid TError JSON, throws inside
                // this try. The exception is logged and the call returns (false, default,
                // default).
                if (response.IsSuccessStatusCode)
                {
                    if (response.Content != null)
                    {
                        var responseAsString = await response.Content.ReadAsStringAsync();
                        if (!string.IsNullOrEmpty(responseAsString))
                        {
                            try
                            {
                                if (useNewApi == 1)
                                {
                                    return (true, JsonConvert.DeserializeObject<T>(responseAsString, new JsonApiSerializerSettings()), default);
                                }
                                else
                                {
                                    return (true, JsonConvert.DeserializeObject<T>(responseAsString, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore }), default);
                                }

                            }
                            catch
                            {
                                try
                                {
                                    return (true, JsonConvert.DeserializeObject<T>(responseAsString, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore }), default);
                                }
                                catch
                                {
                                    return (true, default, default);
                                }

                            }
                        }
                        else
                        {
                            return (true, default, default);
                        }
                    }
                }
                else
                {
                    if (response.Content != null)
                    {
                        var errors = JsonConvert.DeserializeObject<TError>(await response.Content.ReadAsStringAsync());
                        return (false, default, errors);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return (false, default, default);



        }

        /// <summary>
        /// PATCH counterpart of InsertUploadFileWithResponse with the same path, parsing and
        /// failure handling.
        /// </summary>
        public async Task<(bool, T, TError)> UpdateUploadFileWithResponse<T>(IDictionary<string, string> parameters = null, IDictionary<string, string> options = null, string fileFullPath = null, string fileParamaterKeyName = null)
        {
            if (parameters == null)
            {
                parameters = new Dictionary<string, string>();
            }
            if (options == null)
            {
                options = new Dictionary<string, string>();
            }

            var url = options.ContainsKey("url") ? options["url"]?.ToString() : string.Empty;


            var urlUI = new Uri(string.Format(BaseUrl + "" + url));
            var useNewApi = options.ContainsKey("useNewApi") ? 1 : 0;
            HttpResponseMessage response = await UpdateWithUploadFile(urlUI, options, parameters, fileFullPath, fileParamaterKeyName);
            try
            {
                if (response.IsSuccessStatusCode)
                {
                    if (response.Content != null)
                    {
                        var responseAsString = await response.Content.ReadAsStringAsync();
                        if (!string.IsNullOrEmpty(responseAsString))
                        {
                            try
                            {
                                if (useNewApi == 1)
                                {
                                    return (true, JsonConvert.DeserializeObject<T>(responseAsString, new JsonApiSerializerSettings()), default);
                                }
                                else
                                {
                                    return (true, JsonConvert.DeserializeObject<T>(responseAsString, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore }), default);
                                }

                            }
                            catch
                            {
                                try
                                {
                                    return (true, JsonConvert.DeserializeObject<T>(responseAsString, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore }), default);
                                }
                                catch
                                {
                                    return (true, default, default);
                                }

                            }
                        }
                        else
                        {
                            return (true, default, default);
                        }
                    }
                }
                else
                {
                    if (response.Content != null)
                    {
                        var errors = JsonConvert.DeserializeObject<TError>(await response.Content.ReadAsStringAsync());
                        return (false, default, errors);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return (false, default, default);



        }

        /// <summary>
        /// Works out the path from the payload in the same way as InsertWithResponse, but sends a
        /// GET with the parsed JObject as the body and reads the reply with plain JSON settings
        /// only.
        /// </summary>
        public async Task<(bool, T, TError)> GetWithResponse<T>(object obj = null, IDictionary<string, string> options = null)
        {
            if (obj == null)
            {
                obj = string.Empty;
            }
            if (options == null)
            {
                options = new Dictionary<string, string>();
            }
            JObject jo = null;
            if (obj is string)
            {
                jo = JsonConvert.DeserializeObject<JObject>((string)obj, new JsonApiSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
            }
            else
            {
                var objString = JsonConvert.SerializeObject(obj, new JsonApiSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
                jo = JsonConvert.DeserializeObject<JObject>(objString, new JsonApiSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
            }

            var data = "";
            if (jo != null && jo.ContainsKey("data"))
            {
                try
                {
                    data = jo.SelectToken("data.type").Value<string>();
                }
                catch (Exception)
                {
                    data = Type;
                }
            }
            if (string.IsNullOrWhiteSpace(data))
            {
                data = Type;
            }
            if (string.IsNullOrWhiteSpace(data))
            {
                data = string.Empty;
            }
            data = data.Replace("__", "/");

            var url = options.ContainsKey("url") ? options["url"].ToString() : string.Format("/v3/{0}", data);

            var urlUI = new Uri(string.Format(BaseUrl + "" + url));
            // Removing "url" keeps it out of the headers. This changes the caller's dictionary, so
            // a reused options object loses its "url" after the first call.
            options.Remove("url");

            HttpResponseMessage response = await Get(urlUI, options, jo);

            // The body is read once up front for the 500 and 422 branches. Reading it again below
            // works because the content was buffered when it was received.
            var json = response.Content != null ? await response.Content.ReadAsStringAsync() : string.Empty;
            if (response.IsSuccessStatusCode)
            {
                if (response.Content != null)
                {
                    var responseAsString = await response.Content.ReadAsStringAsync();
                    try
                    {
                        if (!string.IsNullOrEmpty(responseAsString))
                        {
                            return (true, JsonConvert.DeserializeObject<T>(responseAsString, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore }), default);
                        }
                        else
                        {
                            return (true, default, default);
                        }
                    }
                    catch (Exception)
                    {
                        return (true, default, default);
                    }
                }
            }
            else
            {
                // On 500 or 422, a non-empty body is deserialized into T and returned in the
                // result slot with success false. An empty body gets a built errors document
                // carrying that status code.
                if (Convert.ToInt32(response.StatusCode) == 500)
                {
                    try
                    {
                        if (!string.IsNullOrWhiteSpace(json))
                        {
                            return (false, JsonConvert.DeserializeObject<T>(json, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore }), default);
                        }
                        else
                        {
                            var error = "{'errors':[{'code':500, 'message':'Error interno de servidor'}]}";
                            return (false, default, JsonConvert.DeserializeObject<TError>(error, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore }));
                        }
                    }
                    catch (Exception)
                    {
                        return (false, default, default);
                    }
                }
                else
                {
                    if (Convert.ToInt32(response.StatusCode) == 422)
                    {
                        try
                        {
                            if (!string.IsNullOrWhiteSpace(json))
                            {
                                return (false, JsonConvert.DeserializeObject<T>(json, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore }), default);
                            }
                            else
                            {
                                var error = "{'errors':[{'code':422, 'message':'Error en los parametros de la solicitud'}]}";
                                return (false, default, JsonConvert.DeserializeObject<TError>(error, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore }));
                            }
                        }
                        catch (Exception)
                        {
                            return (false, default, default);
                        }
                    }
                    else
                    {
                        // For other failures, a body that is not valid TError JSON yields no
                        // errors.
                        if (response.Content != null)
                        {
                            try
                            {
                                json = await response.Content.ReadAsStringAsync();
                                var errors = JsonConvert.DeserializeObject<TError>(json);
                                return (false, default, errors);
                            }
                            catch (Exception)
                            {
                                return (false, default, default);
                            }

                        }
                    }
                }
            }
            return (false, default, default);
        }
        
        /// <summary>
        /// Actualiza un elemento en la base de datos
        /// </summary>
        /// <typeparam name="T">Tipo de la respuesta</typeparam>
        /// <param name="obj">Objeto de elemento</param> 
        /// <returns></returns>
        public async Task<(bool, T, TError)> UpdateWithResponse<T>(object obj, IDictionary<string, string> options = null)
        {
            // Sends a PUT to "/v3/{type}/{id}". Id and type come from the payload's "data" object,
            // or from the root when there is no "data" object.
            JObject jo = null;
            var mentionsId = false;

            if (obj == null)
            {
                obj = string.Empty;
            }
            if (options == null)
            {
                options = new Dictionary<string, string>();
            }

            if (obj is string)
            {
                var jsonStr = (string)obj;
                // mentionsId records whether the raw text names an id in single or double quotes.
                // It triggers the text-scan fallback below when no numeric id can be read from the
                // parsed object.
                mentionsId = jsonStr.Contains("'id'") || jsonStr.Contains("\"id\"");
                jo = JsonConvert.DeserializeObject<JObject>(jsonStr, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
            }
            else
            {
                // Models are serialized with JsonApiSerializerSettings without
                // NullValueHandling.Ignore, so null properties stay in the document that is sent.
                var objString = JsonConvert.SerializeObject(obj, new JsonApiSerializerSettings());
                mentionsId = objString.Contains("'id'") || objString.Contains("\"id\"");
                jo = JsonConvert.DeserializeObject<JObject>(objString, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
            }

            #region id
            // A JSON:API document keeps id and type under "data".
            var data = jo?["data"] as JObject ?? jo;
            int? id = null;
            // Value<int> converts numeric strings such as "12". A non-numeric id such as "abc"
            // throws and leaves id null.
            if (data != null && data.ContainsKey("id"))
            {
                try
                {
                    id = data.GetValue("id")?.Value<int>();
                }
                catch (Exception)
                {
                    id = null;
                }
            }
            else if (jo != null && jo.ContainsKey("'id'"))
            {
                // These two branches match only a root property whose name itself contains the
                // quote characters.
                try
                {
                    id = jo.GetValue("'id'")?.Value<int>();
                }
                catch (Exception)
                {
                    id = null;
                }
            }
            else if (jo != null && jo.ContainsKey("\"id\""))
            {
                try
                {
                    id = jo.GetValue("\"id\"")?.Value<int>();
                }
                catch (Exception)
                {
                    id = null;
                }
            }
            // The fallback scans the raw string: in {'id':'15','type':'posts'}, id':' is at index
            // 2, so the value starts at 7 and runs 10-2-6=2 chars, giving "15". The scan depends
            // on the first comma in the text ending the id value. Model payloads fail the string
            // cast, and the catch leaves id null.
            if (mentionsId && id == null)
            {
                try
                {
                    var jsonStr = (string)obj ?? "";
                    if (int.TryParse(jsonStr?.Substring(jsonStr.IndexOf("id':'") + 5, jsonStr.IndexOf(",") - jsonStr.IndexOf("id':'") - 6), out int _id))
                    {
                        id = _id;
                    }
                }
                catch (Exception)
                {
                    id = null;
                }
            }
            #endregion
            #region type
            string type = null;
            if (data != null && data.ContainsKey("type"))
            {
                try
                {
                    type = data.GetValue("type")?.Value<string>();
                }
                catch (Exception)
                {
                    type = null;
                }
            }
            // A blank type falls back to Type, and then to empty, so the path becomes "/v3//{id}"
            // when neither is set.
            if (string.IsNullOrWhiteSpace(type))
            {
                type = Type;
            }
            if (string.IsNullOrEmpty(type))
            {
                type = string.Empty;
            }
            type = type?.Replace("__", "/");
            #endregion
            #region Url
            // With no id the path ends in a slash: type "users" gives "/v3/users/", and id 3 gives
            // "/v3/users/3".
            var url = options?.ContainsKey("url") ?? false ? options["url"]?.ToString() : string.Format("/v3/{0}/{1}", type, id.HasValue ? id.GetValueOrDefault().ToString() : string.Empty);
            #endregion
            var urlUI = new Uri(string.Format(BaseUrl + "" + url));
            // Options, including any "url" entry, are sent as headers. The parsed JObject is the
            // body.
            HttpResponseMessage response = await Update(urlUI, options, jo);
            if (response.IsSuccessStatusCode)
            {
                if (response.Content != null)
                {
                    var resultString = await response.Content.ReadAsStringAsync();
                    if (!string.IsNullOrWhiteSpace(resultString))
                    {
                        try
                        {
                            return (true, JsonConvert.DeserializeObject<T>(resultString, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore }), default);
                        }
                        catch (Exception)
                        {
                            return (true, default, default);
                        }
                    }
                    else
                    {
                        return (true, default, default);
                    }
                }
            }
            else
            {

                // This parse is outside any try, so a failure body that is not valid TError JSON
                // makes the exception reach the caller.
                if (response.Content != null)
                {
                    var errors = JsonConvert.DeserializeObject<TError>(await response.Content.ReadAsStringAsync());
                    return (false, default, errors);
                }
            }
            return (false, default, default);
        }
        /// <summary>
        /// Elimina un elemento en la base de datos
        /// </summary>
        /// <typeparam name="T">Tipo de la respuesta</typeparam>
        /// <param name="obj">Objeto de elemento</param> 
        /// <returns></returns>
        public async Task<(bool, T, TError)> DeleteWithResponse<T>(object obj, IDictionary<string, string> options = null)
        {
            // DELETE counterpart of UpdateWithResponse, with the same id, type and path rules. The
            // parsed document is sent as the request body.
            JObject jo = null;
            var mentionsId = false;

            if (obj == null)
            {
                obj = string.Empty;
            }
            if (options == null)
            {
                options = new Dictionary<string, string>();
            }

            if (obj is string)
            {
                var jsonStr = (string)obj;
                mentionsId = jsonStr.Contains("'id'") || jsonStr.Contains("\"id\"");
                jo = JsonConvert.DeserializeObject<JObject>(jsonStr, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
            }
            else
            {
                var objString = JsonConvert.SerializeObject(obj, new JsonApiSerializerSettings());
                mentionsId = objString.Contains("'id'") || objString.Contains("\"id\"");
                jo = JsonConvert.DeserializeObject<JObject>(objString, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
            }

            #region id
            // A JSON:API document keeps id and type under "data".
            var data = jo?["data"] as JObject ?? jo;
            int? id = null;
            if (data != null && data.ContainsKey("id"))
            {
                try
                {
                    id = data.GetValue("id")?.Value<int>();
                }
                catch (Exception)
                {
                    id = null;
                }
            }
            else if (jo != null && jo.ContainsKey("'id'"))
            {
                try
                {
                    id = jo.GetValue("'id'")?.Value<int>();
                }
                catch (Exception)
                {
                    id = null;
                }
            }
            else if (jo != null && jo.ContainsKey("\"id\""))
            {
                try
                {
                    id = jo.GetValue("\"id\"")?.Value<int>();
                }
                catch (Exception)
                {
                    id = null;
                }
            }
            if (mentionsId && id == null)
            {
                try
                {
                    // Unlike the Update version, there is no null fallback, so a non-string
                    // payload throws on the cast and the catch leaves id null.
                    var jsonStr = (string)obj;
                    if (int.TryParse(jsonStr.Substring(jsonStr.IndexOf("id':'") + 5, jsonStr.IndexOf(",") - jsonStr.IndexOf("id':'") - 6), out int _id))
                    {
                        id = _id;
                    }
                }
                catch (Exception)
                {
                    id = null;
                }
            }
            #endregion
            #region type
            string type = null;
            if (data != null && data.ContainsKey("type"))
            {
                try
                {
                    type = data.GetValue("type")?.Value<string>();
                }
                catch (Exception)
                {
                    type = null;
                }
            }
            if (string.IsNullOrWhiteSpace(type))
            {
                type = Type;
            }
            if (string.IsNullOrEmpty(type))
            {
                type = string.Empty;
            }
            type = type?.Replace("__", "/");
            #endregion
            #region Url
            var url = options?.ContainsKey("url") ?? false ? options["url"]?.ToString() : string.Format("/v3/{0}/{1}", type, id.HasValue ? id.GetValueOrDefault().ToString() : string.Empty);
            #endregion
            var urlUI = new Uri(string.Format(BaseUrl + "" + url));
            // A failure status is handled as in UpdateWithResponse, and a body that is not valid
            // TError JSON throws to the caller.
            HttpResponseMessage response = await Delete(urlUI, options, jo);
            if (response.IsSuccessStatusCode)
            {
                if (response.Content != null)
                {
                    var resultString = await response.Content.ReadAsStringAsync();
                    if (!string.IsNullOrWhiteSpace(resultString))
                    {
                        try
                        {
                            return (true, JsonConvert.DeserializeObject<T>(resultString, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore }), default);
                        }
                        catch (Exception)
                        {
                            return (true, default, default);
                        }
                    }
                    else
                    {
                        return (true, default, default);
                    }
                }
            }
            else
            {
                if (response.Content != null)
                {
                    var errors = JsonConvert.DeserializeObject<TError>(await response.Content.ReadAsStringAsync());
                    return (false, default, errors);
                }
            }
            return (false, default, default);
        }

        /// <summary>
        /// Lists a sub-collection at "/v3/{parentType}/{parentId}/{childType}{childId}". All three
        /// dictionaries are required, parent must have "id", and child must have "type".
        /// </summary>
        public async Task<IEnumerable<T>> GetChildren<T>(IDictionary<string, object> parent, IDictionary<string, object> child, IDictionary<string, string> options)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent", "Parameter parent is required");
            }
            if (child == null)
            {
                throw new ArgumentNullException("child", "Parameter child is required");
            }
            if (options == null)
            {
                throw new ArgumentNullException("options", "Parameter options is required");
            }

            var TransactionType = "getChildren";
            // Indexing this.options["title"] requires the instance options to contain "title", or
            // the call throws KeyNotFoundException before any request is made.
            var PoiNumber = string.Format("${0}.{1}", this.options["title"], TransactionType);
            if (!parent.ContainsKey("id"))
            {
                throw new ArgumentNullException("id", "Parameter id from parent is required");
            }
            if (!child.ContainsKey("type"))
            {
                throw new ArgumentNullException("type", "Parameter type from child is required");
            }

            string strIdParent = "id";
            // The parent id key is resolved as in GetWhitResponse, but here any non-null value is
            // accepted, including a blank one.
            if (options.ContainsKey("key") && options["key"] != null && parent.ContainsKey(options["key"]) && parent[options["key"].ToString()] != null)
            {
                strIdParent = options["key"].ToString();
            }
            else if (this.options.ContainsKey("key") && this.options["key"] != null && parent.ContainsKey(this.options["key"].ToString()) && parent[this.options["key"].ToString()] != null)
            {
                strIdParent = this.options["key"];
            }

            // When parent has a "key" entry, the id segment is left out. Otherwise strIdParent is
            // "id" or a key shown above to exist, so the lookup succeeds.
            var parentId = parent.ContainsKey("key") ? "" : "/" + parent[strIdParent].ToString();
            // The child id is looked up with the same key as the parent. A child without that key
            // or with a "key" entry adds no id segment.
            var childrenId = child.ContainsKey("key") || !child.ContainsKey(strIdParent) ? "" : "/" + child[strIdParent].ToString();
            var parentType = parent.ContainsKey("type") ? parent["type"].ToString() : Type;
            var childrenType = child.ContainsKey("type") ? child["type"].ToString() : "";
            // Only the parent type has "__" replaced. Example: parent {id:4, type:"users"}, child
            // {type:"posts"} gives "/v3/users/4/posts".
            var strUrl = options.ContainsKey("url") ? options["url"].ToString() : string.Format("/v3/{0}{1}/{2}{3}", parentType.Replace("__", "/"), parentId, childrenType, childrenId);



            if (child.ContainsKey("filters"))
            {
                if (child["filters"] != null)
                    strUrl += "?" + ObjectToURI(child, "filters");
            }

            var url = new Uri(string.Format(BaseUrl + "" + strUrl));
            HttpResponseMessage response = await Get(url, options);
            if (response.IsSuccessStatusCode)
            {
                if (response.Content != null)
                {
                    // A successful body must be a plain JSON array of T; a single object makes
                    // deserialization throw to the caller.
                    return JsonConvert.DeserializeObject<IEnumerable<T>>(await response.Content.ReadAsStringAsync(), new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
                }
            }
            else
            {
                if (response.Content != null)
                {
                    await response.Content.ReadAsStringAsync();
                }
            }
            // Every path except a successful body ends here, and deserializing an empty string
            // returns null, so the caller must check for null.
            return JsonConvert.DeserializeObject<IEnumerable<T>>(string.Empty);
        }

        /// <summary>
        /// Builds one query pair by following string values that are themselves keys in the
        /// dictionary. {"filters":"status","status":"active"} gives "status=active".
        /// </summary>
        private string ObjectToURI(IDictionary<string, object> p, string k)
        {
            var key = k;
            var value = p[key];
            // The chain must end in a value that is not a key. Two entries that point at each
            // other keep this loop running without end.
            while (value != null && value is string && p.ContainsKey((string)value))
            {
                key = (string)value;
                value = p[key];
            }
            // Non-string values are turned into text with Convert.ToString and then escaped, so "a
            // b" becomes "a%20b".
            return key + "=" + Uri.EscapeDataString(Convert.ToString(value));
        }

        /// <summary>
        /// Convierte un objeto a un diccionario
        /// </summary>
        /// <param name="options">Objeto a convertir</param>
        /// <param name="path">Url en caso de agregar url en el diccionario, esto se usa para 'Composite request'</param>
        /// <returns>Retorna un diccionario con el objeto</returns>
        public IDictionary<string, string> FormOptions(Options options = null, string path = "")
        {
            // Builds an options dictionary from the path and the Options object's runtime
            // properties, in that order.
            IDictionary<string, string> ret = new Dictionary<string, string>();
            if (!string.IsNullOrWhiteSpace(path))
            {
                ret.Add("url", path);
            }
            if (options != null)
            {
                var val = options.GetType().GetRuntimeProperties().AsDictionary(options);
                if (val.Count > 0)
                {
                    foreach (var item in val)
                    {
                        try
                        {
                            // A null property value, or a duplicate key such as a property named
                            // "url" after a path was given, throws here and is skipped, so the
                            // earlier entry stays.
                            ret.Add(item.Key, item.Value.ToString());
                        }
                        catch (Exception)
                        {
                            // ignore
                        }
                    }
                }
            }
            return ret;
        }


        /// <summary>
        /// Waits two seconds and then reports success with no result or error. Its arguments are
        /// ignored.
        /// </summary>
        public async Task<(bool, T, TError)> GetResponse<T>(object obj = null, IDictionary<string, string> options = null)
        {
            await Task.Delay(TimeSpan.FromSeconds(2));
            return (true, default, default);
        }
    }
}
