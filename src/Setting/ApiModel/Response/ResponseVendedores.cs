/*
 * Pairs an integer IdUsuario with a Nombre string that starts empty.
 */
namespace App_Movil.Setting.ApiModel.Response
{
    public class ResponseVendedores
    {
        public int IdUsuario { get; set; }
        public string Nombre { get; set; } = string.Empty;
    }
}
