// Stands in for the RIA Services toolkit's DomainDataSource (System.Windows.Controls.DomainServices.dll):
// once shown, with AutoLoad on, it loads the query that QueryName names from its DomainContext into Data.
using System.Collections;
using System.ComponentModel;
using System.ServiceModel.DomainServices.Client;

namespace System.Windows.Controls
{
    public class DomainDataSource : FrameworkElement, INotifyPropertyChanged
    {
        public DomainDataSource()
        {
            this.Loaded += (sender, e) =>
            {
                if (this.AutoLoad)
                {
                    this.Load();
                }
            };
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool AutoLoad { get; set; }

        public string QueryName { get; set; }

        public DomainContext DomainContext { get; set; }

        public IEnumerable Data { get; private set; }

        private void Load()
        {
            // QueryName must match the context's method name exactly, Query suffix included; the
            // toolkit's DomainDataSource also accepts the name without that suffix.
            var query = (EntityQuery)this.DomainContext.GetType().GetMethod(this.QueryName).Invoke(this.DomainContext, null);
            LoadOperation operation = this.DomainContext.Load(query);
            operation.Completed += (sender, e) =>
            {
                if (operation.HasError)
                {
                    throw operation.Error;
                }
                this.Data = operation.Entities;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Data"));
            };
        }
    }
}
