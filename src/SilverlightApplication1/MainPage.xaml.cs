/*
 * Builds the page from XAML and clears the grid's current item after each data load.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SilverlightApplication1
{
    public partial class MainPage : UserControl
    {
        public MainPage()
        {
            InitializeComponent();
        }

        private void RadGridView1_DataLoaded(object sender, EventArgs e)
        {
            // Queued on the dispatcher, so the clearing runs after this load callback returns.
            this.Dispatcher.BeginInvoke(() =>
            {
                this.RadGridView1.CurrentItem = null;
            });
        }
    }
}
