// Stands in for WCF RIA Services' client (System.ServiceModel.DomainServices.Client.dll): a domain client
// calls the domain service's generated contract through WCF's ChannelFactory with WebHttpBinding, and the
// data contracts that the service and its client exchange.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;
using System.Threading.Tasks;
using System.Windows;

namespace System.ServiceModel.DomainServices.Client
{
    public abstract class DomainClient
    {
        internal IEnumerable<Type> EntityTypes { get; set; }

        internal abstract Task<IEnumerable<Entity>> Query(EntityQuery query);

        internal abstract Task<IEnumerable<ChangeSetEntry>> Submit(IEnumerable<ChangeSetEntry> changeSet);
    }

    public sealed class WebDomainClient<TContract> : DomainClient where TContract : class
    {
        private readonly Uri serviceUri;
        private ChannelFactory<TContract> channelFactory;

        public WebDomainClient(Uri serviceUri)
        {
            this.serviceUri = serviceUri;
        }

        internal override async Task<IEnumerable<Entity>> Query(EntityQuery query)
        {
            // Only the operation name is sent, so query parameters and any composed filtering,
            // sorting or paging are dropped. The real client sends them to the service.
            object result = await this.Invoke(query.QueryName).ConfigureAwait(false);
            return ((IEnumerable)result.GetType().GetProperty("RootResults").GetValue(result)).Cast<Entity>();
        }

        internal override async Task<IEnumerable<ChangeSetEntry>> Submit(IEnumerable<ChangeSetEntry> changeSet)
        {
            return (IEnumerable<ChangeSetEntry>)await this.Invoke("SubmitChanges", changeSet).ConfigureAwait(false);
        }

        private Task<object> Invoke(string operation, params object[] arguments)
        {
            if (this.channelFactory == null)
            {
                Uri uri = this.serviceUri.IsAbsoluteUri ? this.serviceUri : new Uri(Application.Current.Host.Source, this.serviceUri);
                this.channelFactory = new ChannelFactory<TContract>(new WebHttpBinding(), new EndpointAddress(uri));
                this.channelFactory.Endpoint.Behaviors.Add(new DomainServiceWebHttpBehavior());
                foreach (OperationDescription description in this.channelFactory.Endpoint.Contract.Operations)
                {
                    this.EntityTypes.ToList().ForEach(description.KnownTypes.Add);
                }
            }
            TContract channel = this.channelFactory.CreateChannel();
            MethodInfo end = typeof(TContract).GetMethod("End" + operation);
            var completion = new TaskCompletionSource<object>();
            AsyncCallback callback = result =>
            {
                try
                {
                    completion.SetResult(end.Invoke(channel, new object[] { result }));
                }
                catch (TargetInvocationException e)
                {
                    completion.SetException(e.InnerException);
                }
            };
            try
            {
                typeof(TContract).GetMethod("Begin" + operation).Invoke(channel, arguments.Concat(new object[] { callback, null }).ToArray());
            }
            catch (TargetInvocationException e)
            {
                completion.SetException(e.InnerException);
            }
            return completion.Task;
        }
    }

    // Mono's WebHttpBehavior puts every parameter of an operation that has no WebGet or WebInvoke attribute
    // into the query string, and reads its reply without the known entity types: such an operation's
    // parameter goes into the body of a POST, as in WCF, and its reply is read with the operation's known types.
    internal sealed class DomainServiceWebHttpBehavior : WebHttpBehavior
    {
        protected override IClientMessageFormatter GetRequestClientFormatter(OperationDescription operationDescription, ServiceEndpoint endpoint)
        {
            return operationDescription.Behaviors.Find<WebGetAttribute>() != null
                ? base.GetRequestClientFormatter(operationDescription, endpoint)
                : new BodyFormatter(operationDescription, endpoint);
        }

        protected override IClientMessageFormatter GetReplyClientFormatter(OperationDescription operationDescription, ServiceEndpoint endpoint)
        {
            return operationDescription.Behaviors.Find<WebGetAttribute>() != null
                ? base.GetReplyClientFormatter(operationDescription, endpoint)
                : new BodyFormatter(operationDescription, endpoint);
        }

        private sealed class BodyFormatter : IClientMessageFormatter
        {
            private readonly Uri address;
            private readonly DataContractSerializer requestSerializer;
            private readonly DataContractSerializer replySerializer;

            public BodyFormatter(OperationDescription operationDescription, ServiceEndpoint endpoint)
            {
                this.address = new Uri(endpoint.Address.Uri + "/" + operationDescription.Name);
                this.requestSerializer = new DataContractSerializer(operationDescription.Messages[0].Body.Parts[0].Type, operationDescription.KnownTypes);
                this.replySerializer = new DataContractSerializer(operationDescription.Messages[1].Body.ReturnValue.Type, operationDescription.KnownTypes);
            }

            public Message SerializeRequest(MessageVersion messageVersion, object[] parameters)
            {
                Message message = Message.CreateMessage(messageVersion, null, parameters[0], this.requestSerializer);
                message.Headers.To = this.address;
                message.Properties.Add(HttpRequestMessageProperty.Name, new HttpRequestMessageProperty());
                message.Properties.Add(WebBodyFormatMessageProperty.Name, new WebBodyFormatMessageProperty(WebContentFormat.Xml));
                return message;
            }

            public object DeserializeReply(Message message, object[] parameters)
            {
                return this.replySerializer.ReadObject(message.GetReaderAtBodyContents());
            }
        }
    }

    /// <summary>
    /// This stub carries only RootResults. The real QueryResult also has IncludedResults and
    /// TotalCount, so associated entities that the service includes are not loaded here.
    /// </summary>
    [DataContract(Name = "QueryResultOf{0}", Namespace = "DomainServices")]
    public sealed class QueryResult<T>
    {
        [DataMember]
        public IEnumerable<T> RootResults { get; set; }
    }

    public enum EntityOperationType
    {
        Insert,
        Update,
        Delete
    }

    /// <summary>
    /// The real entry also carries validation errors and conflict members, so this stub reports
    /// neither back to a submit.
    /// </summary>
    [DataContract(Namespace = "DomainServices")]
    public sealed class ChangeSetEntry
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public EntityOperationType Operation { get; set; }

        [DataMember]
        public Entity Entity { get; set; }

        [DataMember]
        public Entity OriginalEntity { get; set; }
    }

    [DataContract(Namespace = "DomainServices")]
    public sealed class DomainServiceFault
    {
        [DataMember]
        public int ErrorCode { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }
    }
}

namespace System.ServiceModel.DomainServices.Client.ApplicationServices
{
    public abstract class WebContextBase : IApplicationService
    {
        /// <summary>
        /// Current stays null here until StartService runs, whereas the real WebContextBase.Current
        /// throws InvalidOperationException when no context is registered.
        /// </summary>
        public static WebContextBase Current { get; private set; }

        public void StartService()
        {
            Current = this;
        }
    }
}
