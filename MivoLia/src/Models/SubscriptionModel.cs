/*
 * Holds one subscription as twenty nullable properties: payment, pause and link details, plus a
 * nested PlanModel. It offers the same three views as PlanModel. ToString and ToJson both descend
 * into the nested plan. Equals and GetHashCode also reach into the plan through PlanModel's own
 * Equals and GetHashCode, so two subscriptions holding separate but identical plan objects compare
 * equal and hash alike. PlanId and Plan are stored, compared and hashed independently; nothing
 * here keeps them consistent with each other.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace MivoLia.Models
{
    /// <summary>
    /// Class Subscription
    /// </summary>
    [DataContract]
    public sealed class SubscriptionModel : IEquatable<SubscriptionModel>
    {
        /// <summary>
        /// Gets or Sets SubscriptionId
        /// </summary>
        [DataMember(Name = "subscriptionId")]
        public int? SubscriptionId { get; set; }

        /// <summary>
        /// Gets or Sets Quantity
        /// </summary>
        [DataMember(Name = "quantity")]
        public int? Quantity { get; set; }

        /// <summary>
        /// Gets or Sets State
        /// </summary>
        [DataMember(Name = "state")]
        public string State { get; set; }

        /// <summary>
        /// Gets or Sets HasNextPayment
        /// </summary>
        [DataMember(Name = "hasNextPayment")]
        public bool? HasNextPayment { get; set; }

        /// <summary>
        /// Gets or Sets NextPaymentDate
        /// </summary>
        [DataMember(Name = "nextPaymentDate")]
        public DateTime? NextPaymentDate { get; set; }

        /// <summary>
        /// Gets or Sets NextPaymentCurrency
        /// </summary>
        [DataMember(Name = "nextPaymentCurrency")]
        public string NextPaymentCurrency { get; set; }

        /// <summary>
        /// Gets or Sets NextPaymentAmount
        /// </summary>
        [DataMember(Name = "nextPaymentAmount")]
        public double? NextPaymentAmount { get; set; }

        /// <summary>
        /// Gets or Sets PlanId
        /// </summary>
        [DataMember(Name = "planId")]
        public int? PlanId { get; set; }

        /// <summary>
        /// Gets or Sets UpdateURL
        /// </summary>
        [DataMember(Name = "updateURL")]
        public string UpdateURL { get; set; }

        /// <summary>
        /// Gets or Sets CancelURL
        /// </summary>
        [DataMember(Name = "cancelURL")]
        public string CancelURL { get; set; }

        /// <summary>
        /// Gets or Sets PausedRequested
        /// </summary>
        [DataMember(Name = "pausedRequested")]
        public bool? PausedRequested { get; set; }

        /// <summary>
        /// Gets or Sets PausedAtDate
        /// </summary>
        [DataMember(Name = "pausedAtDate")]
        public DateTime? PausedAtDate { get; set; }

        /// <summary>
        /// Gets or Sets PausedEnded
        /// </summary>
        [DataMember(Name = "pausedEnded")]
        public bool? PausedEnded { get; set; }

        /// <summary>
        /// Gets or Sets PausedFromDate
        /// </summary>
        [DataMember(Name = "pausedFromDate")]
        public DateTime? PausedFromDate { get; set; }

        /// <summary>
        /// Gets or Sets PausedReason
        /// </summary>
        [DataMember(Name = "pausedReason")]
        public string PausedReason { get; set; }

        /// <summary>
        /// Gets or Sets HasLastPayment
        /// </summary>
        [DataMember(Name = "hasLastPayment")]
        public bool? HasLastPayment { get; set; }

        /// <summary>
        /// Gets or Sets LastPaymentDate
        /// </summary>
        [DataMember(Name = "lastPaymentDate")]
        public DateTime? LastPaymentDate { get; set; }

        /// <summary>
        /// Gets or Sets LastPaymentCurrency
        /// </summary>
        [DataMember(Name = "lastPaymentCurrency")]
        public string LastPaymentCurrency { get; set; }

        /// <summary>
        /// Gets or Sets LastPaymentAmount
        /// </summary>
        [DataMember(Name = "lastPaymentAmount")]
        public double? LastPaymentAmount { get; set; }

        /// <summary>
        /// Gets or Sets Plan
        /// </summary>
        [DataMember(Name = "plan")]
        public PlanModel Plan { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Lists the twenty properties in declaration order, one labelled line each, between a
            // header and a closing brace. An unset value leaves its line empty after the colon.
            var sb = new StringBuilder();
            sb.Append("class SubscriptionModel {\n");
            sb.Append("  SubscriptionId: ").Append(SubscriptionId).Append("\n");
            sb.Append("  Quantity: ").Append(Quantity).Append("\n");
            sb.Append("  State: ").Append(State).Append("\n");
            sb.Append("  HasNextPayment: ").Append(HasNextPayment).Append("\n");
            // A boxed DateTime prints with the current culture's general date and time pattern, so
            // the same date reads differently on machines with different regional settings.
            sb.Append("  NextPaymentDate: ").Append(NextPaymentDate).Append("\n");
            sb.Append("  NextPaymentCurrency: ").Append(NextPaymentCurrency).Append("\n");
            // The double is printed with its default culture-sensitive formatting, so an amount of
            // 9.5 may appear as "9,5" under some cultures.
            sb.Append("  NextPaymentAmount: ").Append(NextPaymentAmount).Append("\n");
            sb.Append("  PlanId: ").Append(PlanId).Append("\n");
            sb.Append("  UpdateURL: ").Append(UpdateURL).Append("\n");
            sb.Append("  CancelURL: ").Append(CancelURL).Append("\n");
            sb.Append("  PausedRequested: ").Append(PausedRequested).Append("\n");
            sb.Append("  PausedAtDate: ").Append(PausedAtDate).Append("\n");
            sb.Append("  PausedEnded: ").Append(PausedEnded).Append("\n");
            sb.Append("  PausedFromDate: ").Append(PausedFromDate).Append("\n");
            sb.Append("  PausedReason: ").Append(PausedReason).Append("\n");
            sb.Append("  HasLastPayment: ").Append(HasLastPayment).Append("\n");
            sb.Append("  LastPaymentDate: ").Append(LastPaymentDate).Append("\n");
            sb.Append("  LastPaymentCurrency: ").Append(LastPaymentCurrency).Append("\n");
            sb.Append("  LastPaymentAmount: ").Append(LastPaymentAmount).Append("\n");
            // Append(object) calls PlanModel.ToString, so the plan's whole multi-line block is
            // inserted right after "Plan: ". Its inner lines carry the same two-space indent as
            // the outer lines and are not indented further. When Plan is null, the line is left
            // empty.
            sb.Append("  Plan: ").Append(Plan).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Json.NET serializes Plan as a nested JSON object under "plan", or as null when
            // unset. It writes the DateTime fields in its default ISO 8601 form.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // Both a null argument and an object of another type become null here, and the typed
            // overload returns false for that. The class is sealed, so a matching cast always
            // means the same set of fields.
            return Equals(obj as SubscriptionModel);
        }

        /// <summary>
        /// Returns true if Subscription instances are equal
        /// </summary>
        /// <param name="input">Instance of Subscription to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(SubscriptionModel input)
        {
            // This reference check only rejects a null argument. The class defines no == operator,
            // so no comparison overload is involved.
            if (input == null)
                return false;

            // Each property is checked with == and then Equals, joined by &&, so the first
            // mismatch ends the comparison. For the doubles, == is false for two NaN values while
            // Equals is true, so two NaN amounts count as equal. DateTime equality compares ticks
            // only, so a UTC and a local value with the same ticks match. Plan is compared by
            // calling PlanModel.Equals, a field-wise comparison rather than an identity check.
            return
                (
                    SubscriptionId == input.SubscriptionId ||
                    (SubscriptionId != null &&
                    SubscriptionId.Equals(input.SubscriptionId))
                ) &&
                (
                    Quantity == input.Quantity ||
                    (Quantity != null &&
                    Quantity.Equals(input.Quantity))
                ) &&
                (
                    State == input.State ||
                    (State != null &&
                    State.Equals(input.State))
                ) &&
                (
                    HasNextPayment == input.HasNextPayment ||
                    (HasNextPayment != null &&
                    HasNextPayment.Equals(input.HasNextPayment))
                ) &&
                (
                    NextPaymentDate == input.NextPaymentDate ||
                    (NextPaymentDate != null &&
                    NextPaymentDate.Equals(input.NextPaymentDate))
                ) &&
                (
                    NextPaymentCurrency == input.NextPaymentCurrency ||
                    (NextPaymentCurrency != null &&
                    NextPaymentCurrency.Equals(input.NextPaymentCurrency))
                ) &&
                (
                    NextPaymentAmount == input.NextPaymentAmount ||
                    (NextPaymentAmount != null &&
                    NextPaymentAmount.Equals(input.NextPaymentAmount))
                ) &&
                (
                    PlanId == input.PlanId ||
                    (PlanId != null &&
                    PlanId.Equals(input.PlanId))
                ) &&
                (
                    UpdateURL == input.UpdateURL ||
                    (UpdateURL != null &&
                    UpdateURL.Equals(input.UpdateURL))
                ) &&
                (
                    CancelURL == input.CancelURL ||
                    (CancelURL != null &&
                    CancelURL.Equals(input.CancelURL))
                ) &&
                (
                    PausedRequested == input.PausedRequested ||
                    (PausedRequested != null &&
                    PausedRequested.Equals(input.PausedRequested))
                ) &&
                (
                    PausedAtDate == input.PausedAtDate ||
                    (PausedAtDate != null &&
                    PausedAtDate.Equals(input.PausedAtDate))
                ) &&
                (
                    PausedEnded == input.PausedEnded ||
                    (PausedEnded != null &&
                    PausedEnded.Equals(input.PausedEnded))
                ) &&
                (
                    PausedFromDate == input.PausedFromDate ||
                    (PausedFromDate != null &&
                    PausedFromDate.Equals(input.PausedFromDate))
                ) &&
                (
                    PausedReason == input.PausedReason ||
                    (PausedReason != null &&
                    PausedReason.Equals(input.PausedReason))
                ) &&
                (
                    HasLastPayment == input.HasLastPayment ||
                    (HasLastPayment != null &&
                    HasLastPayment.Equals(input.HasLastPayment))
                ) &&
                (
                    LastPaymentDate == input.LastPaymentDate ||
                    (LastPaymentDate != null &&
                    LastPaymentDate.Equals(input.LastPaymentDate))
                ) &&
                (
                    LastPaymentCurrency == input.LastPaymentCurrency ||
                    (LastPaymentCurrency != null &&
                    LastPaymentCurrency.Equals(input.LastPaymentCurrency))
                ) &&
                (
                    LastPaymentAmount == input.LastPaymentAmount ||
                    (LastPaymentAmount != null &&
                    LastPaymentAmount.Equals(input.LastPaymentAmount))
                ) &&
                (
                    Plan == input.Plan ||
                    (Plan != null &&
                    Plan.Equals(input.Plan))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // The running product wraps on overflow instead of throwing, whatever the project's
            // checked-arithmetic setting.
            unchecked // Overflow is fine, just wrap
            {
                // With every property null the result is 41. With only SubscriptionId set to 3,
                // the result is 41 * 59 + 3 = 2422.
                var hashCode = 41;
                // Each non-null field multiplies the running value by 59 before adding its own
                // hash, so field order shapes the result. The fields and their order match the
                // clauses in Equals, which keeps equal instances hashing alike.
                if (SubscriptionId != null)
                    hashCode = hashCode * 59 + SubscriptionId.GetHashCode();
                if (Quantity != null)
                    hashCode = hashCode * 59 + Quantity.GetHashCode();
                if (State != null)
                    hashCode = hashCode * 59 + State.GetHashCode();
                if (HasNextPayment != null)
                    hashCode = hashCode * 59 + HasNextPayment.GetHashCode();
                // DateTime's hash, like its equality, ignores Kind, so it stays consistent with
                // Equals treating same-tick UTC and local values as equal.
                if (NextPaymentDate != null)
                    hashCode = hashCode * 59 + NextPaymentDate.GetHashCode();
                if (NextPaymentCurrency != null)
                    hashCode = hashCode * 59 + NextPaymentCurrency.GetHashCode();
                // Double's hash agrees with double.Equals, including NaN matching NaN, so the NaN
                // case in Equals does not break the rule that equal instances share a hash.
                if (NextPaymentAmount != null)
                    hashCode = hashCode * 59 + NextPaymentAmount.GetHashCode();
                if (PlanId != null)
                    hashCode = hashCode * 59 + PlanId.GetHashCode();
                if (UpdateURL != null)
                    hashCode = hashCode * 59 + UpdateURL.GetHashCode();
                if (CancelURL != null)
                    hashCode = hashCode * 59 + CancelURL.GetHashCode();
                if (PausedRequested != null)
                    hashCode = hashCode * 59 + PausedRequested.GetHashCode();
                if (PausedAtDate != null)
                    hashCode = hashCode * 59 + PausedAtDate.GetHashCode();
                if (PausedEnded != null)
                    hashCode = hashCode * 59 + PausedEnded.GetHashCode();
                if (PausedFromDate != null)
                    hashCode = hashCode * 59 + PausedFromDate.GetHashCode();
                if (PausedReason != null)
                    hashCode = hashCode * 59 + PausedReason.GetHashCode();
                if (HasLastPayment != null)
                    hashCode = hashCode * 59 + HasLastPayment.GetHashCode();
                if (LastPaymentDate != null)
                    hashCode = hashCode * 59 + LastPaymentDate.GetHashCode();
                if (LastPaymentCurrency != null)
                    hashCode = hashCode * 59 + LastPaymentCurrency.GetHashCode();
                if (LastPaymentAmount != null)
                    hashCode = hashCode * 59 + LastPaymentAmount.GetHashCode();
                // PlanModel.GetHashCode folds in the plan's eighteen fields, so changing any
                // property of the nested plan also changes this subscription's hash.
                if (Plan != null)
                    hashCode = hashCode * 59 + Plan.GetHashCode();
                // The hash depends on the current values, including those inside the nested plan.
                // A subscription used as a set member or dictionary key must not be changed, nor
                // its plan, while it is stored, or it can no longer be found.
                return hashCode;
            }
        }
    }
}
