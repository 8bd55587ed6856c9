/*
 * Looks up CEPs through ICEPService's two methods. ConsultaCEP reports the kind of match in
 * TipoCEP, even for an unknown CEP. ConsultaCEPV2 throws an Exception whose message starts with a
 * fixed error text.
 */
using System;
using Logic.Address;
using Logic.Infrastructure;
using Xunit;

namespace Logic.Tests
{
    public class CepServiceTests
    {
        [SkippableFact]
        public void CepIsLookedUpOnBothServicesAndAnUnknownOneIsReported()
        {
            LogicEnvironment.Start();
            var service = IoC.Resolve<ICEPService>();

            var address = service.ConsultaCEP("01001-000");
            Assert.Equal("SP", address.UF);
            Assert.Equal("da Sé", address.Logradouro);
            Assert.Equal("CEP completo encontrado!", address.TipoCEP);
            Assert.Equal("CEP único encontrado!", service.ConsultaCEP("69945-000").TipoCEP);
            Assert.Equal("CEP não encontrado!", service.ConsultaCEP("99999-999").TipoCEP);

            // ConsultaCEPV2 accepts a CEP written with a dot instead of a hyphen.
            Assert.Equal("Recife", service.ConsultaCEPV2("50030.230").Cidade);
            Assert.StartsWith("Erro ao buscar CEP informado.", Assert.Throws<Exception>(() => service.ConsultaCEPV2("99999999")).Message);
        }
    }
}
