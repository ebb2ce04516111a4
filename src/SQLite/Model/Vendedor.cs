/*
 * A row of the Vendedor table, keyed by the generated Identificador; Id is a plain column.
 */
using System.ComponentModel.DataAnnotations;

namespace App_Movil.SQLite.Model
{
    public class Vendedor
    {
        [Key]
        public long Identificador { get; set; }
        public int Id { get; set; }
        public string Nombre { get; set; } = string.Empty;
    }
}
