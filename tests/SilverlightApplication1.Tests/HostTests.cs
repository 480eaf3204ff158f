using System.IO;
using System.Linq;
using System.Windows;
using SilverlightApplication1.Web;
using Xunit;

namespace SilverlightApplication1.Tests
{
    public class HostTests
    {
        [Fact]
        public void StartShowsTheOrdersWithNoCurrentRow()
        {
            using (var site = new Site())
            {
                SilverlightHost.Program.Main(new[] { site.Address.ToString() });
            }
            var page = Assert.IsType<MainPage>(Application.Current.RootVisual);
            Assert.NotNull(page.orderDomainDataSource);
            Assert.NotNull(page.RadGridView1);
            Assert.Equal(new[] { 10308, 10365, 10625, 10643, 10692, 10702 }, page.RadGridView1.ItemsSource.Cast<Order>().Select(o => o.OrderID));
            // The grid stub makes the first item current whenever items arrive, so this expects
            // the page itself to clear CurrentItem after the data loads.
            Assert.Null(page.RadGridView1.CurrentItem);
            Assert.Same(Application.Current.ApplicationLifetimeObjects.OfType<WebContext>().Single(), WebContext.Current);
        }

        [Fact]
        public void FailedLoadIsReportedToThePageAndTheHostGoesOn()
        {
            // HtmlWindow.Eval writes the page's script to the error output, so it is captured in a
            // StringWriter here and restored in finally, which keeps the swap from reaching later
            // tests.
            TextWriter error = System.Console.Error;
            var page = new StringWriter();
            System.Console.SetError(page);
            try
            {
                SilverlightHost.Program.Main(new[] { Site.FreeAddress().ToString() });
            }
            finally
            {
                System.Console.SetError(error);
            }
            Assert.StartsWith("throw new Error(\"Unhandled Error in Silverlight Application ", page.ToString());
            // A failed load never sets the data source's Data, so the bound grid keeps a null
            // ItemsSource.
            Assert.Null(((MainPage)Application.Current.RootVisual).RadGridView1.ItemsSource);
        }
    }
}
