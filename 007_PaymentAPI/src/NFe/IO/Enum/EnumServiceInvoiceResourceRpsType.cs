/*
 * Gives the Rps type of a service invoice resource; EnumMember serializes each member under its
 * own name.
 */
namespace Payment.API.NFe.IO.Enum
{
    using System = global::System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "6.3.6185.19861")]
    public enum EnumServiceInvoiceResourceRpsType
    {
        
        /// <summary>
        /// Zero, so unset means Rps.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"Rps")]
        Rps = 0,
        
        [System.Runtime.Serialization.EnumMember(Value = @"RpsMista")]
        RpsMista = 1,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Cupom")]
        Cupom = 2,
    }
}
