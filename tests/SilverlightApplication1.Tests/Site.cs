using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel.DomainServices.Client;
using System.Threading.Tasks;
using SilverlightApplication1.Web;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SilverlightApplication1.Tests
{
    // The Northwind site stand-in on a free localhost port, for one test.
    internal sealed class Site : IDisposable
    {
        private readonly HttpListener listener;

        public Site()
        {
            this.Address = FreeAddress();
            this.listener = NorthwindDomainService.Program.Start(this.Address.ToString());
        }

        public Uri Address { get; }

        public static Uri FreeAddress()
        {
            // Port 0 makes the system pick a free port; the probe is stopped so the site can bind
            // that port, and when nothing binds it, the address serves the tests that need a site
            // that does not answer.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return new Uri("http://localhost:" + port + "/");
        }

        public static NorthwindDomainContext Context(Uri address)
        {
            return new NorthwindDomainContext(new Uri(address, "SilverlightApplication1-Web-NorthwindDomainService.svc"));
        }

        public static async Task Load(NorthwindDomainContext context)
        {
            await Done(context.Load(context.GetCustomersQuery()));
            await Done(context.Load(context.GetOrdersQuery()));
            await Done(context.Load(context.GetOrder_DetailsQuery()));
        }

        public static async Task<T> Done<T>(T operation) where T : OperationBase
        {
            // Up to 600 waits of 50 ms, so an operation gets about 30 seconds before the assertion
            // fails.
            for (int i = 0; i < 600 && !operation.IsComplete; i++)
            {
                await Task.Delay(50);
            }
            Assert.True(operation.IsComplete, "the operation did not end");
            return operation;
        }

        public void Dispose()
        {
            // Closing the listener makes the serving thread's GetContext throw while IsListening
            // is false, which ends that background thread quietly.
            this.listener.Close();
        }
    }
}
