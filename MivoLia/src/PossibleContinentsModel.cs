using System.Collections.Generic;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;
using MivoLia.Global;
namespace MivoLia
{
    /// <summary>
    /// Represents a model for possible continents in the RENRAROService.
    /// </summary>
    [DataContract]
    public class PossibleContinentsModel : System.IEquatable<PossibleContinentsModel>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PossibleContinentsModel" /> class.
        /// </summary>
        public PossibleContinentsModel() {}
        /// <summary>
        /// Gets or Sets PossibleContinents
        /// </summary>
        [DataMember(Name="possibleContinents")]
        public List<GeoRegionBase> PossibleContinents { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // The list prints as its type name.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("class PossibleContinentsModel {\n");
            sb.Append("  PossibleContinents: ").Append(PossibleContinents).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // Other types and null give false.
            return this.Equals(input as PossibleContinentsModel);
        }
                
        /// <summary>
        /// Returns true if PossibleContinentsModel instances are equal
        /// </summary>
        /// <param name="input">Instance of PossibleContinentsModel to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(PossibleContinentsModel input)
        {
            if (input == null) return false;
            // Equal when both lists are null or the same list, or when their items are equal in
            // order using GeoRegionBase's own Equals.
            return 
			(
				this.PossibleContinents == input.PossibleContinents ||
				this.PossibleContinents != null &&
				input.PossibleContinents != null &&
				this.PossibleContinents.SequenceEqual(input.PossibleContinents)
			);
        }
        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Seed 41, then hash*59 + the list hash when it is present.
            int hashCode = 41;
            if (this.PossibleContinents != null)
                hashCode = hashCode * 59 + this.PossibleContinents.SequenceHashCode();
            return hashCode;
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No rules are checked, so validation always passes.
            yield break;
        }
    }
}
