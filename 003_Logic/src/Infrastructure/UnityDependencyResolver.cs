/*
 * Builds and wraps a Unity container that maps the application's service interfaces to their
 * implementations and hands out resolved objects. Construction fills the container once through
 * ConfigureContainer, and afterwards the Register, Inject and Resolve methods all act on that same
 * container. Every registration except the HttpContextBase factory uses
 * UnityPerExecutionContextLifetimeManager. So within one WCF operation, HTTP request or call
 * context, a service resolves to a single instance, and services that depend on each other share
 * those instances.
 */
using Logic.AccountingFirm;
using Logic.Address;
using Logic.Amazon;
using Logic.Cache;
using Logic.Cancellation;
using Logic.CompanyContractEmission;
using Logic.CompanyImplantation;
using Logic.Contract;
using Logic.DownloadCenter;
using Logic.EldeRen;
using Logic.Logging;
using Logic.Message;
using Logic.PageHelper;
using Logic.Payment;
using Logic.Payment.NFSe;
using Logic.Plan;
using Logic.Setting;
using Logic.Usage;
using Logic.Users;
using Logic.Utils;
using Logic.Vindi;
using MongoDBHelper;
using Logic.Zip;
using Unity;
using Payment.API.NFe.IO.Service;
using Payment.API.Vindi.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Net.Http;
using System.Web;

namespace Logic.Infrastructure
{
    public class UnityDependencyResolver : IDependencyResolver
    {
        private readonly IUnityContainer _container;

        /// <summary>
        /// With no argument, a fresh, empty container is created and then configured by the other
        /// constructor.
        /// </summary>
        public UnityDependencyResolver() : this(new UnityContainer()) { }

        public UnityDependencyResolver(IUnityContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }
            _container = container;

            // ConfigureContainer is virtual and called from the constructor, so a subclass
            // override runs before the subclass's own constructor body and must not rely on fields
            // that body sets.
            ConfigureContainer(_container);  
        }

        /// <summary>
        /// A new lifetime-manager object is passed to each registration, giving each its own Guid
        /// slot key, so two services never overwrite each other's cached instance within one
        /// context.
        /// </summary>
        protected virtual void ConfigureContainer(IUnityContainer container)
        {
            container.RegisterType<IZipService, ZipService>(new UnityPerExecutionContextLifetimeManager());
            container.RegisterType<ICompanyService, CompanyService>(new UnityPerExecutionContextLifetimeManager());
            container.RegisterType<ICustomerService, CustomerService>(new UnityPerExecutionContextLifetimeManager());
            container.RegisterType<ISettingService, SettingService>(new UnityPerExecutionContextLifetimeManager());
            container.RegisterType<IEncryption, Encryption>(new UnityPerExecutionContextLifetimeManager());
            container.RegisterType<ILogService, LogService>(new UnityPerExecutionContextLifetimeManager());
            container.RegisterType<IMessageService, MessageService>(new UnityPerExecutionContextLifetimeManager());
            container.RegisterType<IPlanService, PlanService>(new UnityPerExecutionContextLifetimeManager());
            container.RegisterType<IBillingServiceV2, BillingServiceV2>(new UnityPerExecutionContextLifetimeManager());
            container.RegisterType<IAccountingFirmService, AccountingFirmService>(new UnityPerExecutionContextLifetimeManager());
            container.RegisterType<IUsageService, UsageService>(new UnityPerExecutionContextLifetimeManager());
            container.RegisterType<IAWSnMongoDBFactory, AWSnMongoDBFactory>(new UnityPerExecutionContextLifetimeManager());
            container.RegisterType<IMongoDBV2, MongoDBV2>(new UnityPerExecutionContextLifetimeManager());
            container.RegisterType<IMaintaining, Maintaining>(new UnityPerExecutionContextLifetimeManager());
            container.RegisterType<ICEPService, CEPService>(new UnityPerExecutionContextLifetimeManager());
            container.RegisterType<INFSeService, NFSeService>(new UnityPerExecutionContextLifetimeManager());
            container.RegisterType<ICertificateService, CertificateService>(new UnityPerExecutionContextLifetimeManager());
            container.RegisterType<INFeDownloadService, NFeDownloadService>(new UnityPerExecutionContextLifetimeManager());
            container.RegisterType<ITopicService, TopicService>(new UnityPerExecutionContextLifetimeManager());
            container.RegisterType<IVindiService, VindiService>(new UnityPerExecutionContextLifetimeManager());
            container.RegisterType<INfeIoService, NfeIoService>(new UnityPerExecutionContextLifetimeManager());
            container.RegisterType<ISystemPaymentVindi, SystemPaymentVindi>(new UnityPerExecutionContextLifetimeManager());
            container.RegisterType<ICompanyContractLogService, CompanyContractLogService>(new UnityPerExecutionContextLifetimeManager());
            container.RegisterType<ISystemNfeIO, SystemNfeIo>(new UnityPerExecutionContextLifetimeManager());
            container.RegisterType<ICompanyContractEmissionService, CompanyContractEmissionService>(new UnityPerExecutionContextLifetimeManager());
            container.RegisterType<ICompanyImplantionService, CompanyImplantionService>(new UnityPerExecutionContextLifetimeManager());
            container.RegisterType<IImplantationEvaluationService, ImplantationEvaluationService>(new UnityPerExecutionContextLifetimeManager());
            container.RegisterType<ICancellationCenterService, CancellationCenterService>(new UnityPerExecutionContextLifetimeManager());
            container.RegisterType<IExtraContractService, ExtraContractService>(new UnityPerExecutionContextLifetimeManager());
            container.RegisterType<IPageHelpService, PageHelpService>(new UnityPerExecutionContextLifetimeManager());
            // MongoDbFolha works on the current customer's company.
            container.RegisterFactory<IMongoDBFolha>(c => new MongoDbFolha(c.Resolve<ICustomerService>().GetCurrentCustomer().Company), new UnityPerExecutionContextLifetimeManager());
            container.RegisterType<IFolhaObjectServiceV2, FolhaObjectServiceV2>(new UnityPerExecutionContextLifetimeManager());
            container.RegisterType<IFolhaRequestDownload, FolhaRequestDownload>(new UnityPerExecutionContextLifetimeManager());
            container.RegisterType<IPostSalesService, PostSalesService>(new UnityPerExecutionContextLifetimeManager());
            // The per-request cache works on the request's context, or on none outside a request.
            container.RegisterType<ICacheManager, CacheManager>(new UnityPerExecutionContextLifetimeManager());
            // No lifetime manager is given here, so the factory runs on each resolve and yields a
            // wrapper around whatever request is current at that moment, or null outside one.
            container.RegisterFactory<HttpContextBase>(c => HttpContext.Current == null ? null : new HttpContextWrapper(HttpContext.Current));
        }

        /// <summary>
        /// Adds an already built object under type T with no name, so later resolves of T return
        /// this very object instead of building one.
        /// </summary>
        public void Register<T>(T instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            _container.RegisterInstance(instance);
        }

        /// <summary>
        /// Lets an object created outside the container receive the dependencies Unity injects into
        /// existing objects; the object itself is not registered by this call.
        /// </summary>
        public void Inject<T>(T existing)
        {
            if (existing == null)
            {
                throw new ArgumentNullException("existing");
            }
            _container.BuildUp(existing);
        }

        public T Resolve<T>(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            // The object is resolved for the runtime type and then cast, so a T that the resolved
            // object does not implement throws InvalidCastException here rather than inside Unity.
            return (T)_container.Resolve(type, null);
        }

        public T Resolve<T>(Type type, string name)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            // Only null is refused; unlike Resolve<T>(string), an empty name passes this check.
            if(name == null)
            {
                throw new ArgumentNullException("name");
            }
            return (T)_container.Resolve(type, name);
        }

        public T Resolve<T>()
        {
            // Resolves the unnamed registration of T; Unity throws ResolutionFailedException if it
            // cannot build T.
            return _container.Resolve<T>();
        }

        public T Resolve<T>(string name)
        {
            // Null and empty names are both refused with ArgumentNullException.
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            return _container.Resolve<T>(name);
        }

        /// <summary>
        /// Takes what ResolveAll returns, then tries the unnamed default registration separately
        /// and appends it when it resolves. With two named registrations and a default one, the
        /// result holds three items with the default last; without a default, the
        /// ResolutionFailedException is swallowed and only the ResolveAll items come back.
        /// </summary>
        public IEnumerable<T> ResolveAll<T>()
        {
            var values = _container.ResolveAll<T>();

            T value = default(T);
            try
            {
                value = _container.Resolve<T>();
            }
            catch (ResolutionFailedException)
            {

            }

            // A default equal to default(T), such as null, counts as missing and leaves the
            // sequence as ResolveAll gave it; otherwise a read-only copy with the default added is
            // returned.
            if (object.Equals(value, default(T)))
            {
                return values;
            }

            return new ReadOnlyCollection<T>(
                new List<T>(values)
                {
                    value
                });
        }

        /// <summary>
        /// True whenever the ConnectionStrings collection object exists; no particular entry or
        /// value is checked.
        /// </summary>
        public static bool ConnectionStringIsSet()
        {
            if (ConfigurationManager.ConnectionStrings != null)
            {
                return true;
            }
            return false;
        }
    }
}
