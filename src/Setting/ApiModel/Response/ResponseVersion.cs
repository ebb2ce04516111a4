/*
 * Holds SO and VERSION strings, empty by default, plus an integer BUILD.
 */
namespace App_Movil.Setting.ApiModel.Response;
public class ResponseVersion
{
    public string SO { get; set; } = string.Empty;
    public string VERSION { get; set; } = string.Empty;
    public int BUILD { get; set; }
}
