/*
 * Saves, fetches and lists IExtraContract items tied to contract plans by optional IDs; listing
 * comes in an all form and an active-only form.
 */
using Logic.Data;
using System.Collections.Generic;

namespace Logic.Contract
{
    public interface IExtraContractService
    {
        void SaveUpdateExtraContract(int? contractPlanId, int? extraContractId, IExtraContract otherContract);

        IExtraContract GetExtraContract(int extraContractId, EnumExtraContractType otherContractType);

        List<IExtraContract> ListAllExtraContract(int? extraContractId);

        List<IExtraContract> ListOnlyActiveExtraContract(int? extraContractId);
    }
}
