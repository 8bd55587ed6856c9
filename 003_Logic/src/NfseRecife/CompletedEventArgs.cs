/*
 * Carries the reply of each asynchronous Recife NFS-e call to its completion handler. The shared
 * base keeps the results array it is given and exposes its first element as the reply string. Each
 * per-operation subclass only forwards its constructor arguments, so each handler gets its own
 * type. The constructors are internal, so only this assembly creates these objects.
 */
namespace Logic.NfseRecife {
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Result (the service's reply XML) of an asynchronous call of the Recife NFS-e web service; one subclass per
    /// operation, for its *CompletedEventHandler delegate.
    /// </summary>
    public abstract class NfseCompletedEventArgs : AsyncCompletedEventArgs {
        /// <summary>
        /// Raw results of the call; the reply string is expected at index 0.
        /// </summary>
        private readonly object[] results;

        protected NfseCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // Throws when the call failed or was cancelled: a TargetInvocationException
                // wrapping Error, or an InvalidOperationException. So a reply is only returned
                // after a successful call.
                this.RaiseExceptionIfNecessary();
                // A null or empty results array fails here with an exception, and a first element
                // that is not a string fails the cast.
                return ((string)(this.results[0]));
            }
        }
    }

    public class CancelarNfseCompletedEventArgs : NfseCompletedEventArgs {
        internal CancelarNfseCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class ConsultarLoteRpsCompletedEventArgs : NfseCompletedEventArgs {
        internal ConsultarLoteRpsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class ConsultarNfseCompletedEventArgs : NfseCompletedEventArgs {
        internal ConsultarNfseCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class ConsultarNfsePorRpsCompletedEventArgs : NfseCompletedEventArgs {
        internal ConsultarNfsePorRpsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class ConsultarSituacaoLoteRpsCompletedEventArgs : NfseCompletedEventArgs {
        internal ConsultarSituacaoLoteRpsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GerarNfseCompletedEventArgs : NfseCompletedEventArgs {
        internal GerarNfseCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class RecepcionarLoteRpsCompletedEventArgs : NfseCompletedEventArgs {
        internal RecepcionarLoteRpsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
}
