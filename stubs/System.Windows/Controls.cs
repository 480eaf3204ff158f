// Stands in for the Silverlight runtime's elements (System.Windows.dll): those that the XAML uses, with
// the names that InitializeComponent finds and the Loaded event that the root visual raises once shown.
using System.Collections.Generic;
using System.Windows.Markup;
using System.Windows.Threading;

namespace System.Windows
{
    public class DependencyObject
    {
        public Dispatcher Dispatcher
        {
            get { return Dispatcher.Main; }
        }
    }

    public class UIElement : DependencyObject
    {
        internal virtual void RaiseLoaded()
        {
        }
    }

    public class FrameworkElement : UIElement
    {
        internal INameScope NameScope { get; set; }

        public event EventHandler Loaded;

        public object FindName(string name)
        {
            return this.NameScope?.FindName(name);
        }

        internal override void RaiseLoaded()
        {
            this.Loaded?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace System.Windows.Controls
{
    [ContentProperty("Content")]
    public class UserControl : FrameworkElement
    {
        public UIElement Content { get; set; }

        internal override void RaiseLoaded()
        {
            base.RaiseLoaded();
            this.Content?.RaiseLoaded();
        }
    }

    [ContentProperty("Children")]
    public class Grid : FrameworkElement
    {
        /// <summary>
        /// Background is a string here. In Silverlight it is a Brush, converted from the XAML text.
        /// </summary>
        public string Background { get; set; }

        public List<UIElement> Children { get; } = new List<UIElement>();

        internal override void RaiseLoaded()
        {
            base.RaiseLoaded();
            this.Children.ForEach(child => child.RaiseLoaded());
        }
    }
}
