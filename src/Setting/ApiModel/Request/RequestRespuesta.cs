/*
 * Pairs a long Id with an integer Respuesta; both start at zero.
 */
namespace App_Movil.Setting.ApiModel.Request
{
    public class RequestRespuesta
    {
        public long Id { get; set; }
        public int Respuesta { get; set; }
    }
}
