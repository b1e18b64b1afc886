/*
 * Wraps a set of HTTP endpoints behind one shared SessionManager object, and each public method
 * returns a tuple of a success flag, a typed response or a boolean, and an error object. Every
 * call follows the same path: it copies ServerSettings.BaseUrl into the inherited BaseUrl, gets a
 * token through GetCacheToken, builds an options dictionary with FormOptions for a relative path,
 * usually adds a useNewApi entry, and hands a JSON body, form fields or nothing to one of the
 * inherited Get, Insert, upload or Delete helpers. The token comes from the AppToken setting when
 * one is stored. Otherwise it comes from GetToken, which posts credentials to the token path and
 * tries a second credential shape if the first yields no token. BaseUrl and AuthToken live on the
 * instance, so each call reassigns them before it issues its request.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using performance.Configure;
using performance.Helpers;
using performance.Models;
using Xamarin.Forms;

namespace performance.Services
{
    /// <summary>
    /// BaseUrl, AuthToken, FormOptions and the request helpers used by every method come from
    /// BaseHttpService. The class declares no constructor, so the default public one also allows
    /// separate objects; each would hold its own AuthToken, but all of them read and write the same
    /// AppToken setting.
    /// </summary>
    public class SessionManager : BaseHttpService
    {
        /// <summary>
        /// Backing field for Instance. The getter below is the only place it is assigned, and it
        /// stays null until the first read.
        /// </summary>
        private static SessionManager _instance;
        public static SessionManager Instance
        {
            // Creates the object on first access and returns the same reference on every later
            // read, so every caller going through Instance shares one BaseUrl and one AuthToken.
            get
            {
                if (_instance == null)
                {
                    _instance = new SessionManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Requests an authentication token by posting credentials to the token path, with at most
        /// two attempts. It returns the token from whichever attempt succeeds, or an empty string
        /// when the second attempt also fails. The value can be null or empty if the second attempt
        /// succeeds but its response carries no token.
        /// </summary>
        public async Task<string> GetToken()
        {
            String baseUrl = ServerSettings.BaseUrl;

            // BaseUrl is set before the request so that the post below uses the current
            // ServerSettings value rather than whatever an earlier call left on the shared
            // instance.
            BaseUrl = baseUrl;

            string user = string.Empty;
            string passwordKey = "passwd";
            string secret = string.Empty;
            // The same options dictionary serves both attempts and nothing is added to it, so the
            // fallback request goes to the same path with the same options.
            IDictionary<string, string> _options = FormOptions(path: "token");


            // These assignments replace the initial values above. The first attempt identifies the
            // caller under the usuario key and sends the secret under the name held in
            // passwordKey.
            user = "pc";
            passwordKey = "contrasena";
            secret = "YOUR_API_SECRET";




            // Concatenation places user and secret into the text as they are, and passwordKey
            // becomes the name of the second property rather than a value. With key k and secret
            // s, the second line reads 'k':'s'.
            string json = @"{
                'usuario':'" + user + @"',
                '" + passwordKey + @"':'" + secret + @"'
                }";

            // The error element is discarded. Only the flag and the token inside the response
            // decide whether the fallback runs.
            var (isSuccess, response, _) = await InsertWithResponse<AuthenticateResponse>(json, _options);
            // The fallback runs when the request fails and also when it succeeds without a token,
            // so a missing or empty Token counts as a failure here.
            if (!isSuccess || string.IsNullOrEmpty(response?.Token))
            {
                // The second attempt switches the identifying key to correo and the password
                // property name back to passwd, while keeping the same path and options.
                user = "pc";
                passwordKey = "passwd";
                secret = "YOUR_API_SECRET";

                json = @"{
                'correo':'" + user + @"',
                '" + passwordKey + @"':'" + secret + @"'
                }";
                (isSuccess, response, _) = await InsertWithResponse<AuthenticateResponse>(json, _options);
                // Unlike the first attempt, success alone is enough here. A successful response
                // without a token therefore returns null or an empty string instead of reaching
                // the final return.
                if (isSuccess)
                {
                    return response?.Token;
                }
            }
            else
            {
                return response?.Token;
            }
            // Reached only when the second attempt fails. GetCacheToken stores this empty string
            // and treats it as no token on its next call.
            return string.Empty;
        }

        /// <summary>
        /// Returns the value stored under the AppToken setting and fetches a new one through
        /// GetToken only when the stored value is null or empty. Once a non-empty token is stored,
        /// this method returns it without contacting the server. It also assigns AuthToken itself,
        /// so callers that assign its result to AuthToken write the same value a second time.
        /// </summary>
        private async Task<string> GetCacheToken()
        {
            AuthToken = AppMobileSettings.GetProperty("AppToken");
            if (String.IsNullOrEmpty(AuthToken))
            {
                // This goes through Instance rather than this. When the method runs on the shared
                // object the two are the same. GetToken reassigns BaseUrl before it posts, which
                // leaves BaseUrl at the ServerSettings value the caller already set.
                AuthToken = await Instance.GetToken();
                // The result is stored even when it is empty. An empty value fails the check
                // above, so the next call requests a token again instead of reusing it.
                AppMobileSettings.SetProperty("AppToken", AuthToken);
            }
            return AuthToken;
        }

        /// <summary>
        /// Fetches from the random recommendations path. Most wrappers below follow this shape. On
        /// success, the helper's response and error are passed through. On failure, the response is
        /// replaced by null and the error is kept. Any exception is caught and becomes (false,
        /// null, null).
        /// </summary>
        public async Task<(bool isSuccess, RecomendationsReponse, TError)> GetRecomendations()
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                // BaseUrl and AuthToken are instance state on the shared object. Each call
                // reassigns them before FormOptions and the request helper run, so they hold this
                // call's values even if another method ran in between.
                BaseUrl = baseUrl;

                // When no token is stored, this step first posts to the token path, which can add
                // up to two extra requests before the real one.
                AuthToken = await GetCacheToken();
                IDictionary<string, string> _options = FormOptions(path: "api/recomendaciones/random");

                // IDictionary.Add throws when the key already exists. If the dictionary from
                // FormOptions ever held useNewApi, the catch below would report it as a plain
                // failure.
                _options.Add("useNewApi", "true");

                // An empty string is passed as the request content for this read; several other
                // wrappers pass null at this position instead.
                var (isSuccess, response, error) = await GetWithResponse<RecomendationsReponse>(string.Empty, _options);
                if (isSuccess)
                {
                    return (isSuccess, response, error);
                }
                // A failed call never hands back a response object, even if the helper produced
                // one.
                return (isSuccess, null, error);
            }
            catch (Exception ex)
            {
                // The exception is only written to the console. Callers receive a null error,
                // which looks the same as a failure where the server gave no error object.
                Console.WriteLine(ex);
                return (false, null, null);
            }
        }

        /// <summary>
        /// Fetches from the comunicados path with the same token, option and result handling as
        /// GetRecomendations.
        /// </summary>
        public async Task<(bool isSuccess, ComunicadosReponse, TError)> GetComunicado()
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                // The token lookup sits inside the try, so an exception while getting a token also
                // ends as (false, null, null) rather than reaching the caller.
                AuthToken = await GetCacheToken();
                IDictionary<string, string> _options = FormOptions(path: "api/comunicados");

                _options.Add("useNewApi", "true");

                var (isSuccess, response, error) = await GetWithResponse<ComunicadosReponse>(string.Empty, _options);
                if (isSuccess)
                {
                    return (isSuccess, response, error);
                }
                return (isSuccess, null, error);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return (false, null, null);
            }
        }
        /// <summary>
        /// Fetches notifications for the user held in AppMobileSettings.UserEmail rather than a
        /// parameter, so that setting must be filled before the call.
        /// </summary>
        public async Task<(bool isSuccess, NotificationsReponse, TError)> GetNotifications()
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();
                // The setting is inserted into the query as it is; in this class, only GetWall and
                // ChatGroupByName pass their text through Uri.EscapeDataString.
                IDictionary<string, string> _options = FormOptions(path: $"api/notificaciones?usuario={AppMobileSettings.UserEmail}");

                _options.Add("useNewApi", "true");

                var (isSuccess, response, error) = await GetWithResponse<NotificationsReponse>(string.Empty, _options);
                if (isSuccess)
                {
                    return (isSuccess, response, error);
                }
                return (isSuccess, null, error);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return (false, null, null);
            }
        }
        /// <summary>
        /// Fetches one page of publications for a user. The page size and page number are strings
        /// and default to 5 and 1.
        /// </summary>
        public async Task<(bool isSuccess, WallReponse, TError)> GetWall(string user, string pageSize = "5", string pageNum = "1")
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();
                // Only user is escaped, while pageSize and pageNum are inserted as given. For
                // example, user "a b" with the defaults produces
                // usuario=a%20b&registros=5&pagina=1.
                IDictionary<string, string> _options = FormOptions(path: $"api/publicaciones?usuario={Uri.EscapeDataString(user)}&registros={pageSize}&pagina={pageNum}");

                _options.Add("useNewApi", "true");

                var (isSuccess, response, error) = await GetWithResponse<WallReponse>(string.Empty, _options);
                if (isSuccess)
                {
                    return (isSuccess, response, error);
                }
                return (isSuccess, null, error);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return (false, null, null);
            }
        }
        /// <summary>
        /// Fetches from the noticias path, with the result handled as in GetRecomendations.
        /// </summary>
        public async Task<(bool isSuccess, NewsResponse, TError)> GetNewsList()
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();
                IDictionary<string, string> _options = FormOptions(path: $"api/noticias");

                _options.Add("useNewApi", "true");

                var (isSuccess, response, error) = await GetWithResponse<NewsResponse>(string.Empty, _options);
                if (isSuccess)
                {
                    return (isSuccess, response, error);
                }
                return (isSuccess, null, error);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return (false, null, null);
            }
        }
        /// <summary>
        /// Fetches a profile by placing email directly into the path as a segment.
        /// </summary>
        public async Task<(bool isSuccess, ProfileResponse, TError)> GetProfile(string email)
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();
                IDictionary<string, string> _options = FormOptions(path: $"api/usuarios/{email}");
                _options.Add("useNewApi", "true");

                // Here null rather than an empty string is passed as the request content.
                var (isSuccess, response, error) = await GetWithResponse<ProfileResponse>(null, _options);
                if (isSuccess)
                {
                    return (isSuccess, response, error);
                }
                return (isSuccess, null, error);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return (false, null, null);
            }
        }
        /// <summary>
        /// Posts the email to the login path and returns the helper's tuple unchanged, with
        /// ErrorLoginResponse as the error type. Unlike the read wrappers, a failure does not force
        /// the response element to null.
        /// </summary>
        public async Task<(bool isSuccess, LoginReponse, ErrorLoginResponse)> Login(string email)
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                // The token is looked up before login as well, so this request uses the same
                // cached AppToken as every other call.
                AuthToken = await GetCacheToken();
                // Unlike most methods, no useNewApi entry is added to these options.
                IDictionary<string, string> _options = FormOptions(path: "api/login");

                // Serializing a one-entry dictionary yields a JSON object with a single correo
                // property, and the serializer escapes the value.
                var json = JsonConvert.SerializeObject(new Dictionary<string, string>
                {
                    { "correo", email }
                });

                return await InsertWithResponse<LoginReponse, ErrorLoginResponse>(json, _options);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return (false, null, null);
            }
        }

        /// <summary>
        /// Uploads the file at imagePath to the user's path under the form field imagen, through
        /// the update-upload helper. The helper's response is discarded, and isSaved simply mirrors
        /// isSuccess. Exceptions are swallowed without logging and fall through to (false, false,
        /// null).
        /// </summary>
        public async Task<(bool isSuccess, bool isSaved, TError error)> UpdateUserImage(string useremail, string imagePath)
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();
                IDictionary<string, string> _options = FormOptions(path: $"api/usuarios/{useremail}");
                _options.Add("useNewApi", "true");
                // Null is passed where form fields would go, so only the options, the file path
                // and the field name reach the helper.
                var (isSuccess, response, error) = await UpdateUploadFileWithResponse<string>(null, _options, imagePath, "imagen");
                if (isSuccess)
                {
                    return (isSuccess, true, error);
                }
                return (isSuccess, false, error);
            }
            catch (Exception)
            {
            }
            return (false, false, null);

        }

        /// <summary>
        /// Fetches the user list. This method and several after it catch exceptions without logging
        /// and return the default tuple after the try block.
        /// </summary>
        public async Task<(bool isSuccess, UserResponse, TError error)> GetAllList()
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();
                IDictionary<string, string> _options = FormOptions(path: $"api/usuarios");
                _options.Add("useNewApi", "true");
                var (isSuccess, response, error) = await GetWithResponse<UserResponse>(string.Empty, _options);
                if (isSuccess)
                {
                    return (isSuccess, response, error);
                }
                return (isSuccess, null, error);
            }
            catch (Exception)
            {
            }
            return (false, null, null);

        }

        /// <summary>
        /// Fetches from the filosofia path with null content, and is otherwise shaped like the
        /// other read wrappers.
        /// </summary>
        public async Task<(bool isSuccess, FilosofiaResponse, TError)> GetFilosofia()
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();
                IDictionary<string, string> _options = FormOptions(path: $"api/filosofia");
                _options.Add("useNewApi", "true");
                var (isSuccess, response, error) = await GetWithResponse<FilosofiaResponse>(null, _options);
                if (isSuccess)
                {
                    return (isSuccess, response, error);
                }
                return (isSuccess, null, error);
            }
            catch (Exception)
            {
            }
            return (false, null, null);

        }

        /// <summary>
        /// Fetches from the reconocimientos path with null content.
        /// </summary>
        public async Task<(bool isSuccess, ReconocimientosResponse, TError)> GetReconocimientos()
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();
                IDictionary<string, string> _options = FormOptions(path: $"api/reconocimientos");
                _options.Add("useNewApi", "true");
                var (isSuccess, response, error) = await GetWithResponse<ReconocimientosResponse>(null, _options);
                if (isSuccess)
                {
                    return (isSuccess, response, error);
                }
                return (isSuccess, null, error);
            }
            catch (Exception)
            {
            }
            return (false, null, null);

        }


        /// <summary>
        /// Fetches the reconocimientos nested under one user's path, with userEmail inserted as a
        /// path segment as it is.
        /// </summary>
        public async Task<(bool isSuccess, ReconocimientosByUserResponse, TError)> GetReconocimientosByUser(string userEmail)
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();
                IDictionary<string, string> _options = FormOptions(path: $"api/usuarios/{userEmail}/reconocimientos");
                _options.Add("useNewApi", "true");
                var (isSuccess, response, error) = await GetWithResponse<ReconocimientosByUserResponse>(null, _options);
                if (isSuccess)
                {
                    return (isSuccess, response, error);
                }
                return (isSuccess, null, error);
            }
            catch (Exception)
            {
            }
            return (false, null, null);

        }

        /// <summary>
        /// Posts a publication as a JSON object with five string properties, where imagen is a
        /// plain string value; PublishWall instead sends its image as an upload to the same path.
        /// isSaved mirrors isSuccess, and the response is discarded.
        /// </summary>
        public async Task<(bool isSuccess, bool isSaved, TError error)> PublishRecognition(string idUsuario, string descripcion, string imagen, string usuarioReconocimiento, string idReconocimiento)
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();


                // A null argument becomes a JSON null under Newtonsoft's default settings and is
                // still written, not dropped from the object.
                string strrequest = JsonConvert.SerializeObject(new Dictionary<string, string>
                {
                    { "idUsuario", idUsuario },
                    { "descripcion", descripcion },
                    { "imagen", imagen },
                    { "usuarioReconocimiento", usuarioReconocimiento },
                    { "idReconocimiento", idReconocimiento }
                });
                IDictionary<string, string> _options = FormOptions(path: "api/publicaciones");
                _options.Add("useNewApi", "true");

                var (isSuccess, response, error) = await InsertWithResponse<object>(strrequest, _options);
                if (isSuccess)
                {
                    return (isSuccess, true, error);
                }
                return (isSuccess, false, error);
            }
            catch (Exception)
            {
            }
            return (false, false, null);

        }

        /// <summary>
        /// Posts a publication to the same path as PublishRecognition, but as an upload. The two
        /// text fields go in reqParam, and the value in imagen is passed as the file to attach
        /// under the imagen field.
        /// </summary>
        public async Task<(bool isSuccess, bool isSaved, TError error)> PublishWall(string idUsuario, string descripcion, string imagen)
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();


                // These entries travel as form fields alongside the file rather than as a JSON
                // body, so no serialization happens in this method.
                var reqParam = new Dictionary<string, string>();
                reqParam.Add("idUsuario", idUsuario);
                reqParam.Add("descripcion", descripcion);

                IDictionary<string, string> _options = FormOptions(path: "api/publicaciones");
                _options.Add("useNewApi", "true");

                // The field name imagen tells the helper which form field carries the file, and
                // the response is ignored.
                var (isSuccess, response, error) = await InsertUploadFileWithResponse<object>(reqParam, _options, imagen, "imagen");
                if (isSuccess)
                {
                    return (isSuccess, true, error);
                }
                return (isSuccess, false, error);
            }
            catch (Exception)
            {
            }
            return (false, false, null);

        }

        /// <summary>
        /// Records a like by posting the publication id and user id to the likes path. On success
        /// the error element is set to null instead of being passed through.
        /// </summary>
        public async Task<(bool isSuccess, bool isSaved, TError error)> LikePost(string idUser, string idPost)
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();


                string strrequest = JsonConvert.SerializeObject(new Dictionary<string, string>
                {
                    { "idPublicacion", idPost },
                    { "idUsuario", idUser }
                });


                IDictionary<string, string> _options = FormOptions(path: "api/likes");
                _options.Add("useNewApi", "true");

                // This overload takes both the response type and TError as type arguments. The
                // response is typed as object and not used.
                var (isSuccess, response, error) = await InsertWithResponse<object, TError>(strrequest, _options);
                if (isSuccess)
                {
                    return (isSuccess, true, null);
                }
                return (isSuccess, false, error);
            }
            catch (Exception)
            {
            }
            return (false, false, null);

        }

        /// <summary>
        /// Removes a like by sending the same two-property JSON body to the same likes path through
        /// the delete helper, so the ids travel in the body rather than in the path.
        /// </summary>
        public async Task<(bool isSuccess, bool isSaved, TError error)> DislikePost(string idUser, string idPost)
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();


                string strrequest = JsonConvert.SerializeObject(new Dictionary<string, string>
                {
                    { "idPublicacion", idPost },
                    { "idUsuario", idUser }
                });


                // No useNewApi entry is added here, although LikePost adds one for the same path.
                IDictionary<string, string> _options = FormOptions(path: "api/likes");

                var (isSuccess, response, error) = await DeleteWithResponse<object>(strrequest, _options);
                if (isSuccess)
                {
                    return (isSuccess, true, error);
                }
                return (isSuccess, false, error);
            }
            catch (Exception)
            {
            }
            return (false, false, null);

        }


        /// <summary>
        /// Fetches the chat groups nested under a user id, with the lower-case gruposchat segment.
        /// On success the error is set to null.
        /// </summary>
        public async Task<(bool isSuccess, UserChatGroupsResppnse, TError)> UserChatGroups(string userid)
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();
                IDictionary<string, string> _options = FormOptions(path: $"api/usuarios/{userid}/gruposchat");
                _options.Add("useNewApi", "true");

                var (isSuccess, response, error) = await GetWithResponse<UserChatGroupsResppnse>(string.Empty, _options);
                if (isSuccess)
                {
                    return (isSuccess, response, null);
                }
                return (isSuccess, null, error);
            }
            catch (Exception)
            {
            }
            return (false, null, null);

        }

        /// <summary>
        /// Fetches the chat list under a user id; the ListaChat segment is sent with the casing
        /// shown, and on success the error is set to null.
        /// </summary>
        public async Task<(bool isSuccess, UserListChatResppnse, TError)> UserListChat(string userid)
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();
                IDictionary<string, string> _options = FormOptions(path: $"api/usuarios/{userid}/ListaChat");
                _options.Add("useNewApi", "true");

                var (isSuccess, response, error) = await GetWithResponse<UserListChatResppnse>(string.Empty, _options);
                if (isSuccess)
                {
                    return (isSuccess, response, null);
                }
                return (isSuccess, null, error);
            }
            catch (Exception)
            {
            }
            return (false, null, null);

        }





        /// <summary>
        /// Fetches every chat group from the gruposChat path into the same response type that
        /// ChatGroupByName and ChatGroupsByUser use.
        /// </summary>
        public async Task<(bool isSuccess, ChatGroupsResppnse, TError)> ChatGroups()
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();
                IDictionary<string, string> _options = FormOptions(path: $"api/gruposChat");
                _options.Add("useNewApi", "true");

                var (isSuccess, response, error) = await GetWithResponse<ChatGroupsResppnse>(string.Empty, _options);
                if (isSuccess)
                {
                    return (isSuccess, response, null);
                }
                return (isSuccess, null, error);
            }
            catch (Exception)
            {
            }
            return (false, null, null);

        }

        /// <summary>
        /// Filters chat groups through the nombre query parameter. The name is escaped, so A&amp;B
        /// becomes nombre=A%26B and cannot start a second parameter.
        /// </summary>
        public async Task<(bool isSuccess, ChatGroupsResppnse, TError)> ChatGroupByName(string groupName)
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();
                IDictionary<string, string> _options = FormOptions(path: $"api/gruposChat?nombre={Uri.EscapeDataString(groupName)}");
                _options.Add("useNewApi", "true");

                var (isSuccess, response, error) = await GetWithResponse<ChatGroupsResppnse>(string.Empty, _options);
                if (isSuccess)
                {
                    return (isSuccess, response, null);
                }
                return (isSuccess, null, error);
            }
            catch (Exception)
            {
            }
            return (false, null, null);

        }

        /// <summary>
        /// Fetches chat groups through the user's path by email using the gruposChat segment.
        /// UserChatGroups reaches a path of the same shape but spelled gruposchat and deserializes
        /// into a different type.
        /// </summary>
        public async Task<(bool isSuccess, ChatGroupsResppnse, TError)> ChatGroupsByUser(string email)
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();
                IDictionary<string, string> _options = FormOptions(path: $"api/usuarios/{email}/gruposChat");
                _options.Add("useNewApi", "true");

                var (isSuccess, response, error) = await GetWithResponse<ChatGroupsResppnse>(string.Empty, _options);
                if (isSuccess)
                {
                    return (isSuccess, response, null);
                }
                return (isSuccess, null, error);
            }
            catch (Exception)
            {
            }
            return (false, null, null);

        }

        /// <summary>
        /// Fetches from the politicas path, setting the error to null on success.
        /// </summary>
        public async Task<(bool isSuccess, PolicesResponse, TError)> GetPolices()
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();
                IDictionary<string, string> _options = FormOptions(path: $"api/politicas");
                _options.Add("useNewApi", "true");

                var (isSuccess, response, error) = await GetWithResponse<PolicesResponse>(string.Empty, _options);
                if (isSuccess)
                {
                    return (isSuccess, response, null);
                }
                return (isSuccess, null, error);
            }
            catch (Exception)
            {
            }
            return (false, null, null);

        }

        /// <summary>
        /// Fetches from the ahorro path, setting the error to null on success.
        /// </summary>
        public async Task<(bool isSuccess, SavingResponse, TError)> GetSaving()
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();
                IDictionary<string, string> _options = FormOptions(path: $"api/ahorro");
                _options.Add("useNewApi", "true");

                var (isSuccess, response, error) = await GetWithResponse<SavingResponse>(string.Empty, _options);
                if (isSuccess)
                {
                    return (isSuccess, response, null);
                }
                return (isSuccess, null, error);
            }
            catch (Exception)
            {
            }
            return (false, null, null);

        }

        /// <summary>
        /// Fetches from the legales path, setting the error to null on success.
        /// </summary>
        public async Task<(bool isSuccess, LegalesResponse, TError)> GetLegales()
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();
                IDictionary<string, string> _options = FormOptions(path: $"api/legales");
                _options.Add("useNewApi", "true");

                var (isSuccess, response, error) = await GetWithResponse<LegalesResponse>(string.Empty, _options);
                if (isSuccess)
                {
                    return (isSuccess, response, null);
                }
                return (isSuccess, null, error);
            }
            catch (Exception)
            {
            }
            return (false, null, null);

        }

        /// <summary>
        /// Posts asunto and mensaje as JSON to the lineaconfianza path. No user identifier is
        /// placed in the body. isSaved mirrors isSuccess.
        /// </summary>
        public async Task<(bool isSuccess, bool isSaved, TError error)> SendLineaConfianzaMessage(string asunto, string mensaje)
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();


                string strrequest = JsonConvert.SerializeObject(new Dictionary<string, string>
                {
                    { "asunto", asunto },
                    { "mensaje", mensaje }
                });


                IDictionary<string, string> _options = FormOptions(path: "api/lineaconfianza");
                _options.Add("useNewApi", "true");

                var (isSuccess, response, error) = await InsertWithResponse<object>(strrequest, _options);
                if (isSuccess)
                {
                    return (isSuccess, true, error);
                }
                return (isSuccess, false, error);
            }
            catch (Exception)
            {
            }
            return (false, false, null);

        }

        /// <summary>
        /// Fetches the comments of one publication and deserializes them as a bare list rather than
        /// a wrapper object. email and idpublication are inserted into the query as given.
        /// </summary>
        public async Task<(bool isSuccess, List<CommentsDataItem> items, TError error)> GetComments(string email, string idpublication)
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();

                IDictionary<string, string> _options = FormOptions(path: $"api/comentarios?usuario={email}&idPublicacion={idpublication}");
                _options.Add("useNewApi", "true");

                var (isSuccess, response, error) = await GetWithResponse<List<CommentsDataItem>>(null, _options);
                if (isSuccess)
                {
                    return (isSuccess, response, error);
                }
                return (isSuccess, null, error);
            }
            catch (Exception)
            {
            }
            return (false, null, null);

        }

        /// <summary>
        /// Posts a comment, where the comment text travels under the descripcion key next to the
        /// two ids.
        /// </summary>
        public async Task<(bool isSuccess, bool isSaved, TError error)> AddComment(string idusuario, string idpublicacion, string comentario)
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();


                string strrequest = JsonConvert.SerializeObject(new Dictionary<string, string>
                {
                    { "idUsuario", idusuario },
                    { "idPublicacion", idpublicacion },
                    { "descripcion", comentario }
                });


                IDictionary<string, string> _options = FormOptions(path: "api/comentarios");
                _options.Add("useNewApi", "true");

                var (isSuccess, response, error) = await InsertWithResponse<object>(strrequest, _options);
                if (isSuccess)
                {
                    return (isSuccess, true, error);
                }
                return (isSuccess, false, error);
            }
            catch (Exception)
            {
            }
            return (false, false, null);

        }

        /// <summary>
        /// Deletes a comment whose id sits in the path, passing null content. isDeleted mirrors
        /// isSuccess.
        /// </summary>
        public async Task<(bool isSuccess, bool isDeleted, TError error)> DeleteComment(string idcomment)
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();


                IDictionary<string, string> _options = FormOptions(path: $"api/comentarios/{idcomment}");
                _options.Add("useNewApi", "true");

                var (isSuccess, response, error) = await DeleteWithResponse<object>(null, _options);
                if (isSuccess)
                {
                    return (isSuccess, true, error);
                }
                return (isSuccess, false, error);
            }
            catch (Exception)
            {
            }
            return (false, false, null);

        }


        /// <summary>
        /// Posts the user and a message as JSON to the cambiodatos path. isSent mirrors isSuccess,
        /// and the response is ignored.
        /// </summary>
        public async Task<(bool isSuccess, bool isSent, TError error)> RequestChangeProfile(string user, string message)
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();


                string strrequest = JsonConvert.SerializeObject(new Dictionary<string, string>
                {
                    { "usuario", user },
                    { "mensaje", message }
                });


                IDictionary<string, string> _options = FormOptions(path: "api/cambiodatos");

                _options.Add("useNewApi", "true");

                var (isSuccess, response, error) = await InsertWithResponse<object>(strrequest, _options);
                if (isSuccess)
                {
                    return (isSuccess, true, error);
                }
                return (isSuccess, false, error);
            }
            catch (Exception)
            {
            }
            return (false, false, null);

        }

        /// <summary>
        /// Deletes a publication by id through the same path that GetPublication reads, passing
        /// null content.
        /// </summary>
        public async Task<(bool isSuccess, bool isDeleted, TError error)> DeletePublication(string idpublication)
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();

                IDictionary<string, string> _options = FormOptions(path: $"api/publicaciones/{idpublication}");
                _options.Add("useNewApi", "true");

                var (isSuccess, response, error) = await DeleteWithResponse<object>(null, _options);
                if (isSuccess)
                {
                    return (isSuccess, true, error);
                }
                return (isSuccess, false, error);
            }
            catch (Exception)
            {
            }
            return (false, false, null);

        }

        /// <summary>
        /// Fetches leaderboard data. This method and the next few write caught exceptions to the
        /// console again.
        /// </summary>
        public async Task<(bool isSuccess, LeaderBoardReponse, TError)> GetLeaderBoardData()
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();
                IDictionary<string, string> _options = FormOptions(path: $"api/leaderboard");
                _options.Add("useNewApi", "true");

                var (isSuccess, response, error) = await GetWithResponse<LeaderBoardReponse>(string.Empty, _options);
                if (isSuccess)
                {
                    return (isSuccess, response, error);
                }
                return (isSuccess, null, error);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return (false, null, null);
            }
        }

        /// <summary>
        /// Fetches the game leaderboard for one user, with email placed in the usuario query
        /// parameter as given.
        /// </summary>
        public async Task<(bool isSuccess, GameLeaderBoardReponse, TError)> GetGameLeaderBoardData(string email)
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();
                IDictionary<string, string> _options = FormOptions(path: $"api/juego/leaderboard?usuario={email}");
                _options.Add("useNewApi", "true");

                var (isSuccess, response, error) = await GetWithResponse<GameLeaderBoardReponse>(string.Empty, _options);
                if (isSuccess)
                {
                    return (isSuccess, response, error);
                }
                return (isSuccess, null, error);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return (false, null, null);
            }
        }

        /// <summary>
        /// Fetches from the version path, which, unlike the others, has no api prefix. A token is
        /// still looked up first, so this call can also trigger the token exchange.
        /// </summary>
        public async Task<(bool isSuccess, VersionResponse, TError)> GetVersion()
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();
                IDictionary<string, string> _options = FormOptions(path: $"version");
                _options.Add("useNewApi", "true");

                var (isSuccess, response, error) = await GetWithResponse<VersionResponse>(string.Empty, _options);
                if (isSuccess)
                {
                    return (isSuccess, response, error);
                }
                return (isSuccess, null, error);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return (false, null, null);
            }
        }

        /// <summary>
        /// Posts correo and pin as JSON to the validar-pin path, and both default to empty strings.
        /// The second tuple element is a copy of isSuccess. The ErrorValidatePinResponse error is
        /// passed through on both success and failure.
        /// </summary>
        public async Task<(bool isSuccess, bool Success, ErrorValidatePinResponse)> ValidatePin(string correo = "", string pin = "")
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();

                string strrequest = JsonConvert.SerializeObject(new Dictionary<string, string>
                {
                    { "correo", correo },
                    { "pin", pin }
                });


                IDictionary<string, string> _options = FormOptions(path: "api/validar-pin");
                _options.Add("useNewApi", "true");

                var (isSuccess, response, error) = await InsertWithResponse<object, ErrorValidatePinResponse>(strrequest, _options);
                // The response is ignored, and only the flag and the error reach the caller.
                return (isSuccess, isSuccess, error);
            }
            catch (Exception)
            {
            }
            return (false, false, null);

        }

        /// <summary>
        /// Fetches from the areas path, setting the error to null on success.
        /// </summary>
        public async Task<(bool isSuccess, AreasResponse, TError)> GetAreas()
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();
                IDictionary<string, string> _options = FormOptions(path: $"api/areas");
                _options.Add("useNewApi", "true");

                var (isSuccess, response, error) = await GetWithResponse<AreasResponse>(string.Empty, _options);
                if (isSuccess)
                {
                    return (isSuccess, response, null);
                }
                return (isSuccess, null, error);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return (false, null, null);
            }
        }

        /// <summary>
        /// Fetches sales statistics nested under the user's path by email, setting the error to
        /// null on success.
        /// </summary>
        public async Task<(bool isSuccess, SalesStatisticsResponse, TError)> GetSalesStatistics(string email)
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();
                IDictionary<string, string> _options = FormOptions(path: $"api/usuarios/{email}/estadisticasVentas");
                _options.Add("useNewApi", "true");

                var (isSuccess, response, error) = await GetWithResponse<SalesStatisticsResponse>(string.Empty, _options);
                if (isSuccess)
                {
                    return (isSuccess, response, null);
                }
                return (isSuccess, null, error);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return (false, null, null);
            }
        }

        /// <summary>
        /// Fetches a user's scorecard for a period chosen by type. GetScoreCardTypeString returns a
        /// query fragment that already contains the question mark, and it is appended straight
        /// after scorecard.
        /// </summary>
        public async Task<(bool isSuccess, ScoreCardResponse, TError)> GetScoreCard(string email, ScoreCardType type)
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();
                // For MesActual the path becomes
                // api/usuarios/{email}/scorecard?periodo=mes_actual, and for MesesCerrados it is
                // only api/usuarios/{email}/scorecard.
                string typeString = GetScoreCardTypeString(type);
                IDictionary<string, string> _options = FormOptions(path: $"api/usuarios/{email}/scorecard{typeString}");
                _options.Add("useNewApi", "true");

                var (isSuccess, response, error) = await GetWithResponse<ScoreCardResponse>(string.Empty, _options);
                if (isSuccess)
                {
                    return (isSuccess, response, null);
                }
                return (isSuccess, null, error);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return (false, null, null);
            }
        }

        /// <summary>
        /// Maps the enum to a query fragment. MesActual and MesAnterior each get a periodo
        /// parameter, while MesesCerrados and any other value, including a cast of an undefined
        /// number, get an empty string.
        /// </summary>
        private string GetScoreCardTypeString(ScoreCardType type )
        {
            string r = string.Empty;
            switch (type)
            {
                case ScoreCardType.MesActual:
                    r = "?periodo=mes_actual";
                    break;
                case ScoreCardType.MesAnterior:
                    r = "?periodo=mes_anterior";
                    break;
                // The default branch also covers MesesCerrados, so a member added to the enum
                // produces the plain path unless a case is written for it.
                default:
                    r = "";
                    break;
            }
            return r;
        }

        /// <summary>
        /// Fetches a single publication by id from the publicaciones path and sets the error to
        /// null on success.
        /// </summary>
        public async Task<(bool isSuccess, WallPublicationResponse, TError)> GetPublication(string idpublication)
        {
            try
            {

                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();
                IDictionary<string, string> _options = FormOptions(path: $"api/publicaciones/{idpublication}");
                _options.Add("useNewApi", "true");

                var (isSuccess, response, error) = await GetWithResponse<WallPublicationResponse>(string.Empty, _options);
                if (isSuccess)
                {
                    return (isSuccess, response, null);
                }
                return (isSuccess, null, error);
            }
            catch (Exception)
            {
            }
            return (false, null, null);

        }

        /// <summary>
        /// Registers a device id for a user by posting both ids to the registro-dispositivo path.
        /// The unnamed bool mirrors isSuccess.
        /// </summary>
        public async Task<(bool isSuccess, bool, TError)> AddDevice(string idusuario, string iddispositivo)
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();
                string strrequest = JsonConvert.SerializeObject(new Dictionary<string, string>
                {
                    { "idUsuario", idusuario },
                    { "idDispositivo", iddispositivo }
                });
                IDictionary<string, string> _options = FormOptions(path: "api/registro-dispositivo");
                _options.Add("useNewApi", "true");

                var (isSuccess, response, error) = await InsertWithResponse<object>(strrequest, _options);
                if (isSuccess)
                {
                    return (isSuccess, true, error);
                }
                return (isSuccess, false, error);
            }
            catch (Exception)
            {
            }
            return (false, false, null);

        }


        /// <summary>
        /// Posts a user's game points to the juego/puntos path. Because the dictionary holds
        /// strings, puntos is written as a JSON string, so 42 is sent as "42" rather than as a
        /// number.
        /// </summary>
        public async Task<(bool isSuccess, bool, TError)> SaveGameScore(string usuario, string puntos)
        {
            try
            {
                String baseUrl = ServerSettings.BaseUrl;

                BaseUrl = baseUrl;

                AuthToken = await GetCacheToken();
                string strrequest = JsonConvert.SerializeObject(new Dictionary<string, string>
                {
                    { "usuario", usuario },
                    { "puntos", puntos }
                });
                IDictionary<string, string> _options = FormOptions(path: "api/juego/puntos");
                _options.Add("useNewApi", "true");

                var (isSuccess, response, error) = await InsertWithResponse<object>(strrequest, _options);
                if (isSuccess)
                {
                    return (isSuccess, true, error);
                }
                return (isSuccess, false, error);
            }
            catch (Exception)
            {
            }
            return (false, false, null);

        }

        /// <summary>
        /// Period selector for GetScoreCard. Only MesActual and MesAnterior map to a query fragment
        /// in GetScoreCardTypeString.
        /// </summary>
        public enum ScoreCardType
        {
            MesActual,
            MesAnterior,
            MesesCerrados
        }
    }
}
