using System.Collections.Generic;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;
using MivoLia.Global;
namespace MivoLia
{
    /// <summary>
    /// Represents the possible building filters in RENRAROService.
    /// </summary>
    [DataContract]
    public class PossibleBuildingFilters : System.IEquatable<PossibleBuildingFilters>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PossibleBuildingFilters" /> class.
        /// </summary>
        public PossibleBuildingFilters() {}
        /// <summary>
        /// Gets or Sets PossibleBuildingTypes
        /// </summary>
        [DataMember(Name="possibleBuildingTypes")]
        public List<EAPossibleValueModel> PossibleBuildingTypes { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // A list prints as its type name, not its items.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("class PossibleBuildingFilters {\n");
            sb.Append("  PossibleBuildingTypes: ").Append(PossibleBuildingTypes).Append("\n");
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
            return this.Equals(input as PossibleBuildingFilters);
        }
                
        /// <summary>
        /// Returns true if PossibleBuildingFilters instances are equal
        /// </summary>
        /// <param name="input">Instance of PossibleBuildingFilters to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(PossibleBuildingFilters input)
        {
            if (input == null) return false;
            // Lists are equal when both are null, are the same list, or hold equal items in the
            // same order. Item equality uses EAPossibleValueModel.Equals.
            return 
			(
				this.PossibleBuildingTypes == input.PossibleBuildingTypes ||
				this.PossibleBuildingTypes != null &&
				input.PossibleBuildingTypes != null &&
				this.PossibleBuildingTypes.SequenceEqual(input.PossibleBuildingTypes)
			);
        }
        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Seed 41, then hash*59 + the hash of its entries when the list is non-null.
            int hashCode = 41;
            if (this.PossibleBuildingTypes != null)
                hashCode = hashCode * 59 + this.PossibleBuildingTypes.SequenceHashCode();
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
