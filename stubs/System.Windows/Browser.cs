// Stands in for the Silverlight runtime's bridge to the hosting page (System.Windows.Browser.dll):
// the page's script engine is the host's error output, to which Eval writes the script it is given.
namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new HtmlWindow();
    }

    public sealed class HtmlWindow
    {
        public object Eval(string code)
        {
            Console.Error.WriteLine(code);
            return null;
        }
    }
}
