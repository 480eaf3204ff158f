// Stands in for WCF RIA Services' client (System.ServiceModel.DomainServices.Client.dll): the entity sets of
// a domain context, one entity per identity, and the associations found in them through the generated filters.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace System.ServiceModel.DomainServices.Client
{
    [Flags]
    public enum EntitySetOperations
    {
        None = 0,
        Add = 1,
        Edit = 2,
        Remove = 4
    }

    public abstract class EntityContainer
    {
        internal readonly Dictionary<Type, EntitySet> EntitySets = new Dictionary<Type, EntitySet>();

        public EntitySet<TEntity> GetEntitySet<TEntity>() where TEntity : Entity
        {
            return (EntitySet<TEntity>)this.EntitySets[typeof(TEntity)];
        }

        protected void CreateEntitySet<TEntity>(EntitySetOperations supportedOperations) where TEntity : Entity
        {
            this.EntitySets.Add(typeof(TEntity), new EntitySet<TEntity> { EntityContainer = this, SupportedOperations = supportedOperations });
        }
    }

    public abstract class EntitySet : IEnumerable
    {
        internal readonly List<Entity> Entities = new List<Entity>();
        internal readonly List<Entity> Removed = new List<Entity>();

        internal EntityContainer EntityContainer { get; set; }

        internal EntitySetOperations SupportedOperations { get; set; }

        internal Entity Merge(Entity entity)
        {
            Entity existing = this.Entities.FirstOrDefault(e => Equals(e.GetIdentity(), entity.GetIdentity()));
            if (existing != null)
            {
                return existing;
            }
            entity.EntitySet = this;
            entity.EntityState = EntityState.Unmodified;
            this.Entities.Add(entity);
            return entity;
        }

        internal void Check(EntitySetOperations operation)
        {
            if ((this.SupportedOperations & operation) == 0)
            {
                throw new NotSupportedException(operation + " is not supported for this entity set.");
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.Entities.GetEnumerator();
        }
    }

    public sealed class EntitySet<TEntity> : EntitySet, IEnumerable<TEntity> where TEntity : Entity
    {
        /// <summary>
        /// This stub checks neither for null nor whether the entity already belongs to a set, so
        /// adding it twice lists it twice. The real set throws on null.
        /// </summary>
        public void Add(TEntity entity)
        {
            this.Check(EntitySetOperations.Add);
            entity.EntitySet = this;
            entity.EntityState = EntityState.New;
            this.Entities.Add(entity);
        }

        /// <summary>
        /// Here an entity that is not in this set is still marked Deleted and queued for submit.
        /// The real set throws InvalidOperationException for it.
        /// </summary>
        public void Remove(TEntity entity)
        {
            this.Check(EntitySetOperations.Remove);
            this.Entities.Remove(entity);
            entity.EntitySet = null;
            if (entity.EntityState == EntityState.New)
            {
                entity.EntityState = EntityState.Detached;
            }
            else
            {
                entity.EntityState = EntityState.Deleted;
                this.Removed.Add(entity);
            }
        }

        public IEnumerator<TEntity> GetEnumerator()
        {
            return this.Entities.Cast<TEntity>().GetEnumerator();
        }
    }

    public sealed class EntityRef<TEntity> where TEntity : Entity
    {
        private readonly Entity parent;
        private readonly Func<TEntity, bool> entityPredicate;
        private TEntity entity;

        public EntityRef(Entity parent, string memberName, Func<TEntity, bool> entityPredicate)
        {
            this.parent = parent;
            this.entityPredicate = entityPredicate;
        }

        public TEntity Entity
        {
            get { return this.entity ?? this.parent.EntitySet?.EntityContainer.GetEntitySet<TEntity>().FirstOrDefault(this.entityPredicate); }
            set { this.entity = value; }
        }
    }

    /// <summary>
    /// It lacks the EntityAdded and EntityRemoved events and the collection-change notification
    /// that the real EntityCollection raises.
    /// </summary>
    public sealed class EntityCollection<TEntity> : IEnumerable<TEntity> where TEntity : Entity
    {
        private readonly Entity parent;
        private readonly Func<TEntity, bool> entityPredicate;
        private readonly Action<TEntity> attachAction;
        private readonly Action<TEntity> detachAction;
        private TEntity removing;

        public EntityCollection(Entity parent, string memberName, Func<TEntity, bool> entityPredicate, Action<TEntity> attachAction, Action<TEntity> detachAction)
        {
            this.parent = parent;
            this.entityPredicate = entityPredicate;
            this.attachAction = attachAction;
            this.detachAction = detachAction;
        }

        private IEnumerable<TEntity> Entities
        {
            get { return this.parent.EntitySet?.EntityContainer.GetEntitySet<TEntity>().Where(this.entityPredicate) ?? Enumerable.Empty<TEntity>(); }
        }

        public void Add(TEntity entity)
        {
            if (this.Entities.Contains(entity))
            {
                return;
            }
            if (entity.EntitySet == null && this.parent.EntitySet != null)
            {
                this.parent.EntitySet.EntityContainer.GetEntitySet<TEntity>().Add(entity);
            }
            this.attachAction(entity);
        }

        public void Remove(TEntity entity)
        {
            if (entity == this.removing || !this.Entities.Contains(entity))
            {
                return;
            }
            this.removing = entity;
            this.detachAction(entity);
            this.removing = null;
        }

        public IEnumerator<TEntity> GetEnumerator()
        {
            return this.Entities.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
