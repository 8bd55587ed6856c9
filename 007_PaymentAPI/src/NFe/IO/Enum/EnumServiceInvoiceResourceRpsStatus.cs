/*
 * Gives the Rps status of a service invoice resource; EnumMember serializes each member as its
 * name.
 */
namespace Payment.API.NFe.IO.Enum
{
    using System = global::System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "6.3.6185.19861")]
    public enum EnumServiceInvoiceResourceRpsStatus
    {
        
        /// <summary>
        /// Zero, so unset means Normal.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"Normal")]
        Normal = 0,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Canceled")]
        Canceled = 1,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Lost")]
        Lost = 2,
    }
}
