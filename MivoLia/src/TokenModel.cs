using System.Runtime.Serialization;

namespace MivoLia
{
    /// <summary>
    /// Access and refresh token of a logged-in user.
    /// </summary>
    [DataContract]
    public class TokenModel
    {
        [DataMember(Name = "token")]
        public string Token { get; set; }

        [DataMember(Name = "refreshToken")]
        public string RefreshToken { get; set; }
    }
}
