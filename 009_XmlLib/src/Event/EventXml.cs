namespace XmlLib.Event
{
    /// <summary>
    /// One event of a document: "&lt;tpEvento&gt;-&lt;event id&gt;" and the key it refers to.
    /// </summary>
    public class EventXml
    {
        public string InfEventID { get; set; }
        public string XmlKeyRef { get; set; }
    }
}
