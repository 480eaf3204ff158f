// Stands in for Telerik's RadGridView (Telerik.Windows.Controls.GridView.dll): when its items arrive it
// makes the first one current and raises DataLoaded.
using System;
using System.Collections;
using System.Linq;
using System.Windows;

namespace Telerik.Windows.Controls
{
    public class RadGridView : FrameworkElement
    {
        private IEnumerable itemsSource;

        public event EventHandler DataLoaded;

        public object CurrentItem { get; set; }

        public IEnumerable ItemsSource
        {
            get { return this.itemsSource; }
            set
            {
                this.itemsSource = value;
                if (value != null)
                {
                    this.CurrentItem = value.Cast<object>().FirstOrDefault();
                    this.DataLoaded?.Invoke(this, EventArgs.Empty);
                }
            }
        }
    }
}
