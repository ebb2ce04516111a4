/*
 * Holds Usuario and Email strings, empty by default, plus integer IdUsuario and IdRol.
 */
namespace App_Movil.Setting.ApiModel.Response
{
    public class ResponseToken
    {
        public string Usuario { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        public int IdUsuario { get; set; }
        public int IdRol { get; set; }
    }
}
