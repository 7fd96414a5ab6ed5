/*
 * Carries a signed-in user's email, name, contract id, access token and refresh token.
 */
namespace MibeRio.EaoRevit.Common.DataViews
{
    public class User
    {
        public string Email { get; set; }
        public string RefreshToken { get; set; }
        public string Token { get; set; }
        public string Name { get; set; }
        public string ContractId { get; set; }
    }
}
