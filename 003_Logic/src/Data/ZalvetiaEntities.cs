using System.Data.Entity;

namespace Logic.Data
{
    /// <summary>
    /// The settings database; its table is made by Data/schema.sql (it may share the Cofre database's file).
    /// </summary>
    [DbConfigurationType(typeof(SqliteConfiguration))]
    public partial class ZalvetiaEntities : DbContext
    {
        static ZalvetiaEntities()
        {
            Database.SetInitializer<ZalvetiaEntities>(null);
        }

        // The one public constructor: Unity builds the context with it for every service that takes one.
        public ZalvetiaEntities() : base(SqliteConfiguration.CreateConnection("ZalvetiaEntities"), true) { }

        public virtual DbSet<Setting> Settings { get; set; }
    }

    public partial class Setting
    {
        public int SettingID { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public string Description { get; set; }
    }
}
