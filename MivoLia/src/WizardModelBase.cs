using System.Runtime.Serialization;

namespace MivoLia
{
    /// <summary>
    /// Base of the wizard models: how many elevator models and suppliers were found.
    /// </summary>
    [DataContract]
    public class WizardModelBase
    {
        [DataMember(Name = "foundElevatorModels")]
        public int? FoundElevatorModels { get; set; }

        [DataMember(Name = "foundSuppliers")]
        public int? FoundSuppliers { get; set; }

        public virtual string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }
    }
}
