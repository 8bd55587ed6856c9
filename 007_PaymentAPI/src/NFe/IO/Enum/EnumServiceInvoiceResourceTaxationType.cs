namespace Payment.API.NFe.IO.Enum
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "6.3.6185.19861")]
    public enum EnumServiceInvoiceResourceTaxationType
    {
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"None")]
        None = 0,

        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"WithinCity")]
        WithinCity = 1,

        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"OutsideCity")]
        OutsideCity = 2,

        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"Export")]
        Export = 3,

        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"Free")]
        Free = 4,

        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"OutsideCityFree")]
        OutsideCityFree = 5,

        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"Immune")]
        Immune = 6,

        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"OutsideCityImmune")]
        OutsideCityImmune = 7,

        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"SuspendedCourtDecision")]
        SuspendedCourtDecision = 8,

        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"OutsideCitySuspended")]
        OutsideCitySuspended = 9,

        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"SuspendedAdministrativeProcedure")]
        SuspendedAdministrativeProcedure = 10,
    }
}
