/*
 * Lists the flow statuses of a service invoice resource, numbered 0 to 10 and serialized through
 * EnumMember under their own names.
 */
namespace Payment.API.NFe.IO.Enum
{
    using System = global::System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "6.3.6185.19861")]
    public enum EnumServiceInvoiceResourceFlowStatus
    {
        
        /// <summary>
        /// Issued is zero, so a flow status that was never assigned reads as Issued and can't be
        /// told apart from a real Issued.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"Issued")]
        Issued = 0,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Cancelled")]
        Cancelled = 1,
        
        [System.Runtime.Serialization.EnumMember(Value = @"PullFromCityHall")]
        PullFromCityHall = 2,
        
        /// <summary>
        /// Members 3 through 8 all carry the Waiting prefix, while 9 and 10 are the two failure
        /// states.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"WaitingCalculateTaxes")]
        WaitingCalculateTaxes = 3,
        
        [System.Runtime.Serialization.EnumMember(Value = @"WaitingDefineRpsNumber")]
        WaitingDefineRpsNumber = 4,
        
        [System.Runtime.Serialization.EnumMember(Value = @"WaitingSend")]
        WaitingSend = 5,
        
        [System.Runtime.Serialization.EnumMember(Value = @"WaitingSendCancel")]
        WaitingSendCancel = 6,
        
        [System.Runtime.Serialization.EnumMember(Value = @"WaitingReturn")]
        WaitingReturn = 7,
        
        [System.Runtime.Serialization.EnumMember(Value = @"WaitingDownload")]
        WaitingDownload = 8,
        
        [System.Runtime.Serialization.EnumMember(Value = @"CancelFailed")]
        CancelFailed = 9,
        
        /// <summary>
        /// IssueFailed is the highest value, at 10; renumbering changes the meaning of integers
        /// already stored or sent.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"IssueFailed")]
        IssueFailed = 10,
    }
}
