/*
 * Collects one settings object per output field of a company's layout. SettingsFolha has a
 * formatting method of the same name for many of them. In those methods Id usually becomes the "Id
 * - " prefix and Length the padded width.
 */
namespace Logic.EldeRen.Data
{
    public class SettingCompany
    {
        public string Delimiter { get; set; }
        public Index Index { get; set; }
        public Index2 Index2 { get; set; }
        public CodeCompany CodeCompany { get; set; }
        public CodeEmployee CodeEmployee { get; set; }
        public CodeEvent CodeEvent { get; set; }
        public TypeEvent TypeEvent { get; set; }
        public CodeEventTab CodeEventTab { get; set; }
        public ValueOrQnt ValueOrQnt { get; set; }
        /// <summary>
        /// When this is set, SettingsFolha.ValueOrQnt writes zero for V-type amounts, and
        /// SettingsFolha.Value formats those amounts instead.
        /// </summary>
        public Value Value { get; set; }
        public Bond Bond { get; set; }
        public DateRefInitial DateRefInitial { get; set; }
        public DateRefFinal DateRefFinal { get; set; }
        public Faults Faults { get; set; }
        public Medical Medical { get; set; }
        public WorkedHours WorkedHours { get; set; }
        public WorkingDays WorkingDays { get; set; }
        
        public DocumentType DocumentType { get; set; }
        public Separator Separator { get; set; }
        public Separator2 Separator2 { get; set; }
        public Separator3 Separator3 { get; set; }
        public Separator4 Separator4 { get; set; }
        public Discount Discount { get; set; }
        public FixedValue FixedValue { get; set; }
        public FixedValue2 FixedValue2 { get; set; }
        public FixedValue3 FixedValue3 { get; set; }
        public FixedValueEContabAndSupersoft FixedValueEContabAndSupersoft { get; set; }
        public TypeEmploye TypeEmploye { get; set; }
        public DateRef DateRef { get; set; }
        /// <summary>
        /// SettingsFolha.CodeLocal formats this one, and it fills an empty value with spaces rather
        /// than zeros.
        /// </summary>
        public LocalOrCalc Local { get; set; }
    }
}
