/*
 * Lists the taxation types that an issue message for a service invoice can carry, numbered 0 to
 * 10. EnumMember serializes each one under its own name.
 */
namespace Payment.API.NFe.IO.Enum
{
    using System = global::System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "6.3.6185.19861")]
    public enum EnumServiceInvoiceIssueMessageTaxationType
    {
        
        /// <summary>
        /// None is zero, so it is the value of a taxation type that was never set.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"None")]
        None = 0,
        
        [System.Runtime.Serialization.EnumMember(Value = @"WithinCity")]
        WithinCity = 1,
        
        /// <summary>
        /// Each outside-city variant sits one above its counterpart, such as Free at 4 and
        /// OutsideCityFree at 5. Export and SuspendedAdministrativeProcedure have no counterpart.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"OutsideCity")]
        OutsideCity = 2,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Export")]
        Export = 3,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Free")]
        Free = 4,
        
        [System.Runtime.Serialization.EnumMember(Value = @"OutsideCityFree")]
        OutsideCityFree = 5,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Immune")]
        Immune = 6,
        
        [System.Runtime.Serialization.EnumMember(Value = @"OutsideCityImmune")]
        OutsideCityImmune = 7,
        
        [System.Runtime.Serialization.EnumMember(Value = @"SuspendedCourtDecision")]
        SuspendedCourtDecision = 8,
        
        [System.Runtime.Serialization.EnumMember(Value = @"OutsideCitySuspended")]
        OutsideCitySuspended = 9,
        
        /// <summary>
        /// The highest value is 10; stored or sent integers keep their meaning only while this
        /// numbering stays unchanged.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"SuspendedAdministrativeProcedure")]
        SuspendedAdministrativeProcedure = 10,
    }
}
