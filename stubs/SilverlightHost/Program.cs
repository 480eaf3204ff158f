// Stands in for the Silverlight plug-in: it starts App with Host.Source set to its argument, runs the
// dispatcher until nothing is left to do, prints the screen (the grid as a table) and ends the application.
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using SilverlightApplication1;
using Telerik.Windows.Controls;

namespace SilverlightHost
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var app = new App();
            app.Host.Source = new Uri(args[0]);
            app.Start();
            // The Silverlight plug-in keeps its dispatcher running for as long as the page is
            // open; this host returns as soon as nothing is queued or in flight, so Main ends and
            // can be called from a test.
            Deployment.Current.Dispatcher.Run();
            Print(app.RootVisual, string.Empty);
            app.End();
        }

        private static void Print(object element, string indent)
        {
            Console.WriteLine(indent + element.GetType().Name);
            indent += "    ";
            if (element is UserControl userControl)
            {
                Print(userControl.Content, indent);
            }
            if (element is Grid grid)
            {
                grid.Children.ForEach(child => Print(child, indent));
            }
            if (element is RadGridView gridView)
            {
                var items = gridView.ItemsSource?.Cast<object>().ToList();
                if (items == null || items.Count == 0)
                {
                    Console.WriteLine(indent + "(no rows)");
                    return;
                }
                PropertyInfo[] columns = items[0].GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .Where(p => !p.IsDefined(typeof(AssociationAttribute)) && p.GetCustomAttribute<DisplayAttribute>()?.GetAutoGenerateField() != false)
                    .ToArray();
                string[][] rows = new[] { columns.Select(c => c.Name).ToArray() }
                    .Concat(items.Select(item => columns.Select(c => Convert.ToString(c.GetValue(item))).ToArray()))
                    .ToArray();
                int[] widths = columns.Select((c, i) => rows.Max(row => row[i].Length)).ToArray();
                for (int r = 0; r < rows.Length; r++)
                {
                    string mark = r > 0 && items[r - 1] == gridView.CurrentItem ? "> " : "  ";
                    Console.WriteLine(indent + mark + string.Join(" | ", rows[r].Select((value, i) => value.PadRight(widths[i]))).TrimEnd());
                }
            }
        }
    }
}
