/*
 * Names the environments a service invoice resource can belong to, serialized through EnumMember
 * as the member names.
 */
namespace Payment.API.NFe.IO.Enum
{
    using System = global::System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "6.3.6185.19861")]
    public enum EnumServiceInvoiceResourceEnvironment
    {
        
        /// <summary>
        /// Zero, so unset means Development.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"Development")]
        Development = 0,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Production")]
        Production = 1,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Staging")]
        Staging = 2,
    }
}
