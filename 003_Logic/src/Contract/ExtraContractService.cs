/*
 * Keeps a plan's extra contracts as one serialized list in a single ExtraContractPlan row, with at
 * most one entry per ExtraContractType. Saving reads that list, adds or replaces the entry for the
 * incoming type, writes the list back as bytes, and then points a CompanyContractPlan at the row.
 * The read methods deserialize the same bytes and either pick one type, return everything, or keep
 * only the entries that are still active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Logic.Data;

namespace Logic.Contract
{
    public class ExtraContractService : IExtraContractService
    {
        private readonly CofreEntities _context;

        public ExtraContractService(CofreEntities context)
        {
            _context = context;
        }

        public void SaveUpdateExtraContract(int? contractPlanId, int? extraContractId, IExtraContract otherContract)
        {
            var isNew = false;
            ExtraContractPlan item;

            //pegando o item, caso ele não não exista, cria um para adicionar no banco
            if (extraContractId == null)
            {
                item = new ExtraContractPlan();
                isNew = true;
            }
            else
            {
                // An id that matches no row is handled like a null id, so a new row is created
                // rather than the requested one.
                item = _context.ExtraContractPlans.FirstOrDefault(i => i.ExtraContractId == extraContractId);
                if (item == null)
                {
                    item = new ExtraContractPlan();
                    isNew = true;
                }
            }

            //convertendo para lista
            var listOfOtherContracts = ExtraContractHelper.ByteArrayToListExtraContract(item.ListExtraContract) ?? new List<IExtraContract>();

            // Entries are matched by type alone. A replaced entry keeps its stored ContractedDate,
            // so an incoming entry dated later still ends up with the original date.
            var contractSave = listOfOtherContracts.FirstOrDefault(i => i.ExtraContractType == otherContract.ExtraContractType);
            if (contractSave == null)
                listOfOtherContracts.Add(otherContract);
            else
            {
                otherContract.ContractedDate = contractSave.ContractedDate;
                // Replacing the entry at the same index keeps the order of the list unchanged.
                listOfOtherContracts[listOfOtherContracts.IndexOf(contractSave)] = otherContract;
            }

            //convertendo para byte e add na model
            item.ListExtraContract = ExtraContractHelper.ListExtraContractToByteArray(listOfOtherContracts);

            //add ou update no banco, depois sava
            if (isNew)
                _context.ExtraContractPlans.Add(item);

            // The row is saved before its ExtraContractId is copied to the company plan below.
            _context.SaveChanges();

            // com o item criado, se conecta com o CompanyContractPlan
            isNew = false;
            CompanyContractPlan cp;
            // First throws when no CompanyContractPlan matches, and by then the extra contract
            // list is already saved.
            if (contractPlanId == null)
            {
                cp = new CompanyContractPlan();
                isNew = true;
            }
            else
                cp = _context.CompanyContractPlans.First(i => i.ContractedID == contractPlanId);

            cp.ExtraContractId = item.ExtraContractId;

            if (isNew)
                _context.CompanyContractPlans.Add(cp);

            _context.SaveChanges();

        }

        public IExtraContract GetExtraContract(int extraContractId, EnumExtraContractType otherContractType)
        {
            var item = _context.ExtraContractPlans.FirstOrDefault(i => i.ExtraContractId == extraContractId);

            // This returns null when either the row or an entry of the requested type is missing.
            var listOfOtherContracts = ExtraContractHelper.ByteArrayToListExtraContract(item?.ListExtraContract);

            return listOfOtherContracts?.FirstOrDefault(i => i.ExtraContractType == otherContractType);
        }

        public List<IExtraContract> ListAllExtraContract(int? extraContractId)
        {
            var item = _context.ExtraContractPlans.FirstOrDefault(i => i.ExtraContractId == extraContractId);
            var listOfOtherContracts = ExtraContractHelper.ByteArrayToListExtraContract(item?.ListExtraContract);

            return listOfOtherContracts;
        }

        public List<IExtraContract> ListOnlyActiveExtraContract(int? extraContractId)
        {
            var listOfOtherContracts = ListAllExtraContract(extraContractId);
            if (listOfOtherContracts == null)
                return null;

            // An entry counts only if Active is set and its LimitDate is empty or not yet past the
            // local clock. For example, a limit set for yesterday drops the entry.
            var listOtherToAdd = listOfOtherContracts.Where(i => i.Active && (i.LimitDate == null || i.LimitDate >= DateTime.Now)).ToList();
            return listOtherToAdd;
        }
    }
}
