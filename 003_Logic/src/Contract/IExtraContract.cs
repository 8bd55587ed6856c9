using System;
using System.Collections.Generic;

namespace Logic.Contract
{
    /// <summary>
    /// Only one extra-contract type exists so far. New types need their own values here.
    /// </summary>
    [Serializable]
    public enum EnumExtraContractType
    {
        Report = 10
    }

    /// <summary>
    /// Add-on contract attached to a plan. Additional properties are stored as name/value strings.
    /// </summary>
    public interface IExtraContract
    {
        EnumExtraContractType ExtraContractType { get; }

        /// <summary>
        /// Gets or sets a Value for this contract 
        /// </summary>
        /// <example>Based on DocumentType the value could be adding to the actually value or to the documentcount variation</example>
        decimal Value { get; set; }

        /// <summary>
        /// Gets or sets a observation
        /// </summary>
        string Obs { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this extra contract is active.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is active; otherwise, <c>false</c>.
        /// </value>
        bool Active { get; set; }

        /// <summary>
        /// Gets or sets the contracted date.
        /// </summary>
        /// <value>
        /// The contracted date.
        /// </value>
        DateTime ContractedDate { get; set; }

        /// <summary>
        /// Gets or sets the refresh date.
        /// </summary>
        /// <value>
        /// The refresh date.
        /// </value>
        DateTime RefreshDate { get; set; }

        /// <summary>
        /// Gets or sets the last readjust.
        /// </summary>
        /// <value>
        /// The last readjust.
        /// </value>
        DateTime LastReadjust { get; set; }

        /// <summary>
        /// Gets or sets the limit date for this report
        /// </summary>
        DateTime? LimitDate { get; set; }

        /// <summary>
        /// Free-form extra fields, read and written through the name-based methods below.
        /// </summary>
        List<ExtraContractAdditionalProps> AdditionalProps { get; }

        void SetAdditionalPropValue(string name, string value);

        string GetAdditionalPropValue(string name);
    }

}
