/*
 * Gives the status of a service invoice resource, serialized through EnumMember under the member
 * names.
 */
namespace Payment.API.NFe.IO.Enum
{
    using System = global::System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "6.3.6185.19861")]
    public enum EnumServiceInvoiceResourceStatus
    {
        
        /// <summary>
        /// None is zero, the value an unset status holds; Error is the highest, at 4.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"None")]
        None = 0,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Created")]
        Created = 1,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Issued")]
        Issued = 2,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Cancelled")]
        Cancelled = 3,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Error")]
        Error = 4,
    }
}
