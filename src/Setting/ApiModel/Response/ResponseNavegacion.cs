/*
 * Holds a single integer LimitPagina, which is zero unless set.
 */
namespace App_Movil.Setting.ApiModel.Response;
public class ResponseNavegacion
{
    public int LimitPagina { get; set; }
}
