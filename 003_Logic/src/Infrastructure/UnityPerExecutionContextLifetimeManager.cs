/*
 * Keeps one object per execution context for Unity: a WCF operation when one is running, else the
 * current HTTP request, else the call context when the app domain is fully trusted. GetValue,
 * SetValue and RemoveValue each pick the store in that order and find this manager's entry by its
 * key, so each registration with its own manager caches its own instance per request or operation.
 * When none of the three stores is available, nothing is stored, so each resolve builds a new
 * object.
 */
using System;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.ServiceModel;
using System.Web;
using Unity.Lifetime;

namespace Logic.Infrastructure
{
    public class UnityPerExecutionContextLifetimeManager : LifetimeManager, ITypeLifetimeManager, IFactoryLifetimeManager
    {

        /// <summary>
        /// Slot key for managers made without a name; each gets a fresh Guid, so unrelated
        /// registrations never collide.
        /// </summary>
        private Guid _key;

        public UnityPerExecutionContextLifetimeManager() : this(Guid.NewGuid()) { }

        /// <summary>
        /// A named key lets several managers, including copies made by OnCreateLifetimeManager,
        /// read and write one shared slot.
        /// </summary>
        public UnityPerExecutionContextLifetimeManager(string key)
        {
            _keyString = key;
        }

        private UnityPerExecutionContextLifetimeManager(Guid key)
        {
            if (key == Guid.Empty) throw new ArgumentException("Key cannot be empty");
            _key = key;
        }

        private string _keyString;

        /// <summary>
        /// The string key wins when set; otherwise the Guid text is used, matching the key the HTTP
        /// and call-context branches compute inline.
        /// </summary>
        private string SlotKey => string.IsNullOrEmpty(_keyString) ? _key.ToString() : _keyString;

        public override object GetValue(ILifetimeContainer container = null)
        {
            // NoValue (not null) tells Unity that nothing is stored, so it builds the object.
            object result = NoValue;
            // WCF is checked first, so inside a WCF operation that also has an HTTP context, the
            // object lives in the operation's extensions, not in HttpContext.Items.
            if (OperationContext.Current != null)
            {
                var gCtx = OperationContext.Current.Extensions.FindAll<ContainerExtension>().FirstOrDefault(i => i.Key == SlotKey);
                if (gCtx != null)
                {
                    result = gCtx.Value;
                }
            }
            else if (HttpContext.Current != null)
            {
                string KeyConstant = string.Empty;
                if (!string.IsNullOrEmpty(_keyString))
                {
                    KeyConstant = _keyString;
                }
                else
                {
                    KeyConstant = _key.ToString();
                }

                // A stored null is treated the same as no entry, so Unity builds the object again.
                if (HttpContext.Current.Items[KeyConstant.ToString()] != null)
                {
                    result = HttpContext.Current.Items[KeyConstant.ToString()];
                }
            }
            else if (AppDomain.CurrentDomain.IsFullyTrusted == true)
            {
                
                string KeyConstant = string.Empty;
                if (!string.IsNullOrEmpty(_keyString))
                {
                    KeyConstant = _keyString;
                }
                else
                {
                    KeyConstant = _key.ToString();
                }

                // This branch is skipped in partial trust, leaving NoValue.
                result = CallContext.GetData(KeyConstant.ToString()) ?? NoValue;
            }
            return result;
        }

        /// <summary>
        /// Unlike the other two methods, this one frees the call-context slot without the
        /// full-trust check.
        /// </summary>
        public override void RemoveValue(ILifetimeContainer container = null)
        {
            if (OperationContext.Current != null)
            {
                var gCtx = OperationContext.Current.Extensions.FindAll<ContainerExtension>().FirstOrDefault(i => i.Key == SlotKey);
                if (gCtx != null)
                {
                    OperationContext.Current.Extensions.Remove(gCtx);
                }
            }
            else if (HttpContext.Current != null)
            {
                
                string KeyConstant = string.Empty;
                if (!string.IsNullOrEmpty(_keyString)){
                    KeyConstant = _keyString;
                }
                else{
                    KeyConstant = _key.ToString();
                }

                if (HttpContext.Current.Items[KeyConstant.ToString()] != null)
                {
                    // The key stays with a null value, which GetValue and SetValue both treat as
                    // empty.
                    HttpContext.Current.Items[KeyConstant.ToString()] = null;
                }
            }
            else
            {
                string KeyConstant = string.Empty;
                if (!string.IsNullOrEmpty(_keyString))
                {
                    KeyConstant = _keyString;
                }
                else
                {
                    KeyConstant = _key.ToString();
                }

                CallContext.FreeNamedDataSlot(KeyConstant.ToString());
            }
        }

        /// <summary>
        /// In the WCF and HTTP stores an existing entry is kept and newValue ignored, so only the
        /// first value per operation or request sticks; the call-context store overwrites.
        /// </summary>
        public override void SetValue(object newValue, ILifetimeContainer container = null)
        {
            if (OperationContext.Current != null)
            {
                var gCtx = OperationContext.Current.Extensions.FindAll<ContainerExtension>().FirstOrDefault(i => i.Key == SlotKey);
                if (gCtx == null)
                { 
                    gCtx = new ContainerExtension { Key = SlotKey, Value = newValue };
                    OperationContext.Current.Extensions.Add(gCtx);
                }
            }
           

            else if (HttpContext.Current != null)
            {
                string KeyConstant = string.Empty;
                if (!string.IsNullOrEmpty(_keyString)){
                    KeyConstant = _keyString;
                }
                else{
                    KeyConstant = _key.ToString();
                }

                if (HttpContext.Current.Items[KeyConstant.ToString()] == null)
                {
                    HttpContext.Current.Items[KeyConstant.ToString()] = newValue;
                }
            }
            else if(AppDomain.CurrentDomain.IsFullyTrusted == true){
                string KeyConstant = string.Empty;
                if (!string.IsNullOrEmpty(_keyString))
                {
                    KeyConstant = _keyString;
                }
                else
                {
                    KeyConstant = _key.ToString();
                }

                // Reached only under full trust; otherwise the value is dropped and the next
                // GetValue returns NoValue.
                CallContext.SetData(KeyConstant.ToString(), newValue);
            }
            
        }

        protected override LifetimeManager OnCreateLifetimeManager()
        {
            // A copy for another registration gets a slot of its own, unless the slot is named.
            return string.IsNullOrEmpty(_keyString) ? new UnityPerExecutionContextLifetimeManager() : new UnityPerExecutionContextLifetimeManager(_keyString);
        }

        /// <summary>
        /// Holds the cached object of the slot named Key; attaching and detaching need no action.
        /// </summary>
        private class ContainerExtension : IExtension<OperationContext>
        {
            /// <summary>
            /// Matched against SlotKey; the first ContainerExtension on the operation with this key
            /// is used.
            /// </summary>
            public string Key { get; set; }
            public object Value { get; set; }
            public void Attach(OperationContext owner) { }
            public void Detach(OperationContext owner) { }
        }

    }

}
