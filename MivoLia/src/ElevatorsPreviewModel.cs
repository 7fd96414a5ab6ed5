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
    /// Request or response for an elevator preview, carrying requirements and group settings.
    /// </summary>
    [DataContract]
    public class ElevatorsPreviewModel : IEquatable<ElevatorsPreviewModel>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ElevatorsPreviewModel" /> class.
        /// </summary>
        public ElevatorsPreviewModel() { }

        /// <summary>
        /// Gets or Sets ContractId
        /// </summary>
        [DataMember(Name = "contractId")]
        public string ContractId { get; set; }

        /// <summary>
        /// Gets or Sets PreviewKey
        /// </summary>
        [DataMember(Name = "previewKey")]
        public string PreviewKey { get; set; }

        /// <summary>
        /// Gets or Sets SupplierId
        /// </summary>
        [DataMember(Name = "supplierId")]
        public string SupplierId { get; set; }

        /// <summary>
        /// Gets or Sets Requirements
        /// </summary>
        [DataMember(Name = "requirements")]
        public Requirements[] Requirements { get; set; }

        /// <summary>
        /// Gets or Sets PreviewType
        /// </summary>
        [DataMember(Name = "previewType")]
        public int? PreviewType { get; set; }

        /// <summary>
        /// Gets or Sets Settings
        /// </summary>
        [DataMember(Name = "settings")]
        public EAElevatorGroupSettings Settings { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // The header uses another class name, so logged text does not identify this type.
            sb.Append("class NewEAElevatorWizardModel {\n");
            sb.Append("  ContractId: ").Append(ContractId).Append("\n");
            sb.Append("  PreviewKey: ").Append(PreviewKey).Append("\n");
            sb.Append("  SupplierId: ").Append(SupplierId).Append("\n");
            // An array prints as its type name; the requirement entries are not listed.
            sb.Append("  Requirements: ").Append(Requirements).Append("\n");
            sb.Append("  PreviewType: ").Append(PreviewType).Append("\n");
            sb.Append("  Settings: ").Append(Settings).Append("\n");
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
            return this.Equals(input as ElevatorsPreviewModel);
        }

        /// <summary>
        /// Returns true if ElevatorsPreviewModel instances are equal
        /// </summary>
        /// <param name="input">Instance of ElevatorsPreviewModel to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ElevatorsPreviewModel input)
        {
            if (input == null)
                return false;

            // Requirements compare element by element in order, using each Requirements element's
            // own Equals. Settings uses EAElevatorGroupSettings.Equals. An empty array is not
            // equal to null.
            return
                (
                    this.ContractId == input.ContractId ||
                    (this.ContractId != null &&
                        this.ContractId.Equals(input.ContractId))
                ) &&
                (
                    this.PreviewKey == input.PreviewKey ||
                    (this.PreviewKey != null &&
                        this.PreviewKey.Equals(input.PreviewKey))
                ) &&
                (
                    this.SupplierId == input.SupplierId ||
                    (this.SupplierId != null &&
                        this.SupplierId.Equals(input.SupplierId))
                ) &&
                (
                    this.Requirements == input.Requirements ||
                    (this.Requirements != null &&
                        input.Requirements != null &&
                        this.Requirements.SequenceEqual(input.Requirements))
                ) &&
                (
                    this.PreviewType == input.PreviewType ||
                    (this.PreviewType != null &&
                        this.PreviewType.Equals(input.PreviewType))
                ) &&
                (
                    this.Settings == input.Settings ||
                    (this.Settings != null &&
                        this.Settings.Equals(input.Settings))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Overflow wraps by design.
            unchecked // Overflow is fine, just wrap
            {
                // Seed 41; when all members are null the hash is 41.
                int hashCode = 41;
                if (this.ContractId != null)
                    hashCode = hashCode * 59 + this.ContractId.GetHashCode();
                if (this.PreviewKey != null)
                    hashCode = hashCode * 59 + this.PreviewKey.GetHashCode();
                if (this.SupplierId != null)
                    hashCode = hashCode * 59 + this.SupplierId.GetHashCode();
                if (this.Requirements != null)
                    hashCode = hashCode * 59 + this.Requirements.SequenceHashCode();
                if (this.PreviewType != null)
                    hashCode = hashCode * 59 + this.PreviewType.GetHashCode();
                // The hash depends on the Settings type's GetHashCode staying consistent with its
                // Equals.
                if (this.Settings != null)
                    hashCode = hashCode * 59 + this.Settings.GetHashCode();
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
            // Always passes; nothing is checked here.
            yield break;
        }
    }
}
