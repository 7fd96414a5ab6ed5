/*
 * Carries one contract record as a set of nullable, freely settable properties, whose DataMember
 * names give the camel-case keys used when the record is written as JSON. ToString and ToJson
 * render the record for reading or transport. Equals compares every property by value, and
 * GetHashCode folds the same properties into one number so that equal instances hash alike.
 * Validate adds no checks, and the type holds no state beyond its properties, so an instance can
 * be built with the empty constructor and filled in any order.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MivoLia
{
    /// <summary>
    /// Represents the table CONTRACTS.
    /// </summary>
    [DataContract]
    public partial class EAContractModel :  IEquatable<EAContractModel>, IValidatableObject
    {
        /// <summary>
        /// Leaves every property at its default, which is null for all of them except
        /// TrialVersionAllowed: its initializer sets it to true, so a fresh instance reports trials
        /// as allowed until a caller or deserializer overwrites it.
        /// </summary>
        public EAContractModel()
        {
        }

        /// <summary>
        /// Gets or Sets ContractId
        /// </summary>
        [DataMember(Name="contractId")]
        public string ContractId { get; set; }

        /// <summary>
        /// Gets or Sets Title
        /// </summary>
        [DataMember(Name="title")]
        public string Title { get; set; }

        /// <summary>
        /// Gets or Sets Sales
        /// </summary>
        [DataMember(Name="sales")]
        public string Sales { get; set; }

        /// <summary>
        /// Gets or Sets ImageUrl
        /// </summary>
        [DataMember(Name="imageUrl")]
        public string ImageUrl { get; set; }

        /// <summary>
        /// Gets or Sets CreatedDate
        /// </summary>
        [DataMember(Name="createdDate")]
        public DateTime? CreatedDate { get; set; }

        /// <summary>
        /// Gets or Sets LastModifiedDate
        /// </summary>
        [DataMember(Name="lastModifiedDate")]
        public DateTime? LastModifiedDate { get; set; }

        /// <summary>
        /// Gets or Sets Features
        /// </summary>
        [DataMember(Name="features")]
        public string Features { get; set; }

        /// <summary>
        /// Gets or Sets AllPossibleRecords
        /// </summary>
        [DataMember(Name="allPossibleRecords")]
        public long? AllPossibleRecords { get; set; }

        /// <summary>
        /// Gets or Sets SubscriptionPlanId
        /// </summary>
        [DataMember(Name="subscriptionPlanId")]
        public string SubscriptionPlanId { get; set; }


        /// <summary>
        /// Gets or Sets PaddleSubscriptionStatus
        /// </summary>
        [DataMember(Name="paddleSubscriptionStatus")]
        public string PaddleSubscriptionStatus { get; set; }

        /// <summary>
        /// Gets or Sets PaddleSubscriptionId
        /// </summary>
        [DataMember(Name="paddleSubscriptionId")]
        public decimal? PaddleSubscriptionId { get; set; }

        /// <summary>
        /// Gets or Sets MaxElevatorCount
        /// </summary>
        [DataMember(Name="maxElevatorCount")]
        public decimal? MaxElevatorCount { get; set; }

        /// <summary>
        /// Gets or Sets MaxEsmLD3Count
        /// </summary>
        [DataMember(Name="maxEsmLD3Count")]
        public decimal? MaxEsmLD3Count { get; set; }

        /// <summary>
        /// Gets or Sets CurrentElevatorCount
        /// </summary>
        [DataMember(Name="currentElevatorCount")]
        public decimal? CurrentElevatorCount { get; set; }

        /// <summary>
        /// Gets or Sets CurrentEsmLD3Count
        /// </summary>
        [DataMember(Name="currentEsmLD3Count")]
        public decimal? CurrentEsmLD3Count { get; set; }

        /// <summary>
        /// Gets or Sets ContactRoles
        /// </summary>
        [DataMember(Name="contactRoles")]
        public string ContactRoles { get; set; }

        /// <summary>
        /// Gets or Sets PaddlePlanId
        /// </summary>
        [DataMember(Name="paddlePlanId")]
        public decimal? PaddlePlanId { get; set; }

        /// <summary>
        /// Gets or Sets PaddleNextBillDate
        /// </summary>
        [DataMember(Name="paddleNextBillDate")]
        public DateTime? PaddleNextBillDate { get; set; }

        /// <summary>
        /// Gets or Sets PaddleName
        /// </summary>
        [DataMember(Name="paddleName")]
        public string PaddleName { get; set; }

        /// <summary>
        /// Gets or Sets TrialVersionAllowed
        /// </summary>
        [DataMember(Name="trialVersionAllowed")]
        public bool? TrialVersionAllowed { get; set; } = true;

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Builds a multi-line text with one "Name: value" line per property, in declaration
            // order; a null property leaves nothing after the colon, so an unset field and an
            // empty string look the same here.
            var sb = new StringBuilder();
            sb.Append("class EAContractModel {\n");
            sb.Append("  ContractId: ").Append(ContractId).Append("\n");
            sb.Append("  Title: ").Append(Title).Append("\n");
            sb.Append("  Sales: ").Append(Sales).Append("\n");
            sb.Append("  ImageUrl: ").Append(ImageUrl).Append("\n");
            // Nullable dates are appended through their ToString, which formats with the current
            // thread culture, so this text changes with the server's culture and is meant for
            // logs, not for parsing back.
            sb.Append("  CreatedDate: ").Append(CreatedDate).Append("\n");
            sb.Append("  LastModifiedDate: ").Append(LastModifiedDate).Append("\n");
            sb.Append("  Features: ").Append(Features).Append("\n");
            sb.Append("  AllPossibleRecords: ").Append(AllPossibleRecords).Append("\n");
            sb.Append("  SubscriptionPlanId: ").Append(SubscriptionPlanId).Append("\n");
            sb.Append("  PaddleSubscriptionStatus: ").Append(PaddleSubscriptionStatus).Append("\n");
            // Decimal values also format with the current culture; for example 1.5 may print as
            // "1,5" under a culture that uses a comma separator.
            sb.Append("  PaddleSubscriptionId: ").Append(PaddleSubscriptionId).Append("\n");
            sb.Append("  MaxElevatorCount: ").Append(MaxElevatorCount).Append("\n");
            sb.Append("  MaxEsmLD3Count: ").Append(MaxEsmLD3Count).Append("\n");
            sb.Append("  CurrentElevatorCount: ").Append(CurrentElevatorCount).Append("\n");
            sb.Append("  CurrentEsmLD3Count: ").Append(CurrentEsmLD3Count).Append("\n");
            sb.Append("  ContactRoles: ").Append(ContactRoles).Append("\n");
            sb.Append("  PaddlePlanId: ").Append(PaddlePlanId).Append("\n");
            sb.Append("  PaddleNextBillDate: ").Append(PaddleNextBillDate).Append("\n");
            sb.Append("  PaddleName: ").Append(PaddleName).Append("\n");
            // Prints True or False, or nothing when a caller has explicitly set the flag to null
            // and so replaced the default of true.
            sb.Append("  TrialVersionAllowed: ").Append(TrialVersionAllowed).Append("\n");
            sb.Append("}\n");
            // The result ends with a newline after the closing brace, so concatenated dumps of
            // several models stay on separate lines.
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Json.NET honours the DataContract and DataMember attributes, so only the marked
            // properties are written, under the names given in the attributes. Null properties are
            // written as JSON nulls under the default settings, and the output is indented for
            // readability, which makes it larger than compact JSON.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // The "as" cast turns any object that is not an EAContractModel into null, and the
            // typed overload below answers false for null, so comparing with a string or another
            // type never throws.
            return this.Equals(input as EAContractModel);
        }

        /// <summary>
        /// Returns true if EAContractModel instances are equal
        /// </summary>
        /// <param name="input">Instance of EAContractModel to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(EAContractModel input)
        {
            // A null argument is never equal, even when every property of this instance is null.
            if (input == null)
                return false;

            // Each property counts as equal when == holds, which covers both values being null
            // and, for strings, identical text, or when this side is non-null and its Equals
            // agrees. String comparison is ordinal and case-sensitive, so "Active" and "active"
            // differ. Decimals compare numerically, so 1.0 equals 1.00. Nullable dates compare
            // ticks. All properties are joined with &&, so evaluation stops at the first mismatch.
            return 
                (
                    this.ContractId == input.ContractId ||
                    (this.ContractId != null &&
                    this.ContractId.Equals(input.ContractId))
                ) && 
                (
                    this.Title == input.Title ||
                    (this.Title != null &&
                    this.Title.Equals(input.Title))
                ) && 
                (
                    this.Sales == input.Sales ||
                    (this.Sales != null &&
                    this.Sales.Equals(input.Sales))
                ) && 
                (
                    this.ImageUrl == input.ImageUrl ||
                    (this.ImageUrl != null &&
                    this.ImageUrl.Equals(input.ImageUrl))
                ) && 
                (
                    this.CreatedDate == input.CreatedDate ||
                    (this.CreatedDate != null &&
                    this.CreatedDate.Equals(input.CreatedDate))
                ) && 
                (
                    this.LastModifiedDate == input.LastModifiedDate ||
                    (this.LastModifiedDate != null &&
                    this.LastModifiedDate.Equals(input.LastModifiedDate))
                ) && 
                (
                    this.Features == input.Features ||
                    (this.Features != null &&
                    this.Features.Equals(input.Features))
                ) && 
                (
                    this.AllPossibleRecords == input.AllPossibleRecords ||
                    (this.AllPossibleRecords != null &&
                    this.AllPossibleRecords.Equals(input.AllPossibleRecords))
                ) && 
                (
                    this.SubscriptionPlanId == input.SubscriptionPlanId ||
                    (this.SubscriptionPlanId != null &&
                    this.SubscriptionPlanId.Equals(input.SubscriptionPlanId))
                ) && 
                (
                    this.PaddleSubscriptionStatus == input.PaddleSubscriptionStatus ||
                    (this.PaddleSubscriptionStatus != null &&
                    this.PaddleSubscriptionStatus.Equals(input.PaddleSubscriptionStatus))
                ) && 
                (
                    this.PaddleSubscriptionId == input.PaddleSubscriptionId ||
                    (this.PaddleSubscriptionId != null &&
                    this.PaddleSubscriptionId.Equals(input.PaddleSubscriptionId))
                ) && 
                (
                    this.MaxElevatorCount == input.MaxElevatorCount ||
                    (this.MaxElevatorCount != null &&
                    this.MaxElevatorCount.Equals(input.MaxElevatorCount))
                ) && 
                (
                    this.MaxEsmLD3Count == input.MaxEsmLD3Count ||
                    (this.MaxEsmLD3Count != null &&
                    this.MaxEsmLD3Count.Equals(input.MaxEsmLD3Count))
                ) && 
                (
                    this.CurrentElevatorCount == input.CurrentElevatorCount ||
                    (this.CurrentElevatorCount != null &&
                    this.CurrentElevatorCount.Equals(input.CurrentElevatorCount))
                ) && 
                (
                    this.CurrentEsmLD3Count == input.CurrentEsmLD3Count ||
                    (this.CurrentEsmLD3Count != null &&
                    this.CurrentEsmLD3Count.Equals(input.CurrentEsmLD3Count))
                ) && 
                (
                    this.ContactRoles == input.ContactRoles ||
                    (this.ContactRoles != null &&
                    this.ContactRoles.Equals(input.ContactRoles))
                ) && 
                (
                    this.PaddlePlanId == input.PaddlePlanId ||
                    (this.PaddlePlanId != null &&
                    this.PaddlePlanId.Equals(input.PaddlePlanId))
                ) && 
                (
                    this.PaddleNextBillDate == input.PaddleNextBillDate ||
                    (this.PaddleNextBillDate != null &&
                    this.PaddleNextBillDate.Equals(input.PaddleNextBillDate))
                ) && 
                (
                    this.PaddleName == input.PaddleName ||
                    (this.PaddleName != null &&
                    this.PaddleName.Equals(input.PaddleName))
                ) && 
                (
                    this.TrialVersionAllowed == input.TrialVersionAllowed ||
                    (this.TrialVersionAllowed != null &&
                    this.TrialVersionAllowed.Equals(input.TrialVersionAllowed))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Unchecked keeps the repeated multiply-and-add from throwing OverflowException if the
            // project is built with checked arithmetic. After a few properties the running value
            // passes int.MaxValue, 2,147,483,647, and is meant to wrap around.
            unchecked // Overflow is fine, just wrap
            {
                // Starting from 41, each non-null property contributes hashCode * 59 + its own
                // hash. A freshly constructed instance has only TrialVersionAllowed set, to true,
                // whose hash is 1, giving 41 * 59 + 1 = 2420. If that flag is set to null as well,
                // the result stays 41.
                int hashCode = 41;
                // Null properties are skipped rather than mixed in as a marker. As a result, an
                // instance with only Title "x" and one with only Sales "x" both hash to 41 * 59 +
                // hash("x"). That is a permitted collision, and Equals still tells them apart.
                if (this.ContractId != null)
                    hashCode = hashCode * 59 + this.ContractId.GetHashCode();
                if (this.Title != null)
                    hashCode = hashCode * 59 + this.Title.GetHashCode();
                if (this.Sales != null)
                    hashCode = hashCode * 59 + this.Sales.GetHashCode();
                if (this.ImageUrl != null)
                    hashCode = hashCode * 59 + this.ImageUrl.GetHashCode();
                // A nullable date with a value hashes the same as the underlying DateTime, so two
                // records with the same timestamp contribute the same amount here.
                if (this.CreatedDate != null)
                    hashCode = hashCode * 59 + this.CreatedDate.GetHashCode();
                if (this.LastModifiedDate != null)
                    hashCode = hashCode * 59 + this.LastModifiedDate.GetHashCode();
                if (this.Features != null)
                    hashCode = hashCode * 59 + this.Features.GetHashCode();
                if (this.AllPossibleRecords != null)
                    hashCode = hashCode * 59 + this.AllPossibleRecords.GetHashCode();
                if (this.SubscriptionPlanId != null)
                    hashCode = hashCode * 59 + this.SubscriptionPlanId.GetHashCode();
                if (this.PaddleSubscriptionStatus != null)
                    hashCode = hashCode * 59 + this.PaddleSubscriptionStatus.GetHashCode();
                if (this.PaddleSubscriptionId != null)
                    hashCode = hashCode * 59 + this.PaddleSubscriptionId.GetHashCode();
                if (this.MaxElevatorCount != null)
                    hashCode = hashCode * 59 + this.MaxElevatorCount.GetHashCode();
                if (this.MaxEsmLD3Count != null)
                    hashCode = hashCode * 59 + this.MaxEsmLD3Count.GetHashCode();
                if (this.CurrentElevatorCount != null)
                    hashCode = hashCode * 59 + this.CurrentElevatorCount.GetHashCode();
                if (this.CurrentEsmLD3Count != null)
                    hashCode = hashCode * 59 + this.CurrentEsmLD3Count.GetHashCode();
                if (this.ContactRoles != null)
                    hashCode = hashCode * 59 + this.ContactRoles.GetHashCode();
                if (this.PaddlePlanId != null)
                    hashCode = hashCode * 59 + this.PaddlePlanId.GetHashCode();
                if (this.PaddleNextBillDate != null)
                    hashCode = hashCode * 59 + this.PaddleNextBillDate.GetHashCode();
                if (this.PaddleName != null)
                    hashCode = hashCode * 59 + this.PaddleName.GetHashCode();
                if (this.TrialVersionAllowed != null)
                    hashCode = hashCode * 59 + this.TrialVersionAllowed.GetHashCode();
                // Because every property has a public setter, changing any of them after the
                // instance is used as a dictionary key or stored in a hash set changes this value
                // and makes the entry unreachable. String hash codes can also differ between
                // process runs, so this number should not be persisted.
                return hashCode;
            }
        }
        
        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields an empty sequence, so object-level validation through IValidatableObject
            // always succeeds for this model, whatever its property values are.
            yield break;
        }
    }
}
