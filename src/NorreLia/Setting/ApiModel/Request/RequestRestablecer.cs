/*
 * Holds one string property for a request, starting as empty rather than null.
 */
namespace NorreLia.Setting.ApiModel.Request
{
    public class RequestRestablecer
    {
        public string Passsword { get; set; } = string.Empty;
    }
}
