/*
 * Holds a single Token string, which stays empty until assigned.
 */
namespace App_Movil.Setting.ApiModel.Response
{
    public class ResponseLogin
    {
        public string Token { get; set; } = string.Empty;
    }
}
