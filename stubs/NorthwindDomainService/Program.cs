// Stands in for the web site that hosts NorthwindDomainService (ASP.NET over SQL Server's Northwind): it
// answers the domain service's operations on an HttpListener from an in-memory Northwind, seeded from
// Northwind.txt, in the data contracts' own XML.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel.DomainServices.Client;
using System.Threading;
using SilverlightApplication1.Web;

namespace NorthwindDomainService
{
    public static class Program
    {
        private static readonly Type[] EntityTypes = { typeof(Customer), typeof(Order), typeof(Order_Detail) };

        public static void Main(string[] args)
        {
            Start(args[0]);
            Console.WriteLine("NorthwindDomainService answers at " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Start(string prefix)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            List<Entity> store = Seed();
            var thread = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        Answer(listener.GetContext(), store);
                    }
                }
                catch (Exception) when (!listener.IsListening)
                {
                }
            });
            thread.IsBackground = true;
            thread.Start();
            return listener;
        }

        private static List<Entity> Seed()
        {
            var store = new List<Entity>();
            using (var reader = new StreamReader(typeof(Program).Assembly.GetManifestResourceStream("Northwind.txt")))
            {
                Type type = null;
                string[] columns = null;
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.StartsWith("["))
                    {
                        type = typeof(Order).Assembly.GetType(typeof(Order).Namespace + "." + line.Trim('[', ']'));
                        columns = reader.ReadLine().Split('|');
                        continue;
                    }
                    var entity = (Entity)Activator.CreateInstance(type);
                    string[] values = line.Split('|');
                    for (int i = 0; i < columns.Length; i++)
                    {
                        PropertyInfo property = type.GetProperty(columns[i]);
                        Type valueType = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                        property.SetValue(entity, values[i].Length == 0 ? null : Convert.ChangeType(values[i], valueType, CultureInfo.InvariantCulture));
                    }
                    store.Add(entity);
                }
            }
            return store;
        }

        private static void Answer(HttpListenerContext context, List<Entity> store)
        {
            // Only the last URL segment picks the operation and the query string is never read, so
            // each query answers every stored row of its type; a real RIA Services domain service
            // also applies the filtering, sorting and paging a client composes onto a query.
            string operation = context.Request.Url.Segments.Last();
            object answer;
            switch (operation)
            {
                case "GetCustomers":
                    answer = Query(store.OfType<Customer>());
                    break;
                case "GetOrders":
                    answer = Query(store.OfType<Order>());
                    break;
                case "GetOrder_Details":
                    answer = Query(store.OfType<Order_Detail>());
                    break;
                case "GetOrdersAndOrderDetails":
                    answer = Query(
                        from detail in store.OfType<Order_Detail>()
                        join order in store.OfType<Order>() on detail.OrderID equals order.OrderID
                        select new OrdersAndOrderDetails
                        {
                            ID = new Guid(detail.OrderID, (short)detail.ProductID, 0, new byte[8]),
                            OrderID = order.OrderID,
                            CustomerID = order.CustomerID,
                            EmployeeID = order.EmployeeID,
                            OrderDate = order.OrderDate,
                            ProductID = detail.ProductID,
                            UnitPrice = detail.UnitPrice,
                            Quantity = detail.Quantity,
                            Discount = detail.Discount
                        });
                    break;
                case "SubmitChanges":
                    var changeSet = (List<ChangeSetEntry>)Serializer(typeof(List<ChangeSetEntry>)).ReadObject(context.Request.InputStream);
                    changeSet.ForEach(entry => Apply(entry, store));
                    answer = changeSet;
                    break;
                default:
                    context.Response.StatusCode = 404;
                    answer = new DomainServiceFault { ErrorCode = 404, ErrorMessage = "The domain service has no operation named '" + operation + "'." };
                    break;
            }
            context.Response.ContentType = "application/xml; charset=utf-8";
            Serializer(answer.GetType()).WriteObject(context.Response.OutputStream, answer);
            context.Response.Close();
        }

        private static QueryResult<T> Query<T>(IEnumerable<T> rows)
        {
            return new QueryResult<T> { RootResults = rows.ToList() };
        }

        private static void Apply(ChangeSetEntry entry, List<Entity> store)
        {
            Entity entity = entry.Entity;
            int index = store.FindIndex(e => e.GetType() == entity.GetType() && Equals(e.GetIdentity(), entity.GetIdentity()));
            switch (entry.Operation)
            {
                case EntityOperationType.Insert:
                    var order = entity as Order;
                    if (order != null)
                    {
                        // Northwind's OrderID is an identity column.
                        order.OrderID = store.OfType<Order>().Max(o => o.OrderID) + 1;
                    }
                    store.Add(entity);
                    break;
                case EntityOperationType.Update:
                    store[index] = entity;
                    break;
                case EntityOperationType.Delete:
                    store.RemoveAt(index);
                    break;
            }
        }

        private static DataContractSerializer Serializer(Type type)
        {
            return new DataContractSerializer(type, EntityTypes);
        }
    }
}
