/*
 * Plain data holder for a user's email, name, contract id and token strings.
 */
namespace MibeRio.Revit.Plugin.Core.Common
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
