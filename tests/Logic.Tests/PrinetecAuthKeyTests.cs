/*
 * Takes one credential through its whole life with PrinetecAuthKey. A password is derived from the
 * e-mail. Then Create, Update and Delete go through MakingRequest, and each returns the service's
 * JSON answer as a string that the later calls compare against.
 */
using Logic.PrinetecEmissor;
using Newtonsoft.Json;
using Xunit;

namespace Logic.Tests
{
    public class PrinetecAuthKeyTests
    {
        [SkippableFact]
        public void CredentialIsCreatedUpdatedAndDeleted()
        {
            LogicEnvironment.Start();
            var prinetec = new PrinetecAuthKey();
            Assert.Equal("YW5hLmM=", prinetec.PasswordForPrinetec("ana.cofre@cofre.test"));

            // The Create answer is a JSON string literal. Deserializing it gives the bare key that
            // the Delete calls pass, while Update is given the raw JSON answer.
            var created = prinetec.MakingRequest(EnumActionPrinetecAuthKey.Create, "ana.cofre@cofre.test", null);
            var key = JsonConvert.DeserializeObject<string>(created);
            Assert.False(string.IsNullOrEmpty(key));

            Assert.Equal(created, prinetec.MakingRequest(EnumActionPrinetecAuthKey.Update, "ana.cofre@cofre.test", created));
            Assert.Equal(created, prinetec.MakingRequest(EnumActionPrinetecAuthKey.Delete, "ana.cofre@cofre.test", key));
            // A second Delete of the same key answers with an empty string, which shows the first
            // Delete removed the credential.
            Assert.Equal(string.Empty, prinetec.MakingRequest(EnumActionPrinetecAuthKey.Delete, "ana.cofre@cofre.test", key));
        }
    }
}
