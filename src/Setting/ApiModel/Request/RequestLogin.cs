/*
 * Holds Email and Password, both empty strings until set, plus a SessionActive flag.
 */
namespace App_Movil.Setting.ApiModel.Request
{
    public class RequestLogin
    {
        public string Email { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
        public bool SessionActive { get; set; }
    }
}
