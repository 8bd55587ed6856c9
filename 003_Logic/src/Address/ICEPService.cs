/*
 * Declares two lookups that each take a CEP string and return an EnderecoCEP.
 */
using Logic.Data;

namespace Logic.Address
{
    public interface ICEPService
    {
        EnderecoCEP ConsultaCEP(string cep);
        EnderecoCEP ConsultaCEPV2(string cep);
    }
}
