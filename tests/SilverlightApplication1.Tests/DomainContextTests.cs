using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using SilverlightApplication1.Web;
using Xunit;

namespace SilverlightApplication1.Tests
{
    public class DomainContextTests
    {
        [Fact]
        public async Task LoadsEachQueryFromTheSite()
        {
            using (var site = new Site())
            {
                NorthwindDomainContext context = Site.Context(site.Address);
                Assert.Equal(3, (await Site.Done(context.Load(context.GetCustomersQuery()))).Entities.Count());
                Assert.Equal(6, (await Site.Done(context.Load(context.GetOrdersQuery()))).Entities.Count());
                Assert.Equal(12, (await Site.Done(context.Load(context.GetOrder_DetailsQuery()))).Entities.Count());
                // The view has one row per detail, because the site joins each Order_Detail to its
                // Order, so 12 details give 12 rows, and a row is picked out by the pair OrderID
                // 10643 and ProductID 28.
                await Site.Done(context.Load(context.GetOrdersAndOrderDetailsQuery()));
                OrdersAndOrderDetails row = context.OrdersAndOrderDetails.Single(r => r.OrderID == 10643 && r.ProductID == 28);
                Assert.Equal(12, context.OrdersAndOrderDetails.Count());
                Assert.Equal("ALFKI", row.CustomerID);
                Assert.Equal(45.60m, row.UnitPrice);
                Assert.Equal(0.25f, row.Discount);
            }
        }

        [Fact]
        public async Task LoadedEntitiesAreJoinedAndLoadedOnce()
        {
            using (var site = new Site())
            {
                NorthwindDomainContext context = Site.Context(site.Address);
                await Site.Load(context);
                Order order = context.Orders.Single(o => o.OrderID == 10643);
                Customer customer = context.Customers.Single(c => c.CustomerID == "ALFKI");
                Assert.Equal(new[] { 10643, 10692, 10702 }, customer.Orders.Select(o => o.OrderID));
                Assert.Same(customer, order.Customer);
                Assert.Equal(new[] { 28, 39, 46 }, order.Order_Details.Select(d => d.ProductID));
                Assert.All(order.Order_Details, d => Assert.Same(order, d.Order));

                // Loading the orders a second time hands back the same Order instance already
                // held, and the set still has 6 orders, so a repeated load merges by identity
                // instead of adding copies.
                Assert.Contains(order, (await Site.Done(context.Load(context.GetOrdersQuery()))).Entities);
                Assert.Equal(6, context.Orders.Count());
            }
        }

        [Fact]
        public void ValidationRefusesInvalidValues()
        {
            var customer = new Customer();
            // Setters validate before storing: an empty company name and the ID "ABCDEF" both
            // throw, and the refused ID leaves CustomerID at null.
            Assert.Throws<ValidationException>(() => customer.CompanyName = "");
            Assert.Throws<ValidationException>(() => customer.CustomerID = "ABCDEF");
            Assert.Null(customer.CustomerID);
        }

        [Fact]
        public async Task LoadWithoutSiteEndsInError()
        {
            // FreeAddress gives a port that nothing listens on, so the load completes with an
            // error and no orders reach the context.
            NorthwindDomainContext context = Site.Context(Site.FreeAddress());
            var operation = await Site.Done(context.Load(context.GetOrdersQuery()));
            Assert.True(operation.HasError);
            Assert.Empty(context.Orders);
        }
    }
}
