/*
 * Wraps the app's HTTP calls to the remote API and writes their results into the store reached
 * through one FuncionSQLite instance. Login obtains the bearer token and saves it under the "Token
 * Acceso" property. Every later call except HomeVersion reads that property back and sets it as
 * the default Authorization header of the single shared HttpClient. Errors raised by the request
 * and by reading the response are caught inside each method, which then returns a default result
 * or leaves the store as it was. Login and Datos also write the "Acceso" property, "1" or "0",
 * recording whether the stored token was last accepted.
 */
using App_Movil.Setting.ApiModel.Request;
using App_Movil.Setting.ApiModel.Response;
using NorreLia.Setting.ApiModel.Request;
using Newtonsoft.Json;
using System.Net;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace App_Movil.Setting
{
    public class ApiMovil : ConfigApp
    {
        /// <summary>
        /// One client serves every call of this instance. Since the token is set on
        /// DefaultRequestHeaders, it stays on all later requests until overwritten, including Login
        /// and HomeVersion, which never set it themselves.
        /// </summary>
        private readonly HttpClient HttpClientApi = new HttpClient();
        /// <summary>
        /// This field is public so callers can read, through the same instance, the properties and
        /// tables these methods fill.
        /// </summary>
        public readonly FuncionSQLite FuncionesSQLite = new FuncionSQLite();
        private CancellationTokenSource Cts { get; set; } = new CancellationTokenSource();

        #region Método
        /// <summary>
        /// The OS argument is appended to the path. The result is an empty list on any status other
        /// than 200, on a JSON body of null, or on any exception inside the try.
        /// </summary>
        public async Task<List<ResponseVersion>> HomeVersion(string OS)
        {
            List<ResponseVersion> Respuesta = new List<ResponseVersion>();
            Cts = new CancellationTokenSource(TimeSpan.FromSeconds(90));
            try
            {
                var response = await HttpClientApi.GetAsync(UrlApi + "Home/Version/" + OS);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Respuesta = JsonConvert.DeserializeObject<List<ResponseVersion>>(await response.Content.ReadAsStringAsync()) ?? new List<ResponseVersion>();
                }
            }
            catch (Exception)
            {

            }
            return Respuesta;
        }

        public async Task Login(RequestLogin Parametros)
        {
            var httpContent = new StringContent(JsonConvert.SerializeObject(Parametros), Encoding.UTF8, "application/json");
            Cts = new CancellationTokenSource(TimeSpan.FromSeconds(90));
            try
            {
                var response = await HttpClientApi.PostAsync(UrlApi + "Usuario/Login", httpContent);

                // Success for login is 202 Accepted, not 200. Any status other than 202 or 401
                // leaves the stored token and the Acceso property untouched.
                if (response.StatusCode == HttpStatusCode.Accepted)
                {
                    var Respuesta = JsonConvert.DeserializeObject<ResponseLogin>(await response.Content.ReadAsStringAsync()) ?? new ResponseLogin();
                    FuncionesSQLite.SetUpPropiedad(new SQLite.Model.AppPropiedad { Propiedad = "Token Acceso", Valor = Respuesta.Token });
                    FuncionesSQLite.SetUpPropiedad(new SQLite.Model.AppPropiedad { Propiedad = "Email", Valor = Parametros.Email });
                    // Only a salted hash of the password is kept: a fresh 16-byte salt and a
                    // 32-byte PBKDF2-SHA256 hash over 100000 iterations, stored as base64(salt) +
                    // ":" + base64(hash). That is 24 + 1 + 44 = 69 characters, so any later check
                    // must split on the colon and repeat the same derivation with the same
                    // parameters.
                    var Sal = RandomNumberGenerator.GetBytes(16);
                    FuncionesSQLite.SetUpPropiedad(new SQLite.Model.AppPropiedad { Propiedad = "Password", Valor = Convert.ToBase64String(Sal) + ":" + Convert.ToBase64String(Rfc2898DeriveBytes.Pbkdf2(Parametros.Password, Sal, 100000, HashAlgorithmName.SHA256, 32)) });
                    FuncionesSQLite.SetUpPropiedad(new SQLite.Model.AppPropiedad { Propiedad = "Acceso", Valor = "1" });
                }
                else if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // On 401 the token is blanked and Acceso is set to "0", while the Email and
                    // Password saved by an earlier successful login stay in place.
                    FuncionesSQLite.SetUpPropiedad(new SQLite.Model.AppPropiedad { Propiedad = "Token Acceso", Valor = string.Empty });
                    FuncionesSQLite.SetUpPropiedad(new SQLite.Model.AppPropiedad { Propiedad = "Acceso", Valor = "0" });
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Trades the stored token for the user's profile and stores IdUsuario, IdRol, Email and
        /// Usuario as text properties. Unlike Login, any status other than 200 clears the token and
        /// sets Acceso to "0", so a server error also ends the stored session.
        /// </summary>
        public async Task Datos()
        {
            var Token = FuncionesSQLite.GetPropiedad("Token Acceso");
            HttpClientApi.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            Cts = new CancellationTokenSource(TimeSpan.FromSeconds(90));
            try
            {
                var response = await HttpClientApi.GetAsync(UrlApi + "Usuario/Datos");

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var Respuesta = JsonConvert.DeserializeObject<ResponseToken>(await response.Content.ReadAsStringAsync()) ?? new ResponseToken();
                    FuncionesSQLite.SetUpPropiedad(new SQLite.Model.AppPropiedad { Propiedad = "IdUsuario", Valor = Respuesta.IdUsuario.ToString() });
                    FuncionesSQLite.SetUpPropiedad(new SQLite.Model.AppPropiedad { Propiedad = "IdRol", Valor = Respuesta.IdRol.ToString() });
                    // This overwrites the Email saved at login with the value the server returns.
                    FuncionesSQLite.SetUpPropiedad(new SQLite.Model.AppPropiedad { Propiedad = "Email", Valor = Respuesta.Email });
                    FuncionesSQLite.SetUpPropiedad(new SQLite.Model.AppPropiedad { Propiedad = "Usuario", Valor = Respuesta.Usuario });
                    FuncionesSQLite.SetUpPropiedad(new SQLite.Model.AppPropiedad { Propiedad = "Acceso", Valor = "1" });
                }
                else
                {
                    FuncionesSQLite.SetUpPropiedad(new SQLite.Model.AppPropiedad { Propiedad = "Token Acceso", Valor = string.Empty });
                    FuncionesSQLite.SetUpPropiedad(new SQLite.Model.AppPropiedad { Propiedad = "Acceso", Valor = "0" });
                }
            }
            catch (Exception)
            {

            }
        }

        public async Task Vendedores()
        {
            var Token = FuncionesSQLite.GetPropiedad("Token Acceso");
            HttpClientApi.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            Cts = new CancellationTokenSource(TimeSpan.FromSeconds(90));
            try
            {
                var response = await HttpClientApi.GetAsync(UrlApi + "Usuario/Vendedores");

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var Respuesta = JsonConvert.DeserializeObject<List<ResponseVendedores>>(await response.Content.ReadAsStringAsync()) ?? new List<ResponseVendedores>();
                    // The seller table is emptied only after the body has been read and parsed. A
                    // non-200 reply or an exception before this point keeps the previous list, and
                    // a body of null still empties the table and stores no rows.
                    FuncionesSQLite.EmptyVendedores();
                    FuncionesSQLite.SetVendedores(Respuesta);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// A new empty ResponseVendedoresDatos is the default, so callers never receive null. A
        /// failed or non-200 call looks the same as a seller with empty data.
        /// </summary>
        public async Task<ResponseVendedoresDatos> VendedoresDatos(int IdVendedor)
        {
            var Respuesta = new ResponseVendedoresDatos();

            var Token = FuncionesSQLite.GetPropiedad("Token Acceso");
            HttpClientApi.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            Cts = new CancellationTokenSource(TimeSpan.FromSeconds(90));
            try
            {
                var response = await HttpClientApi.GetAsync($"{UrlApi}Usuario/Vendedores/{IdVendedor}");

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Respuesta = JsonConvert.DeserializeObject<ResponseVendedoresDatos>(await response.Content.ReadAsStringAsync()) ?? new ResponseVendedoresDatos();
                }
            }
            catch (Exception)
            {

            }

            return Respuesta;
        }

        /// <summary>
        /// Returns true only on 200. Any other status or an exception during the request yields
        /// false with no indication of the cause.
        /// </summary>
        public async Task<bool> UsuarioRestablecer(RequestRestablecer Request)
        {
            var Token = FuncionesSQLite.GetPropiedad("Token Acceso");
            HttpClientApi.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            var httpContent = new StringContent(JsonConvert.SerializeObject(Request), Encoding.UTF8, "application/json");
            Cts = new CancellationTokenSource(TimeSpan.FromSeconds(90));
            try
            {
                var response = await HttpClientApi.PutAsync(UrlApi + "Usuario/Restablecer", httpContent);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return true;
                }
            }
            catch (Exception)
            {

            }
            return false;
        }

        /// <summary>
        /// The return type depends on the path taken. It is the bool true after a page is saved
        /// when Count is 0, the LimitPagina value when Count is non-zero, the bool false on 404,
        /// and the int 0 for any other status or an exception. Callers must therefore test the
        /// runtime type before using the result.
        /// </summary>
        public async Task<object> Chips(bool FirstLoad = false, int Page = 1, int Count = 0, string Tipo = "", string Estatus = "", string TxtSrch = "", int IdVendedor = 0)
        {
            // FirstLoad clears the stored chips before the request is sent, so if the request then
            // fails the table is left empty rather than holding the old data.
            if (FirstLoad)
            {
                FuncionesSQLite.EmptyChips();
            }

            var Token = FuncionesSQLite.GetPropiedad("Token Acceso");
            HttpClientApi.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            Cts = new CancellationTokenSource(TimeSpan.FromSeconds(90));
            try
            {
                // Only TxtSrch is URL-escaped, and a null TxtSrch is sent as empty; for example,
                // "a b" becomes "a%20b". Tipo and Estatus are inserted exactly as given.
                var response = await HttpClientApi.GetAsync($"{UrlApi}Chip/?{nameof(Tipo)}={Tipo}&{nameof(Page)}={Page}&{nameof(Count)}={Count}&{nameof(Estatus)}={Estatus}&{nameof(TxtSrch)}={Uri.EscapeDataString(TxtSrch ?? string.Empty)}&{nameof(IdVendedor)}={IdVendedor}");

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var Respuesta = await response.Content.ReadAsStringAsync();

                    // With Count 0 the body is read as a chip list and passed to SetChips.
                    // Otherwise it is read as a ResponseNavegacion, and only its LimitPagina is
                    // returned.
                    if (Count == 0)
                    {
                        var lst = (JsonConvert.DeserializeObject<List<ResponseChips>>(Respuesta) ?? new List<ResponseChips>());
                        FuncionesSQLite.SetChips(lst);
                        return true;
                    }
                    else
                    {
                        return (JsonConvert.DeserializeObject<ResponseNavegacion>(Respuesta) ?? new ResponseNavegacion()).LimitPagina;
                    }
                }
                else if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    return false;
                }
            }
            catch (Exception)
            {

            }
            return 0;
        }

        /// <summary>
        /// Sends every RequestRespuesta in one JSON array body by PUT. The result is true only when
        /// the server replies 200.
        /// </summary>
        public async Task<bool> ChipsRespuesta(List<RequestRespuesta> Request)
        {
            var httpContent = new StringContent(JsonConvert.SerializeObject(Request), Encoding.UTF8, "application/json");
            var Token = FuncionesSQLite.GetPropiedad("Token Acceso");
            HttpClientApi.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            Cts = new CancellationTokenSource(TimeSpan.FromSeconds(30));
            try
            {
                var response = await HttpClientApi.PutAsync(UrlApi + "Chip/Respuesta", httpContent);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return true;
                }
            }
            catch (Exception)
            {

            }
            return false;
        }

        public async Task<(bool Resultado, XDocument Xml)> ChipVender(string SerieSIM)
        {
            var Token = FuncionesSQLite.GetPropiedad("Token Acceso");
            HttpClientApi.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            Cts = new CancellationTokenSource(TimeSpan.FromSeconds(30));
            try
            {
                // This PUT has no body; the SIM serial travels in the path. A 200 reply must be
                // XML, because a body that XDocument.Parse rejects throws inside the try and the
                // method then returns (false, null).
                var response = await HttpClientApi.PutAsync(UrlApi + "Chip/Vender/" + SerieSIM, null);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var Respuesta = await response.Content.ReadAsStringAsync();
                    var xml = XDocument.Parse(Respuesta);
                    return (true, xml);
                }
            }
            catch (Exception)
            {

            }
            // Xml is null whenever Resultado is false, so callers must check Resultado before
            // using Xml.
            return new(false, null);
        }

        /// <summary>
        /// This call has the same form as ChipsRespuesta: a JSON body sent by PUT, with true
        /// returned only for 200.
        /// </summary>
        public async Task<bool> ChipAsignar(RequestAsignar Request)
        {
            var httpContent = new StringContent(JsonConvert.SerializeObject(Request), Encoding.UTF8, "application/json");
            var Token = FuncionesSQLite.GetPropiedad("Token Acceso");
            HttpClientApi.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            Cts = new CancellationTokenSource(TimeSpan.FromSeconds(30));
            try
            {
                var response = await HttpClientApi.PutAsync(UrlApi + "Chip/Asignar", httpContent);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return true;
                }
            }
            catch (Exception)
            {

            }
            return false;
        }
        #endregion
    }
}
