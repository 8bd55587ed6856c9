/*
 * Reads and writes Folha and FolhaObject documents in an individual MongoDB context built for the
 * current customer's company. Every method builds an equality query on "_id" and hands it, with
 * that context, to MongoDbAccess. Folha documents are keyed by an int company id and carry
 * FirstAccess and ObjectFolha; FolhaObject documents are keyed by a string id and carry FileName,
 * Deleted and Excel. Edits are read-modify-write: Get the document, change one field, then
 * UpdateOrInsertObject with the same query. Write methods report failure through a status
 * out-parameter holding the exception message, left empty on success.
 */
using System;
using System.Collections.Generic;
using Logic.Data;
using MongoDB.Bson;
using Logic.Users;
using MongoDB.Driver.Builders;
using MongoDBHelper;
using Logic.EldeRen.Data;
using Logic.EldeRen.MongoDB;

namespace Logic.EldeRen
{
    #region MongoDb

    public class MongoDbFolha : MongoDbContextFolha, IMongoDBFolha
    {
        private ICustomerService _customerService;
        /// <summary>
        /// Resolved from the IoC container on first use and cached in the field, so later calls
        /// reuse the same service.
        /// </summary>
        protected ICustomerService CustomerService => _customerService ?? (_customerService = Logic.Infrastructure.IoC.Resolve<ICustomerService>());
        /// <summary>
        /// Not cached: each access asks the service again for the current customer.
        /// </summary>
        protected Customer CurrentCustomer => CustomerService.GetCurrentCustomer();

        private MongoDbContext _mongoReportContextIndividual;

        /// <summary>
        /// Lazily creates the context from the current customer's company, and only when the field
        /// is still null.
        /// </summary>
        public MongoDbContext MongoReportContextIndividual => (_mongoReportContextIndividual) ?? (_mongoReportContextIndividual = new MongoDbContextFolha(CurrentCustomer.Company).IndividualContext);

        public MongoDbFolha(Logic.Data.Company company) : base(company)
        {
            // Fills the field at construction, so a current customer must already exist here; a
            // null CurrentCustomer makes CurrentCustomer.Company throw.
            _mongoReportContextIndividual = _mongoReportContextIndividual ?? (_mongoReportContextIndividual = new MongoDbContextFolha(CurrentCustomer.Company).IndividualContext);
        }

        public Folha QueringDbFolhaByIdCompany(int idCompany)
        {
            // The company id doubles as the Folha document key, so one Folha exists per company.
            var cXidCompany = Query.EQ("_id", idCompany);
            var result = MongoDbAccess.Get<Folha>(_mongoReportContextIndividual, cXidCompany);
            return result;
        }  

        public FolhaObject GetFolhaById(string idFolha)
        {
            try
            {
                var cXidFolha = Query.EQ("_id", idFolha);
                var result = MongoDbAccess.Get<FolhaObject>(_mongoReportContextIndividual, cXidFolha);
                return result;
            } catch (Exception e)
            {
                // Any exception during the lookup becomes a null return.
                return null;
            }
           
        }

        public IEnumerable<FolhaObject> ListFolhaByCompId(int idCompany)
        {
            try
            {
                // No query is passed, so the result is whatever Listing returns for the whole
                // context.
                var result = MongoDbAccess.Listing<FolhaObject>(_mongoReportContextIndividual);
                return result;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        public bool AddFolhaObject(FolhaObject folhaObj, out string status)
        {
            try
            {
                // Returns false with the exception message in status on failure; otherwise true
                // with an empty status.
                MongoDbAccess.SaveObject(_mongoReportContextIndividual, folhaObj);
            } catch (Exception e)
            {
                status = e.Message;
                return false;
            }          
            status = string.Empty;
            return true;
        }

        public void UpdateFolha(Folha folha, out string status)
        {
            try
            {
                var cXidFolha = Query.EQ("_id", folha.Id);
                // Upserts the whole Folha document matched by its Id.
                MongoDbAccess.UpdateOrInsertObject<Folha>(_mongoReportContextIndividual, folha, cXidFolha, false);
            }
            catch (Exception e)
            {
                status = e.Message;
                return;
            }
            status = string.Empty;
        }



        public bool UpdateListIdSystem(Folha folha, out string status)
        {
            try
            {               
                var cXidFolha = Query.EQ("_id", folha.Id);
                // Same upsert as UpdateFolha, but the outcome is also returned as a bool.
                MongoDbAccess.UpdateOrInsertObject<Folha>(_mongoReportContextIndividual, folha, cXidFolha, false);
            }
            catch(Exception e)
            {
                status = e.Message;
                return false;
            }
            status = string.Empty;
            return true;
        }

        public bool UpdateName(int idCompany, string idFolha, string nameFile, out string status)
        {
            try
            {
                // Assigned before the lookup so that a successful run leaves status empty.
                status = string.Empty;
                var cXidFolha = Query.EQ("_id", idFolha);
                var result = MongoDbAccess.Get<FolhaObject>(_mongoReportContextIndividual, cXidFolha);
                // If no document matches, result is null and this line throws; the catch turns
                // that into false with the exception message.
                result.FileName = nameFile;
                MongoDbAccess.UpdateOrInsertObject<FolhaObject>(_mongoReportContextIndividual, result, cXidFolha, false);
            }
            catch (Exception e)
            {
                status = e.Message;
                return false;
            }
            return true;
        }

        public bool DeletedFolha(string idFolha, out string status)
        {
            try
            {
                status = string.Empty;
                var cXidFolha = Query.EQ("_id", idFolha);
                var result = MongoDbAccess.Get<FolhaObject>(_mongoReportContextIndividual, cXidFolha);
                // Marks the document as deleted instead of removing it, so it can still be read by
                // id.
                result.Deleted = true;
                MongoDbAccess.UpdateOrInsertObject<FolhaObject>(_mongoReportContextIndividual, result, cXidFolha, false);
            }
            catch (Exception e)
            {
                status = e.Message;
                return false;
            }
            return true;
        }

        public int? CountFolhasById(int idCompany)
        {
            var cXidCompany = Query.EQ("_id", idCompany);
            var result = MongoDbAccess.Get<Folha>(_mongoReportContextIndividual, cXidCompany);
            // Null when the company has no Folha or its ObjectFolha is null; a Folha whose
            // ObjectFolha holds 3 entries gives 3.
            var count = result?.ObjectFolha?.Count;
            return count;
        }

        public bool GetCompanyFolhaFirstAccess(int idCompany)
        {
            var cXidCompany = Query.EQ("_id", idCompany);
            var result = MongoDbAccess.Get<Folha>(_mongoReportContextIndividual, cXidCompany);
            // A company with no Folha document counts as false.
            var first = result?.FirstAccess ?? false;
            return first;
        }

        public bool SetFirstAccessByCompanyId(int idCompany, out string status)
        {
            try
            {
                status = string.Empty;
                var cXidCompany = Query.EQ("_id", idCompany);
                var result = MongoDbAccess.Get<Folha>(_mongoReportContextIndividual, cXidCompany);
                // With no Folha for id 5, a new document {Id = 5, FirstAccess = true} is saved;
                // otherwise only FirstAccess is set and the document is upserted.
                if (result == null)
                {
                    result = new Folha
                    {
                        Id = idCompany,
                        FirstAccess = true
                    };
                    MongoDbAccess.SaveObject(_mongoReportContextIndividual, result);
                }
                else
                {
                    result.FirstAccess = true;
                    MongoDbAccess.UpdateOrInsertObject<Folha>(_mongoReportContextIndividual, result, cXidCompany, false);
                }

            }
            catch (Exception e)
            {
                status = e.Message;
                return false;
            }
            return true;
        }

        public byte[] ExcelFileExport(int idCompany, string idFolha, out string FileName)
        {
            // Assigned before the try so FileName is empty rather than unset when the lookup
            // throws.
            FileName = string.Empty;
            try
            {
                var cXidFolha = Query.EQ("_id", idFolha);
                var result = MongoDbAccess.Get<FolhaObject>(_mongoReportContextIndividual, cXidFolha);
                FileName = result?.FileName;
                // Null when no document matches; any exception also yields null, with FileName
                // left as it was set.
                var pack = result?.Excel;
                return pack;
            }
            catch
            {
                return null;
            }
        }
    }
    #endregion
}
