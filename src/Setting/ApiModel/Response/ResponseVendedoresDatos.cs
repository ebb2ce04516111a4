/*
 * Holds four integer counts: Pendientes, Aceptados, Rechazados and Vendidos, each starting at
 * zero.
 */
namespace App_Movil.Setting.ApiModel.Response
{
    public class ResponseVendedoresDatos
    {
        public int Pendientes { get; set; }
        public int Aceptados { get; set; }
        public int Rechazados { get; set; }
        public int Vendidos { get; set; }
    }
}
