using System;

namespace Logic.Contract
{
    /// <summary>
    /// One extra field of an extra contract, as the contract form shows it: label, property name, value type and
    /// the form field's css class.
    /// </summary>
    [Serializable]
    public class ExtraContractAdditionalProps
    {
        public ExtraContractAdditionalProps(string label, string name, string type, string cssClass)
        {
            Label = label;
            Name = name;
            Type = type;
            CssClass = cssClass;
        }

        public string Label { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string CssClass { get; set; }
    }
}
