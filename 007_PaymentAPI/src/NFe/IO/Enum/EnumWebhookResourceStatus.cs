namespace Payment.API.NFe.IO.Enum
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "6.3.6185.19861")]
    public enum EnumWebhookResourceStatus
    {
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"None")]
        None = 0,

        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"Active")]
        Active = 1,

        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"Inactive")]
        Inactive = 2,
    }
}
