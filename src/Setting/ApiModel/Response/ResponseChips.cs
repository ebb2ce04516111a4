/*
 * Holds one record's fields; its strings start empty rather than null, while EstatusChip and
 * Aceptado are nullable integers.
 */
namespace App_Movil.Setting.ApiModel.Response
{
    public class ResponseChips
    {
        public long Id { get; set; }
        public string SerieSIM { get; set; } = string.Empty;
        public string Tipo { get; set; } = string.Empty;
        public string Estatus { get; set; } = string.Empty;
        public string UsuarioAsignado { get; set; } = string.Empty;
        public string Msisdn { get; set; } = string.Empty;
        public int IdUsuario { get; set; }
        /// <summary>
        /// Null here, not zero, marks that no value was given.
        /// </summary>
        public int? EstatusChip { get; set; } = null;
        public int? Aceptado { get; set; } = null;
    }
}
