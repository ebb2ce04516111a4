/*
 * A row of the AppPropiedad table: a text Valor stored under the name Propiedad, which is capped
 * at 100 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace App_Movil.SQLite.Model
{
    public class AppPropiedad
    {
        public int Id { get; set; }
        [MaxLength(100)]
        public string Propiedad { get; set; } = string.Empty;
        public string Valor { get; set; } = string.Empty;
    }
}
