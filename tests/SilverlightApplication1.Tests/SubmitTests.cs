using System;
using System.Linq;
using System.ServiceModel.DomainServices.Client;
using System.Threading.Tasks;
using SilverlightApplication1.Web;
using Xunit;

namespace SilverlightApplication1.Tests
{
    public class SubmitTests
    {
        [Fact]
        public async Task SubmittedChangesAreStored()
        {
            using (var site = new Site())
            {
                NorthwindDomainContext context = Site.Context(site.Address);
                await Site.Load(context);
                var customer = new Customer { CustomerID = "NEWCO", CompanyName = "New Company" };
                context.Customers.Add(customer);
                var order = new Order { ShipCity = "Berlin" };
                customer.Orders.Add(order);
                Order changed = context.Orders.Single(o => o.OrderID == 10308);
                changed.Freight = 5m;
                context.Order_Details.Remove(context.Order_Details.Single(d => d.OrderID == 10643 && d.ProductID == 28));
                Assert.Equal(EntityState.Modified, changed.EntityState);
                Assert.True(context.HasChanges);

                Assert.False((await Site.Done(context.SubmitChanges())).HasError);
                // The site numbers an inserted Order as the highest stored OrderID plus one; the
                // seeded highest is 10702, so the new order comes back as 10703.
                Assert.Equal(10703, order.OrderID);
                Assert.False(context.HasChanges);

                // A second context reloads everything from the site, so these checks see what the
                // site stored and not what the first context holds.
                NorthwindDomainContext next = Site.Context(site.Address);
                await Site.Load(next);
                Assert.Equal(new[] { 10703 }, next.Customers.Single(c => c.CustomerID == "NEWCO").Orders.Select(o => o.OrderID));
                Assert.Equal(5m, next.Orders.Single(o => o.OrderID == 10308).Freight);
                // Removing detail 28 from order 10643 leaves products 39 and 46 of its three.
                Assert.Equal(new[] { 39, 46 }, next.Order_Details.Where(d => d.OrderID == 10643).Select(d => d.ProductID));
            }
        }

        [Fact]
        public void ViewRefusesAdd()
        {
            NorthwindDomainContext context = Site.Context(Site.FreeAddress());
            // The joined view's set throws on Add before any request is made, so this test needs
            // no site.
            Assert.Throws<NotSupportedException>(() => context.OrdersAndOrderDetails.Add(new OrdersAndOrderDetails()));
        }

        [Fact]
        public async Task SubmitWithoutSiteKeepsTheChanges()
        {
            NorthwindDomainContext context = Site.Context(Site.FreeAddress());
            context.Customers.Add(new Customer { CustomerID = "NEWCO", CompanyName = "New Company" });
            // With nothing listening, the submit ends in error and the context still reports its
            // changes as pending.
            Assert.True((await Site.Done(context.SubmitChanges())).HasError);
            Assert.True(context.HasChanges);
        }
    }
}
