namespace SilverlightApplication1.Web
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ServiceModel;
    using System.ServiceModel.DomainServices.Client;
    using System.ServiceModel.DomainServices.Client.ApplicationServices;
    using System.ServiceModel.Web;
    using System.Xml.Serialization;


    /// <summary>
    /// The 'NorthwindDomainContext' domain context.
    /// </summary>
    public sealed class NorthwindDomainContext : DomainContext
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NorthwindDomainContext"/> class.
        /// </summary>
        public NorthwindDomainContext() : 
                this(new WebDomainClient<NorthwindDomainContext.INorthwindDomainServiceContract>(new System.Uri("SilverlightApplication1-Web-NorthwindDomainService.svc", System.UriKind.Relative)))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NorthwindDomainContext"/> class with the specified service URI.
        /// </summary>
        /// <param name="serviceUri">URI of the domain service</param>
        public NorthwindDomainContext(System.Uri serviceUri) : 
                this(new WebDomainClient<NorthwindDomainContext.INorthwindDomainServiceContract>(serviceUri))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NorthwindDomainContext"/> class with the specified <paramref name="domainClient"/>.     
        /// </summary>
        /// <param name="domainClient">The DomainClient instance to be used by the context. Cannot be null.</param>
        public NorthwindDomainContext(DomainClient domainClient) : 
                base(domainClient)
        {
        }

        /// <summary>
        /// Gets the set of <see cref="Customer"/> entities that can be added, updated or removed.
        /// </summary>
        public EntitySet<Customer> Customers
        {
            get
            {
                // This returns the set registered by NorthwindDomainContextEntityContainer. Every
                // entity type exposed here must be created there.
                return base.EntityContainer.GetEntitySet<Customer>();
            }
        }

        /// <summary>
        /// Gets the set of <see cref="Order_Detail"/> entities that can be added, updated or removed.
        /// </summary>
        public EntitySet<Order_Detail> Order_Details
        {
            get
            {
                return base.EntityContainer.GetEntitySet<Order_Detail>();
            }
        }

        /// <summary>
        /// Gets the set of <see cref="Order"/> entities that can be added, updated or removed.
        /// </summary>
        public EntitySet<Order> Orders
        {
            get
            {
                return base.EntityContainer.GetEntitySet<Order>();
            }
        }

        /// <summary>
        /// Gets the set of <see cref="OrdersAndOrderDetails"/> entities that can be added, updated or removed.
        /// </summary>
        public EntitySet<OrdersAndOrderDetails> OrdersAndOrderDetails
        {
            get
            {
                return base.EntityContainer.GetEntitySet<OrdersAndOrderDetails>();
            }
        }

        /// <summary>
        /// Gets the 'GetCustomers' query.
        /// </summary>
        /// <returns>EntityQuery instance. The query can be executed by calling Load or LoadAsync on the EntityQuery instance.</returns>
        public EntityQuery<Customer> GetCustomersQuery()
        {
            // No parameters are passed, so validation only checks the method itself.
            this.ValidateMethod("GetCustomersQuery", null);
            // The query name must match a Begin/End pair on INorthwindDomainServiceContract. The
            // arguments mean: no parameters, no side effects, and a composable query, so callers
            // can add filtering or sorting before loading.
            return base.CreateQuery<Customer>("GetCustomers", null, false, true);
        }

        /// <summary>
        /// Gets the 'GetOrder_Details' query.
        /// </summary>
        /// <returns>EntityQuery instance. The query can be executed by calling Load or LoadAsync on the EntityQuery instance.</returns>
        public EntityQuery<Order_Detail> GetOrder_DetailsQuery()
        {
            this.ValidateMethod("GetOrder_DetailsQuery", null);
            // Same pattern as GetCustomersQuery: the name must match BeginGetOrder_Details and
            // EndGetOrder_Details.
            return base.CreateQuery<Order_Detail>("GetOrder_Details", null, false, true);
        }

        /// <summary>
        /// Gets the 'GetOrders' query.
        /// </summary>
        /// <returns>EntityQuery instance. The query can be executed by calling Load or LoadAsync on the EntityQuery instance.</returns>
        public EntityQuery<Order> GetOrdersQuery()
        {
            this.ValidateMethod("GetOrdersQuery", null);
            return base.CreateQuery<Order>("GetOrders", null, false, true);
        }

        /// <summary>
        /// Gets the 'GetOrdersAndOrderDetails' query.
        /// </summary>
        /// <returns>EntityQuery instance. The query can be executed by calling Load or LoadAsync on the EntityQuery instance.</returns>
        public EntityQuery<OrdersAndOrderDetails> GetOrdersAndOrderDetailsQuery()
        {
            this.ValidateMethod("GetOrdersAndOrderDetailsQuery", null);
            // The results load into a set opened with EntitySetOperations.None, so they can be
            // read but not changed and submitted.
            return base.CreateQuery<OrdersAndOrderDetails>("GetOrdersAndOrderDetails", null, false, true);
        }

        /// <summary>
        /// Create a new NorthwindDomainContextEntityContainer instance.
        /// </summary>
        /// <returns></returns>
        protected override EntityContainer CreateEntityContainer()
        {
            // The base class calls this to build the container that holds every EntitySet of this
            // context.
            return new NorthwindDomainContextEntityContainer();
        }

        /// <summary>
        /// EntityContainer subclass defining the EntitySet objects used by the NorthwindDomainContext context.
        /// </summary>
        internal sealed class NorthwindDomainContextEntityContainer : EntityContainer
        {
            public NorthwindDomainContextEntityContainer()
            {
                // These flags decide which kinds of change the set accepts locally and can later
                // submit. Removing a flag makes that operation fail on the client.
                this.CreateEntitySet<Customer>(EntitySetOperations.Edit
                            | EntitySetOperations.Add
                            | EntitySetOperations.Remove);
                this.CreateEntitySet<Order>(EntitySetOperations.Edit
                            | EntitySetOperations.Add
                            | EntitySetOperations.Remove);
                this.CreateEntitySet<Order_Detail>(EntitySetOperations.Edit
                            | EntitySetOperations.Add
                            | EntitySetOperations.Remove);
                // None makes the set read-only: adding, editing or removing an entity of this type
                // is refused.
                this.CreateEntitySet<OrdersAndOrderDetails>(EntitySetOperations.None);
            }
        }
        /// <summary>
        /// Each Action and ReplyAction must match the server operation exactly, and each Begin
        /// method must have a matching End method returning that query's result type.
        /// </summary>
        [ServiceContract()]
        public interface INorthwindDomainServiceContract
        {

            /// <summary>
            /// WebGet sends this query as an HTTP GET.
            /// </summary>
            [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/NorthwindDomainService/GetCustomers", ReplyAction = "http://tempuri.org/NorthwindDomainService/GetCustomersResponse")]
            [FaultContract(typeof(DomainServiceFault), Action = "http://tempuri.org/NorthwindDomainService/GetCustomersDomainServiceFault", Name = "DomainServiceFault", Namespace = "DomainServices")]
            [WebGet()]
            System.IAsyncResult BeginGetCustomers(System.AsyncCallback callback, object asyncState);

            QueryResult<Customer> EndGetCustomers(System.IAsyncResult result);
            [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/NorthwindDomainService/GetOrder_Details", ReplyAction = "http://tempuri.org/NorthwindDomainService/GetOrder_DetailsResponse")]
            [FaultContract(typeof(DomainServiceFault), Action = "http://tempuri.org/NorthwindDomainService/GetOrder_DetailsDomainServiceFault", Name = "DomainServiceFault", Namespace = "DomainServices")]
            [WebGet()]
            System.IAsyncResult BeginGetOrder_Details(System.AsyncCallback callback, object asyncState);

            QueryResult<Order_Detail> EndGetOrder_Details(System.IAsyncResult result);

            [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/NorthwindDomainService/GetOrders", ReplyAction = "http://tempuri.org/NorthwindDomainService/GetOrdersResponse")]
            [FaultContract(typeof(DomainServiceFault), Action = "http://tempuri.org/NorthwindDomainService/GetOrdersDomainServiceFault", Name = "DomainServiceFault", Namespace = "DomainServices")]
            [WebGet()]
            System.IAsyncResult BeginGetOrders(System.AsyncCallback callback, object asyncState);

            QueryResult<Order> EndGetOrders(System.IAsyncResult result);
            [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/NorthwindDomainService/GetOrdersAndOrderDetails", ReplyAction = "http://tempuri.org/NorthwindDomainService/GetOrdersAndOrderDetailsResponse")]
            [FaultContract(typeof(DomainServiceFault), Action = "http://tempuri.org/NorthwindDomainService/GetOrdersAndOrderDetailsDomainServiceFault", Name = "DomainServiceFault", Namespace = "DomainServices")]
            [WebGet()]
            System.IAsyncResult BeginGetOrdersAndOrderDetails(System.AsyncCallback callback, object asyncState);

            QueryResult<OrdersAndOrderDetails> EndGetOrdersAndOrderDetails(System.IAsyncResult result);

            /// <summary>
            /// This operation has no WebGet, unlike the queries. It takes the client's change-set
            /// entries and returns entries carrying the server's results.
            /// </summary>
            [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/NorthwindDomainService/SubmitChanges", ReplyAction = "http://tempuri.org/NorthwindDomainService/SubmitChangesResponse")]
            [FaultContract(typeof(DomainServiceFault), Action = "http://tempuri.org/NorthwindDomainService/SubmitChangesDomainServiceFault", Name = "DomainServiceFault", Namespace = "DomainServices")]
            System.IAsyncResult BeginSubmitChanges(System.Collections.Generic.IEnumerable<ChangeSetEntry> changeSet, System.AsyncCallback callback, object asyncState);

            System.Collections.Generic.IEnumerable<ChangeSetEntry> EndSubmitChanges(System.IAsyncResult result);
        }
    }
}
