/*
 * Holds one plan's data as eighteen nullable properties and offers three views of it: a labelled
 * text dump, indented JSON, and value equality. Json.NET honors the DataContract and DataMember
 * attributes, so ToJson writes each property under its camelCase DataMember name, such as "planId"
 * or "maxEsmLD3Count". Equals compares all eighteen properties one by one, and GetHashCode folds
 * the same eighteen in the same order. As a result, two separate instances with matching values
 * compare equal and hash alike. Every property has a public setter, so changing any of them
 * changes both the equality result and the hash.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace MivoLia.Models
{
    /// <summary>
    /// Class Plan
    /// </summary>
    [DataContract]
    public sealed class PlanModel : IEquatable<PlanModel>
    {
        /// <summary>
        /// Gets or Sets PlanId
        /// </summary>
        [DataMember(Name = "planId")]
        public int? PlanId { get; set; }

        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name = "name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or Sets BillingType
        /// </summary>
        [DataMember(Name = "billingType")]
        public string BillingType { get; set; }

        /// <summary>
        /// Gets or Sets BillingPeriod
        /// </summary>
        [DataMember(Name = "billingPeriod")]
        public int? BillingPeriod { get; set; }

        /// <summary>
        /// Gets or Sets InitialPrice
        /// </summary>
        [DataMember(Name = "initialPrice")]
        public string InitialPrice { get; set; }

        /// <summary>
        /// Gets or Sets InitialPriceCurrency
        /// </summary>
        [DataMember(Name = "initialPriceCurrency")]
        public string InitialPriceCurrency { get; set; }

        /// <summary>
        /// Gets or Sets RecurringPrice
        /// </summary>
        [DataMember(Name = "recurringPrice")]
        public string RecurringPrice { get; set; }

        /// <summary>
        /// Gets or Sets RecurringPriceCurrency
        /// </summary>
        [DataMember(Name = "recurringPriceCurrency")]
        public string RecurringPriceCurrency { get; set; }

        /// <summary>
        /// Gets or Sets TrialDays
        /// </summary>
        [DataMember(Name = "trialDays")]
        public int? TrialDays { get; set; }

        /// <summary>
        /// Gets or Sets MaxElevatorCount
        /// </summary>
        [DataMember(Name = "maxElevatorCount")]
        public decimal? MaxElevatorCount { get; set; }

        /// <summary>
        /// Gets or Sets MaxEsmLD3Count
        /// </summary>
        [DataMember(Name = "maxEsmLD3Count")]
        public decimal? MaxEsmLD3Count { get; set; }

        /// <summary>
        /// Gets or Sets IsCurrent
        /// </summary>
        [DataMember(Name = "isCurrent")]
        public bool? IsCurrent { get; set; }

        /// <summary>
        /// Gets or Sets PricelistLowerTextKey
        /// </summary>
        [DataMember(Name = "pricelistLowerTextKey")]
        public string PricelistLowerTextKey { get; set; }

        /// <summary>
        /// Gets or Sets PricelistUpperTextKey
        /// </summary>
        [DataMember(Name = "pricelistUpperTextKey")]
        public string PricelistUpperTextKey { get; set; }

        /// <summary>
        /// Gets or Sets PricelistColumn
        /// </summary>
        [DataMember(Name = "pricelistColumn")]
        public decimal? PricelistColumn { get; set; }

        /// <summary>
        /// Gets or Sets Designation
        /// </summary>
        [DataMember(Name = "designation")]
        public string Designation { get; set; }

        /// <summary>
        /// Gets or Sets MostPopular
        /// </summary>
        [DataMember(Name = "mostPopular")]
        public bool? MostPopular { get; set; }

        /// <summary>
        /// Gets or Sets Features
        /// </summary>
        [DataMember(Name = "features")]
        public string Features { get; set; }

        /// <summary>
        /// Returns the string representation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Builds one line per property in declaration order, framed by a header line and a
            // closing brace. Each line is the two-space-indented name, a colon, and the value.
            var sb = new StringBuilder();
            // The header line names the class so that a PlanModel dump stays recognisable when it
            // is nested inside another object's dump.
            sb.Append("class PlanModel {\n");
            // A null nullable boxes to null, and Append(object) adds nothing for null, so an unset
            // PlanId prints as "  PlanId: " with an empty value rather than the word null.
            sb.Append("  PlanId: ").Append(PlanId).Append("\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  BillingType: ").Append(BillingType).Append("\n");
            sb.Append("  BillingPeriod: ").Append(BillingPeriod).Append("\n");
            sb.Append("  InitialPrice: ").Append(InitialPrice).Append("\n");
            sb.Append("  InitialPriceCurrency: ").Append(InitialPriceCurrency).Append("\n");
            sb.Append("  RecurringPrice: ").Append(RecurringPrice).Append("\n");
            sb.Append("  RecurringPriceCurrency: ").Append(RecurringPriceCurrency).Append("\n");
            sb.Append("  TrialDays: ").Append(TrialDays).Append("\n");
            // Decimal and boolean values go through their own ToString, which follows the current
            // culture, so a value of 2.5 may print as "2,5" on some machines; the output suits
            // reading, not parsing.
            sb.Append("  MaxElevatorCount: ").Append(MaxElevatorCount).Append("\n");
            sb.Append("  MaxEsmLD3Count: ").Append(MaxEsmLD3Count).Append("\n");
            sb.Append("  IsCurrent: ").Append(IsCurrent).Append("\n");
            sb.Append("  PricelistLowerTextKey: ").Append(PricelistLowerTextKey).Append("\n");
            sb.Append("  PricelistUpperTextKey: ").Append(PricelistUpperTextKey).Append("\n");
            sb.Append("  PricelistColumn: ").Append(PricelistColumn).Append("\n");
            sb.Append("  Designation: ").Append(Designation).Append("\n");
            sb.Append("  MostPopular: ").Append(MostPopular).Append("\n");
            sb.Append("  Features: ").Append(Features).Append("\n");
            // Every line, the closing brace included, ends with "\n". When this text is appended
            // inside another dump, the enclosing line therefore ends right after the brace.
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Json.NET writes null properties as explicit nulls by default, so an unset field
            // appears as "trialDays": null rather than being dropped. Prices stay quoted strings
            // because they are declared as strings.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // Using "as" turns both a null argument and an object of any other type into null,
            // which the typed overload rejects. Because the class is sealed, no subclass can make
            // the cast succeed while the field sets differ.
            return Equals(obj as PlanModel);
        }

        /// <summary>
        /// Returns true if Plan instances are equal
        /// </summary>
        /// <param name="input">Instance of Plan to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(PlanModel input)
        {
            // No == operator is defined for this class, so this is a reference check that only
            // catches a null argument. Comparing an instance with itself still walks every field
            // and returns true.
            if (input == null)
                return false;

            // Each clause is true when both sides are null, through the == test, or when the left
            // side is set and Equals matches. A set field against a null one is false either way.
            // The clauses are joined with &&, so evaluation stops at the first property that
            // differs. Prices are compared as text, so "10.0" and "10.00" differ, while decimal
            // fields compare by value, so 1.0m and 1.00m match.
            return
                (
                    PlanId == input.PlanId ||
                    (PlanId != null &&
                    PlanId.Equals(input.PlanId))
                ) &&
                (
                    Name == input.Name ||
                    (Name != null &&
                    Name.Equals(input.Name))
                ) &&
                (
                    BillingType == input.BillingType ||
                    (BillingType != null &&
                    BillingType.Equals(input.BillingType))
                ) &&
                (
                    BillingPeriod == input.BillingPeriod ||
                    (BillingPeriod != null &&
                    BillingPeriod.Equals(input.BillingPeriod))
                ) &&
                (
                    InitialPrice == input.InitialPrice ||
                    (InitialPrice != null &&
                    InitialPrice.Equals(input.InitialPrice))
                ) &&
                (
                    InitialPriceCurrency == input.InitialPriceCurrency ||
                    (InitialPriceCurrency != null &&
                    InitialPriceCurrency.Equals(input.InitialPriceCurrency))
                ) &&
                (
                    RecurringPrice == input.RecurringPrice ||
                    (RecurringPrice != null &&
                    RecurringPrice.Equals(input.RecurringPrice))
                ) &&
                (
                    RecurringPriceCurrency == input.RecurringPriceCurrency ||
                    (RecurringPriceCurrency != null &&
                    RecurringPriceCurrency.Equals(input.RecurringPriceCurrency))
                ) &&
                (
                    TrialDays == input.TrialDays ||
                    (TrialDays != null &&
                    TrialDays.Equals(input.TrialDays))
                ) &&
                (
                    MaxElevatorCount == input.MaxElevatorCount ||
                    (MaxElevatorCount != null &&
                    MaxElevatorCount.Equals(input.MaxElevatorCount))
                ) &&
                (
                    MaxEsmLD3Count == input.MaxEsmLD3Count ||
                    (MaxEsmLD3Count != null &&
                    MaxEsmLD3Count.Equals(input.MaxEsmLD3Count))
                ) &&
                (
                    IsCurrent == input.IsCurrent ||
                    (IsCurrent != null &&
                    IsCurrent.Equals(input.IsCurrent))
                ) &&
                (
                    PricelistLowerTextKey == input.PricelistLowerTextKey ||
                    (PricelistLowerTextKey != null &&
                    PricelistLowerTextKey.Equals(input.PricelistLowerTextKey))
                ) &&
                (
                    PricelistUpperTextKey == input.PricelistUpperTextKey ||
                    (PricelistUpperTextKey != null &&
                    PricelistUpperTextKey.Equals(input.PricelistUpperTextKey))
                ) &&
                (
                    PricelistColumn == input.PricelistColumn ||
                    (PricelistColumn != null &&
                    PricelistColumn.Equals(input.PricelistColumn))
                ) &&
                (
                    Designation == input.Designation ||
                    (Designation != null &&
                    Designation.Equals(input.Designation))
                ) &&
                (
                    MostPopular == input.MostPopular ||
                    (MostPopular != null &&
                    MostPopular.Equals(input.MostPopular))
                ) &&
                (
                    Features == input.Features ||
                    (Features != null &&
                    Features.Equals(input.Features))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Multiplying by 59 across eighteen fields overflows int quickly. The unchecked block
            // lets the product wrap around instead of throwing OverflowException, even in projects
            // that turn on overflow checking.
            unchecked // Overflow is fine, just wrap
            {
                // The seed of 41 is what an instance with every property null returns. With only
                // PlanId set to 5, the result is 41 * 59 + 5 = 2424, because an int hashes to
                // itself.
                var hashCode = 41;
                // Null fields are skipped rather than mixed in as zero. Multiplying the running
                // value by 59 before each addition makes a field's position matter, so the same
                // values moved to other properties usually yield a different hash. Equals and this
                // method must always cover the same fields, or equal instances could hash
                // differently.
                if (PlanId != null)
                    hashCode = hashCode * 59 + PlanId.GetHashCode();
                if (Name != null)
                    hashCode = hashCode * 59 + Name.GetHashCode();
                if (BillingType != null)
                    hashCode = hashCode * 59 + BillingType.GetHashCode();
                if (BillingPeriod != null)
                    hashCode = hashCode * 59 + BillingPeriod.GetHashCode();
                if (InitialPrice != null)
                    hashCode = hashCode * 59 + InitialPrice.GetHashCode();
                if (InitialPriceCurrency != null)
                    hashCode = hashCode * 59 + InitialPriceCurrency.GetHashCode();
                if (RecurringPrice != null)
                    hashCode = hashCode * 59 + RecurringPrice.GetHashCode();
                if (RecurringPriceCurrency != null)
                    hashCode = hashCode * 59 + RecurringPriceCurrency.GetHashCode();
                if (TrialDays != null)
                    hashCode = hashCode * 59 + TrialDays.GetHashCode();
                if (MaxElevatorCount != null)
                    hashCode = hashCode * 59 + MaxElevatorCount.GetHashCode();
                if (MaxEsmLD3Count != null)
                    hashCode = hashCode * 59 + MaxEsmLD3Count.GetHashCode();
                if (IsCurrent != null)
                    hashCode = hashCode * 59 + IsCurrent.GetHashCode();
                if (PricelistLowerTextKey != null)
                    hashCode = hashCode * 59 + PricelistLowerTextKey.GetHashCode();
                if (PricelistUpperTextKey != null)
                    hashCode = hashCode * 59 + PricelistUpperTextKey.GetHashCode();
                if (PricelistColumn != null)
                    hashCode = hashCode * 59 + PricelistColumn.GetHashCode();
                if (Designation != null)
                    hashCode = hashCode * 59 + Designation.GetHashCode();
                if (MostPopular != null)
                    hashCode = hashCode * 59 + MostPopular.GetHashCode();
                if (Features != null)
                    hashCode = hashCode * 59 + Features.GetHashCode();
                // The value depends on the current property values. An instance that is changed
                // after being put into a HashSet or used as a Dictionary key gets a new hash and
                // is then no longer found under it.
                return hashCode;
            }
        }
    }
}
