using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Globalization;
using System.Threading.Tasks;

namespace MivoLia
{
    [DataContract]
    [ModelBinder(BinderType = typeof(EAContractSettingsModelBinder))]
    public partial class EAContractSettings :  IEquatable<EAContractSettings>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EAContractSettings" /> class.
        /// </summary>
        public EAContractSettings()
        {
        }
        
        /// <summary>
        /// Gets or Sets ESMUnitsType
        /// </summary>
        [DataMember(Name="esmUnitsType")]
        public UnitsType? ESMUnitsType { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // The text form has one line per property. A null ESMUnitsType leaves its value empty.
            var sb = new StringBuilder();
            sb.Append("class EAContractSettings {\n");
            sb.Append("  ESMUnitsType: ").Append(ESMUnitsType).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // An enum value is written as its number, because no string enum converter is applied
            // to this property here.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // Objects of any other type, and null, compare unequal.
            return this.Equals(input as EAContractSettings);
        }

        /// <summary>
        /// Returns true if EAContractSettings instances are equal
        /// </summary>
        /// <param name="input">Instance of EAContractSettings to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(EAContractSettings input)
        {
            if (input == null)
                return false;

            // Equal when both values are null, or when both hold the same UnitsType value.
            return 
                (
                    this.ESMUnitsType == input.ESMUnitsType ||
                    (this.ESMUnitsType != null &&
                    this.ESMUnitsType.Equals(input.ESMUnitsType))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Unchecked lets the multiplication wrap on overflow, even when the project enables
            // overflow checking.
            unchecked // Overflow is fine, just wrap
            {
                // With a null ESMUnitsType the hash stays at the seed of 41.
                int hashCode = 41;
                if (this.ESMUnitsType != null)
                    hashCode = hashCode * 59 + this.ESMUnitsType.GetHashCode();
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
            // No validation rules apply, so this yields no results.
            yield break;
        }
        
        /// <summary>
        /// The ModelBinder attribute on the class makes MVC use this binder for every
        /// EAContractSettings parameter or property.
        /// </summary>
        public class EAContractSettingsModelBinder : IModelBinder
        {
            public Task BindModelAsync(ModelBindingContext bindingContext)
            {
                try
                {
                    // MVC always passes a context. This check only guards direct calls, and the
                    // exception reaches the caller through the faulted task.
                    if (bindingContext == null)
                    {
                        throw new ArgumentNullException(nameof(bindingContext));
                    }
                    // The value is looked up under the model name, for example a query string or
                    // form field with that name.
                    var val = bindingContext.ValueProvider.GetValue(bindingContext.ModelName);
                    // When the key is absent, the result is left unset, so MVC records that
                    // binding did not succeed and the model stays null.
                    if (val.Length == 0)
                    {
                        return Task.CompletedTask;
                    }
                    // If the key is repeated, only the first value is used and the rest are
                    // ignored.
                    var value = val.FirstValue;

                    // A present but empty or whitespace-only value is treated the same as an
                    // absent one.
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        return Task.CompletedTask;
                    }
                    else
                    {
                        JsonReader reader = new JsonTextReader(new StringReader(value));
                        // Invariant culture keeps number and date parsing independent of the
                        // server locale. Unknown members and nulls are ignored instead of causing
                        // errors.
                        var settings = new JsonSerializer
                        {
                            Culture = CultureInfo.InvariantCulture,
                            NullValueHandling = NullValueHandling.Ignore,
                            MissingMemberHandling = MissingMemberHandling.Ignore
                        };
                        var result = settings.Deserialize<EAContractSettings>(reader);

                        // Binding reports success whenever a non-blank value was supplied.
                        bindingContext.Result = ModelBindingResult.Success(result);
                        return Task.CompletedTask;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception is returned as a faulted task instead of being thrown
                    // synchronously, so callers that await the task see it at the await.
                    return Task.FromException(ex);
                }
            }
        }
    }
}
