/*
 * A row of the Chip table: Identificador is the key SQLite generates, while Id is an ordinary
 * column and need not be unique.
 */
using System.ComponentModel.DataAnnotations;

namespace App_Movil.SQLite.Model
{
    public class Chip
    {
        [Key]
        public long Identificador { get; set; }
        public long Id { get; set; }
        public string SerieSIM { get; set; } = string.Empty;
        public string Tipo { get; set; } = string.Empty;
        public string Estatus { get; set; } = string.Empty;
        public string UsuarioAsignado { get; set; } = string.Empty;
        public string Msisdn { get; set; } = string.Empty;
        public int IdUsuario { get; set; }
        public int? Aceptado { get; set; }
        public int? Respuesta { get; set; }
        /// <summary>
        /// The ModeloInicial migration creates no column for this property or for EstatusChip.
        /// </summary>
        public bool MarcarAsignar { get; set; }
        public int? EstatusChip { get; set; }
    }
}
