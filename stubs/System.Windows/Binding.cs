// Stands in for the Silverlight runtime's Binding (System.Windows.dll), from an element's property to
// another's. Mono's System.Xaml resolves no names while it loads and tells a markup extension nothing of
// its target: the value provided is null, and LoadComponent, told of the property that it is set to, makes
// the binding once the load is over.
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;

namespace System.Windows.Data
{
    public class BindingExtension : MarkupExtension
    {
        [ThreadStatic]
        internal static BindingExtension Provided;

        public string ElementName { get; set; }

        public string Path { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            Provided = this;
            return null;
        }

        internal void Bind(INameScope names, object target, PropertyInfo property)
        {
            object source = names.FindName(this.ElementName);
            PropertyInfo sourceProperty = source.GetType().GetProperty(this.Path);
            property.SetValue(target, sourceProperty.GetValue(source));
            var notifying = source as INotifyPropertyChanged;
            if (notifying != null)
            {
                notifying.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == this.Path)
                    {
                        property.SetValue(target, sourceProperty.GetValue(source));
                    }
                };
            }
        }
    }
}
