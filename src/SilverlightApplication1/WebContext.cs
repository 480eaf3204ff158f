using System.ServiceModel.DomainServices.Client.ApplicationServices;
using System.Windows;
using SilverlightApplication1.Web;

namespace SilverlightApplication1
{
    /// <summary>
    /// An instance is added to the application's lifetime objects in the App constructor.
    /// </summary>
    public sealed class WebContext : WebContextBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WebContext"/> class.
        /// </summary>
        public WebContext()
        {
        }

        /// <summary> Gets the application's static <see cref="WebContext"/> instance. </summary>
        public static new WebContext Current
        {
            get
            {
                // The cast yields null if no context is current and throws if the current one is a
                // different WebContextBase type.
                return ((WebContext)(WebContextBase.Current));
            }
        }
    }
}
