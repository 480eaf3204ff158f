// Stands in for WCF RIA Services' client (System.ServiceModel.DomainServices.Client.dll): an entity
// validates its values against its DataAnnotations attributes and, once in an entity set, tracks its changes.
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace System.ServiceModel.DomainServices.Client
{
    public enum EntityState
    {
        Detached,
        Unmodified,
        Modified,
        New,
        Deleted
    }

    [DataContract(Namespace = "DomainServices")]
    public abstract class Entity : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public EntityState EntityState { get; internal set; }

        internal EntitySet EntitySet { get; set; }

        internal Entity Original { get; set; }

        public abstract object GetIdentity();

        protected void ValidateProperty(string propertyName, object value)
        {
            Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = propertyName });
        }

        protected void RaiseDataMemberChanging(string propertyName)
        {
            if (this.EntitySet == null)
            {
                return;
            }
            this.EntitySet.Check(EntitySetOperations.Edit);
            if (this.EntityState == EntityState.Unmodified)
            {
                this.Original = (Entity)this.MemberwiseClone();
                this.EntityState = EntityState.Modified;
            }
        }

        protected void RaiseDataMemberChanged(string propertyName)
        {
            this.RaisePropertyChanged(propertyName);
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class RoundtripOriginalAttribute : Attribute
    {
    }

    public static class EntityKey
    {
        /// <summary>
        /// Returns a Tuple, which compares equal by its two keys; RIA Services' EntityKey.Create
        /// returns an EntityKey instead.
        /// </summary>
        public static object Create<TKey1, TKey2>(TKey1 key1, TKey2 key2)
        {
            return Tuple.Create(key1, key2);
        }
    }
}
