// Stands in for WCF RIA Services' client (System.ServiceModel.DomainServices.Client.dll): a domain context
// loads queries into its entity sets and submits their changes through its domain client, and reports each
// operation's end on the SynchronizationContext that started it, where there is one.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace System.ServiceModel.DomainServices.Client
{
    public abstract class DomainContext
    {
        private readonly DomainClient domainClient;
        private EntityContainer entityContainer;

        protected DomainContext(DomainClient domainClient)
        {
            this.domainClient = domainClient;
            domainClient.EntityTypes = this.EntityContainer.EntitySets.Keys;
        }

        public bool HasChanges
        {
            get { return this.EntityContainer.EntitySets.Values.Any(set => set.Removed.Count > 0 || set.Entities.Any(e => e.EntityState != EntityState.Unmodified)); }
        }

        protected EntityContainer EntityContainer
        {
            get { return this.entityContainer ?? (this.entityContainer = this.CreateEntityContainer()); }
        }

        public LoadOperation Load(EntityQuery query)
        {
            var operation = new LoadOperation();
            Complete(this.domainClient.Query(query), operation, entities =>
                operation.Entities = entities.Select(e => this.EntityContainer.EntitySets[e.GetType()].Merge(e)).ToList());
            return operation;
        }

        public SubmitOperation SubmitChanges()
        {
            var changeSet = new List<ChangeSetEntry>();
            foreach (EntitySet set in this.EntityContainer.EntitySets.Values)
            {
                foreach (Entity entity in set.Entities.Where(e => e.EntityState == EntityState.New))
                {
                    changeSet.Add(new ChangeSetEntry { Id = changeSet.Count, Operation = EntityOperationType.Insert, Entity = entity });
                }
                foreach (Entity entity in set.Entities.Where(e => e.EntityState == EntityState.Modified))
                {
                    changeSet.Add(new ChangeSetEntry { Id = changeSet.Count, Operation = EntityOperationType.Update, Entity = entity, OriginalEntity = entity.Original });
                }
                foreach (Entity entity in set.Removed)
                {
                    changeSet.Add(new ChangeSetEntry { Id = changeSet.Count, Operation = EntityOperationType.Delete, Entity = entity });
                }
            }
            var operation = new SubmitOperation();
            Complete(this.domainClient.Submit(changeSet), operation, results =>
            {
                foreach (ChangeSetEntry result in results)
                {
                    Entity entity = changeSet[result.Id].Entity;
                    foreach (PropertyInfo property in entity.GetType().GetProperties().Where(p => p.IsDefined(typeof(DataMemberAttribute))))
                    {
                        property.SetValue(entity, property.GetValue(result.Entity));
                    }
                }
                foreach (EntitySet set in this.EntityContainer.EntitySets.Values)
                {
                    set.Entities.ForEach(e => { e.EntityState = EntityState.Unmodified; e.Original = null; });
                    set.Removed.ForEach(e => e.EntityState = EntityState.Detached);
                    set.Removed.Clear();
                }
            });
            return operation;
        }

        protected abstract EntityContainer CreateEntityContainer();

        /// <summary>
        /// Only the query name is kept here; the parameters and the side-effect and composability
        /// flags are ignored, whereas the real EntityQuery carries them to the service.
        /// </summary>
        protected EntityQuery<TEntity> CreateQuery<TEntity>(string queryName, IDictionary<string, object> parameters, bool hasSideEffects, bool isComposable) where TEntity : Entity
        {
            return new EntityQuery<TEntity> { QueryName = queryName };
        }

        protected void ValidateMethod(string methodName, IDictionary<string, object> parameters)
        {
            // The generated queries take no parameters, so there is nothing to validate.
        }

        private static void Complete<T>(Task<T> task, OperationBase operation, Action<T> accept)
        {
            SynchronizationContext context = SynchronizationContext.Current;
            context?.OperationStarted();
            task.ContinueWith(t =>
            {
                SendOrPostCallback complete = state =>
                {
                    if (t.IsFaulted)
                    {
                        operation.Complete(t.Exception.InnerException);
                        return;
                    }
                    accept(t.Result);
                    operation.Complete(null);
                };
                if (context == null)
                {
                    complete(null);
                    return;
                }
                context.Post(complete, null);
                context.OperationCompleted();
            });
        }
    }

    public abstract class EntityQuery
    {
        internal string QueryName { get; set; }
    }

    public sealed class EntityQuery<TEntity> : EntityQuery where TEntity : Entity
    {
    }

    public abstract class OperationBase
    {
        public event EventHandler Completed;

        public Exception Error { get; private set; }

        public bool HasError
        {
            get { return this.Error != null; }
        }

        public bool IsComplete { get; private set; }

        /// <summary>
        /// An error is only recorded here. The real operation throws it after Completed unless a
        /// handler calls MarkErrorAsHandled, which this stub lacks.
        /// </summary>
        internal void Complete(Exception error)
        {
            this.Error = error;
            this.IsComplete = true;
            this.Completed?.Invoke(this, EventArgs.Empty);
        }
    }

    public sealed class LoadOperation : OperationBase
    {
        public IEnumerable<Entity> Entities { get; internal set; }
    }

    public sealed class SubmitOperation : OperationBase
    {
    }
}
