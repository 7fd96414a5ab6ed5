using System.Runtime.Serialization;

namespace MivoLia
{
    /// <summary>
    /// Credentials sent to log in.
    /// </summary>
    [DataContract]
    public class UserLoginModel
    {
        [DataMember(Name = "email")]
        public string Email { get; set; }

        [DataMember(Name = "password")]
        public string Password { get; set; }
    }
}
