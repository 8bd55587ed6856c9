using System;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: TestFramework("Logic.Tests.LogicTestFramework", "Logic.Tests")]

namespace Logic.Tests
{
    /// <summary>
    /// xunit's own framework, which at the end of the run also stops the servers the tests started (AppDomain.ProcessExit
    /// does not come under the test host on Mono).
    /// </summary>
    public class LogicTestFramework : XunitTestFramework, IDisposable
    {
        public LogicTestFramework(IMessageSink messageSink) : base(messageSink) { }

        void IDisposable.Dispose()
        {
            LogicEnvironment.StopServers();
            base.Dispose();
        }
    }
}
