// Stands in for the Silverlight runtime's Application (System.Windows.dll): the plug-in's host raises
// Startup and Exit, and LoadComponent reads a component's XAML, embedded in its assembly, with System.Xaml.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Xaml;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation", "System.Windows")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation", "System.Windows.Controls")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation", "System.Windows.Data")]

namespace System.Windows
{
    public class Application
    {
        private UIElement rootVisual;

        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public event EventHandler<StartupEventArgs> Startup;

        public event EventHandler Exit;

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public IList ApplicationLifetimeObjects { get; } = new List<object>();

        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();

        public SilverlightHost Host { get; } = new SilverlightHost();

        public UIElement RootVisual
        {
            get { return this.rootVisual; }
            set
            {
                this.rootVisual = value;
                Deployment.Current.Dispatcher.BeginInvoke(() => value.RaiseLoaded());
            }
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            // "/Assembly;component/File.xaml"
            string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(new[] { ";component/" }, StringSplitOptions.None);
            Assembly assembly = Assembly.Load(parts[0]);
            var context = new ComponentSchemaContext(assembly);
            var bindings = new List<Action<INameScope>>();
            var settings = new XamlObjectWriterSettings { RootObjectInstance = component };
            settings.XamlSetValueHandler = (target, e) =>
            {
                BindingExtension binding = BindingExtension.Provided;
                if (binding != null)
                {
                    BindingExtension.Provided = null;
                    bindings.Add(names => binding.Bind(names, target, (PropertyInfo)e.Member.UnderlyingMember));
                    e.Handled = true;
                }
            };
            var writer = new XamlObjectWriter(context, settings);
            using (var reader = new XamlXmlReader(assembly.GetManifestResourceStream(parts[1]), context))
            {
                XamlServices.Transform(reader, writer);
            }
            var element = component as FrameworkElement;
            if (element != null)
            {
                element.NameScope = writer.RootNameScope;
            }
            bindings.ForEach(bind => bind(writer.RootNameScope));
        }

        internal void Start()
        {
            foreach (IApplicationService service in this.ApplicationLifetimeObjects)
            {
                service.StartService();
            }
            this.Startup?.Invoke(this, new StartupEventArgs());
        }

        internal void End()
        {
            this.Exit?.Invoke(this, EventArgs.Empty);
        }

        internal bool Handle(Exception exception)
        {
            var args = new ApplicationUnhandledExceptionEventArgs(exception);
            this.UnhandledException?.Invoke(this, args);
            return args.Handled;
        }

        // The XAML's clr-namespace without an assembly names the component's own assembly.
        private sealed class ComponentSchemaContext : XamlSchemaContext
        {
            private readonly Assembly assembly;

            public ComponentSchemaContext(Assembly assembly)
            {
                this.assembly = assembly;
            }

            protected override XamlType GetXamlType(string xamlNamespace, string name, params XamlType[] typeArguments)
            {
                const string Prefix = "clr-namespace:";
                if (xamlNamespace.StartsWith(Prefix) && !xamlNamespace.Contains(";"))
                {
                    Type type = this.assembly.GetType(xamlNamespace.Substring(Prefix.Length) + "." + name);
                    if (type != null)
                    {
                        return this.GetXamlType(type);
                    }
                }
                return base.GetXamlType(xamlNamespace, name, typeArguments);
            }
        }
    }

    public interface IApplicationService
    {
        void StartService();
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
    }

    public class StartupEventArgs : EventArgs
    {
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception exception)
        {
            this.ExceptionObject = exception;
        }

        public Exception ExceptionObject { get; }

        public bool Handled { get; set; }
    }

    public sealed class Deployment : DependencyObject
    {
        public static Deployment Current { get; } = new Deployment();
    }
}

namespace System.Windows.Interop
{
    public sealed class SilverlightHost
    {
        /// <summary>
        /// This property is settable here so the host can supply it. In Silverlight it is read-only
        /// and gives the URI of the application package.
        /// </summary>
        public Uri Source { get; set; }
    }
}
