using System.Collections.Generic;

namespace Logic.XmlTags.Data
{
    /// <summary>
    /// The tags a company gives its XML files: the reports show each file's tags by name.
    /// </summary>
    public class CompanyTags
    {
        public List<Tag> ListTag { get; set; } = new List<Tag>();
    }

    public class Tag
    {
        public string TagId { get; set; }
        public string Name { get; set; }
    }
}
