/*
 * Carries the subset of a contract record needed to show a customer's subscription and plan
 * details, including a list of licensed features and price-list display keys. Every property is
 * nullable and settable, and DataMember names give the JSON keys. ToString and ToJson render the
 * object, Equals compares the properties pairwise, and GetHashCode combines the non-null ones with
 * the same 41 and 59 scheme as EAContractModel. Validate reports nothing, so any combination of
 * values is accepted.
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
using MivoLia.Models;

namespace MivoLia
{
    /// <summary>
    /// Represents the table CONTRACTS for the homepage customer dashboard
    /// </summary>
    [DataContract]
    public partial class EAContractSubscriptionModel :  IEquatable<EAContractSubscriptionModel>, IValidatableObject
    {
        /// <summary>
        /// Every property starts as null, including MostPopular and LicensedFeatures, which have no
        /// initializers. Code that reads the feature list must handle null as well as an empty
        /// list.
        /// </summary>
        public EAContractSubscriptionModel()
        {
        }
        
        /// <summary>
        /// Gets or Sets ContractId
        /// </summary>
        [DataMember(Name="contractId")]
        public string ContractId { get; set; }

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
        /// Gets or Sets Features
        /// </summary>
        [DataMember(Name="features")]
        public string Features { get; set; }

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
        /// Gets or Sets LicensedFeatures
        /// </summary>
        [DataMember(Name="licensedFeatures")]
        public List<FeatureModel> LicensedFeatures { get; set; }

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
        /// Gets or Sets PricelistLowerTextKey
        /// </summary>
        [DataMember(Name="pricelistLowerTextKey")]
        public string PricelistLowerTextKey { get; set; }

        /// <summary>
        /// Gets or Sets PricelistUpperTextKey
        /// </summary>
        [DataMember(Name="pricelistUpperTextKey")]
        public string PricelistUpperTextKey { get; set; }

        /// <summary>
        /// Gets or Sets PricelistColumn
        /// </summary>
        [DataMember(Name="pricelistColumn")]
        public decimal? PricelistColumn { get; set; }

        /// <summary>
        /// Gets or Sets PlanDesignation
        /// </summary>
        [DataMember(Name="planDesignation")]
        public string PlanDesignation { get; set; }

        /// <summary>
        /// Gets or Sets MostPopular
        /// </summary>
        [DataMember(Name="mostPopular")]
        public bool? MostPopular { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Produces one "Name: value" line per entry, and null values leave nothing after the
            // colon. The line order is fixed by these calls, not by the order in which the
            // properties are declared.
            var sb = new StringBuilder();
            sb.Append("class EAContractSubscriptionModel {\n");
            sb.Append("  ContractId: ").Append(ContractId).Append("\n");
            sb.Append("  SubscriptionPlanId: ").Append(SubscriptionPlanId).Append("\n");
            sb.Append("  Features: ").Append(Features).Append("\n");
            sb.Append("  SubscriptionPlanId: ").Append(SubscriptionPlanId).Append("\n");
            sb.Append("  PaddleSubscriptionStatus: ").Append(PaddleSubscriptionStatus).Append("\n");
            sb.Append("  PaddleSubscriptionId: ").Append(PaddleSubscriptionId).Append("\n");
            sb.Append("  MaxElevatorCount: ").Append(MaxElevatorCount).Append("\n");
            sb.Append("  MaxEsmLD3Count: ").Append(MaxEsmLD3Count).Append("\n");
            // Appending the list goes through the list's own ToString, which yields its type name
            // rather than the contained features, so this line does not show which features are
            // licensed.
            sb.Append("  LicensedFeatures: ").Append(LicensedFeatures).Append("\n");
            sb.Append("  PaddleNextBillDate: ").Append(PaddleNextBillDate).Append("\n");
            sb.Append("  PaddleName: ").Append(PaddleName).Append("\n");
            sb.Append("  PricelistLowerTextKey: ").Append(PricelistLowerTextKey).Append("\n");
            sb.Append("  PricelistUpperTextKey: ").Append(PricelistUpperTextKey).Append("\n");
            // The decimal is formatted with the current thread culture, like the other numeric and
            // date values in this dump.
            sb.Append("  PricelistColumn: ").Append(PricelistColumn).Append("\n");
            sb.Append("  PlanDesignation: ").Append(PlanDesignation).Append("\n");
            // Prints True or False, or nothing when MostPopular is null. The property has no
            // initializer, so an unset flag is distinguishable from false here.
            sb.Append("  MostPopular: ").Append(MostPopular).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Json.NET writes only the DataMember properties under their attribute names. The
            // LicensedFeatures list becomes a JSON array of its items, or null when unset, and the
            // output is indented.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // Any object that is not an EAContractSubscriptionModel becomes null through the "as"
            // cast and therefore compares as unequal instead of throwing.
            return this.Equals(input as EAContractSubscriptionModel);
        }

        /// <summary>
        /// Returns true if EAContractSubscriptionModel instances are equal
        /// </summary>
        /// <param name="input">Instance of EAContractSubscriptionModel to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(EAContractSubscriptionModel input)
        {
            // A null argument is never equal, even when this instance has every property null.
            if (input == null)
                return false;

            // Each clause treats a property as equal when == holds, covering two nulls and
            // identical strings, or when this side is non-null and its Equals agrees. Strings
            // compare ordinally and case-sensitively, and decimals compare numerically. The
            // clauses are joined with &&, so the first mismatch ends the comparison.
            return 
                (
                    this.ContractId == input.ContractId ||
                    (this.ContractId != null &&
                    this.ContractId.Equals(input.ContractId))
                ) && 
                (
                    this.SubscriptionPlanId == input.SubscriptionPlanId ||
                    (this.SubscriptionPlanId != null &&
                    this.SubscriptionPlanId.Equals(input.SubscriptionPlanId))
                ) && 
                (
                    this.Features == input.Features ||
                    (this.Features != null &&
                    this.Features.Equals(input.Features))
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
                    this.LicensedFeatures == input.LicensedFeatures ||
                    this.LicensedFeatures != null &&
                    this.LicensedFeatures.Equals(input.LicensedFeatures)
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
                    this.PricelistLowerTextKey == input.PricelistLowerTextKey ||
                    (this.PricelistLowerTextKey != null &&
                    this.PricelistLowerTextKey.Equals(input.PricelistLowerTextKey))
                ) && 
                (
                    this.PricelistUpperTextKey == input.PricelistUpperTextKey ||
                    (this.PricelistUpperTextKey != null &&
                    this.PricelistUpperTextKey.Equals(input.PricelistUpperTextKey))
                ) && 
                (
                    this.PricelistColumn == input.PricelistColumn ||
                    (this.PricelistColumn != null &&
                    this.PricelistColumn.Equals(input.PricelistColumn))
                ) && 
                (
                    this.PlanDesignation == input.PlanDesignation ||
                    (this.PlanDesignation != null &&
                    this.PlanDesignation.Equals(input.PlanDesignation))
                ) && 
                (
                    this.MostPopular == input.MostPopular ||
                    (this.MostPopular != null &&
                    this.MostPopular.Equals(input.MostPopular))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Unchecked lets the running product wrap past int.MaxValue instead of throwing when
            // the project enables overflow checking.
            unchecked // Overflow is fine, just wrap
            {
                // A freshly constructed instance has every property null, so none of the branches
                // below runs and the method returns the seed, 41.
                int hashCode = 41;
                // Properties are mixed in one after another as hashCode * 59 + propertyHash.
                // Reordering these steps changes the resulting numbers but not their consistency
                // with Equals.
                if (this.ContractId != null)
                    hashCode = hashCode * 59 + this.ContractId.GetHashCode();
                if (this.Features != null)
                    hashCode = hashCode * 59 + this.Features.GetHashCode();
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
                if (this.LicensedFeatures != null)
                    hashCode = hashCode * 59 + this.LicensedFeatures.GetHashCode();
                if (this.PaddleNextBillDate != null)
                    hashCode = hashCode * 59 + this.PaddleNextBillDate.GetHashCode();
                if (this.PaddleName != null)
                    hashCode = hashCode * 59 + this.PaddleName.GetHashCode();
                if (this.PricelistLowerTextKey != null)
                    hashCode = hashCode * 59 + this.PricelistLowerTextKey.GetHashCode();
                if (this.PricelistUpperTextKey != null)
                    hashCode = hashCode * 59 + this.PricelistUpperTextKey.GetHashCode();
                if (this.PricelistColumn != null)
                    hashCode = hashCode * 59 + this.PricelistColumn.GetHashCode();
                if (this.PlanDesignation != null)
                    hashCode = hashCode * 59 + this.PlanDesignation.GetHashCode();
                // A set flag always takes part in the hash, even when it is false. For example,
                // only MostPopular false gives 41 * 59 + 0 = 2419, while only true gives 2420, and
                // an unset flag leaves 41.
                if (this.MostPopular != null)
                    hashCode = hashCode * 59 + this.MostPopular.GetHashCode();
                // All properties have public setters, so changing one after the instance is used
                // as a key in a hash-based collection changes this value and breaks later lookups
                // of that entry.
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
            // Yields an empty sequence, so IValidatableObject validation never reports an error
            // for this model.
            yield break;
        }
    }
}
