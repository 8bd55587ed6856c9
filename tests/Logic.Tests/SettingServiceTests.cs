/*
 * Exercises SettingService against the database that LogicDatabase.Ensure prepares. It covers
 * typed writes and reads of named settings and name lookups that ignore case and surrounding
 * spaces. It also covers what reads return after a setting is deleted, and a read cache that keeps
 * serving an old value until the service writes a setting.
 */
using Logic.Data;
using Logic.Setting;
using Xunit;

namespace Logic.Tests
{
    public class SettingServiceTests
    {
        [SkippableFact]
        public void AddReadUpdateAndDeleteSettings()
        {
            LogicDatabase.Ensure();
            var service = new SettingService(new ZalvetiaEntities());

            service.SetParamNative("Test.Rate", 1.5m);
            var flag = service.AddSetting("Test.Flag", "True", "a flag");

            Assert.Equal(1.5m, service.GetSettingValueDecimalNative("Test.Rate"));
            // The name is matched after trimming and without regard to case, so " test.flag "
            // finds "Test.Flag".
            Assert.True(service.GetSettingValueBoolean(" test.flag "));
            Assert.Equal("a flag", service.GetSettingByName("TEST.FLAG").Description);

            service.UpdateSetting(flag.SettingID, "Test.Flag", "false", "a flag");
            Assert.False(service.GetSettingValueBoolean("Test.Flag", true));

            service.DeleteSetting(flag.SettingID);
            // Once the setting is deleted, GetSettingValue without a default answers with the name
            // itself. The overloads that take a default return that default.
            Assert.Equal("Test.Flag", service.GetSettingValue("Test.Flag"));
            Assert.Equal("fallback", service.GetSettingValue("Test.Flag", "fallback"));
            Assert.True(service.GetSettingValueBoolean("Test.Flag", true));
        }

        [SkippableFact]
        public void ValuesComeFromTheCacheUntilTheServiceChangesASetting()
        {
            LogicDatabase.Ensure();
            var service = new SettingService(new ZalvetiaEntities());
            service.SetParam("Test.Cached", "one");
            Assert.Equal("one", service.GetSettingValue("Test.Cached"));

            using (var other = new ZalvetiaEntities())
            {
                other.Database.ExecuteSqlCommand("UPDATE Settings SET Value = 'two' WHERE Name = 'Test.Cached'");
            }
            // The SQL update bypasses the service, so the cached "one" is still returned.
            Assert.Equal("one", service.GetSettingValue("Test.Cached"));

            // Writing any setting through the service, even one with another name, invalidates the
            // cache, so a new service then reads "two" from the database.
            service.SetParam("Test.Other", "x");
            Assert.Equal("two", new SettingService(new ZalvetiaEntities()).GetSettingValue("Test.Cached"));
        }
    }
}
