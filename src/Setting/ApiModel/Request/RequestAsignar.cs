/*
 * Carries a list of SerieSIM strings, empty by default, with one IdUsuario.
 */
namespace App_Movil.Setting.ApiModel.Request
{
    public class RequestAsignar
    {
        public List<string> SerieSIM { get; set; } = new List<string>();
        public int IdUsuario { get; set; }
    }
}
