using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using MivoLia.Global;

namespace MivoLia
{
    /// <summary>
    /// One hall button bank, identified by BankIndex, with its button options. It has only the
    /// implicit parameterless constructor.
    /// </summary>
    [DataContract]
    public class HallButtonsBankInstallationModel : IEquatable<HallButtonsBankInstallationModel>, IValidatableObject
    {
        /// <summary>
        /// Gets or Sets BankIndex
        /// </summary>
        [DataMember(Name = "bankIndex")]
        public int? BankIndex { get; set; }

        /// <summary>
        /// Gets or Sets HallButtonsOptions
        /// </summary>
        [DataMember(Name = "hallButtonsOptions")]
        public IEnumerable<HallButtonOptionsModel> HallButtonsOptions { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("class HallButtonsBankInstallationModel {\n");
            sb.Append("  BankIndex: ").Append(BankIndex).Append("\n");
            // An IEnumerable prints as its type name. If it is a deferred query, it is not run
            // here.
            sb.Append("  HallButtonsOptions: ").Append(HallButtonsOptions).Append("\n");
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
            // A null or a different type compares unequal.
            return Equals(input as HallButtonsBankInstallationModel);
        }

        /// <summary>
        /// Returns true if HallButtonsBankInstallationModel instances are equal
        /// </summary>
        /// <param name="input">Instance of HallButtonsBankInstallationModel to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(HallButtonsBankInstallationModel input)
        {
            if (input == null)
                return false;

            // HallButtonsOptions compares element by element with SequenceEqual, like the other
            // models.
            return
                (
                    BankIndex == input.BankIndex ||
                    (BankIndex != null &&
                        BankIndex.Equals(input.BankIndex))
                ) &&
                (
                    HallButtonsOptions == input.HallButtonsOptions ||
                    (HallButtonsOptions != null && input.HallButtonsOptions != null &&
                        HallButtonsOptions.SequenceEqual(input.HallButtonsOptions))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Overflow wraps on purpose.
            unchecked // Overflow is fine, just wrap
            {
                // Seed 935. With BankIndex 2 and null options the hash is 935*59 + 2 = 55167.
                int hashCode = 935;
                if (BankIndex != null)
                    hashCode = hashCode * 59 + BankIndex.GetHashCode();
                if (HallButtonsOptions != null)
                    hashCode = hashCode * 59 + HallButtonsOptions.SequenceHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(System.ComponentModel.DataAnnotations.ValidationContext validationContext)
        {
            // Always valid; a null or negative BankIndex is not rejected.
            yield break;
        }
    }
}
