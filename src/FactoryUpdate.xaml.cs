/*
 * Factory Settings page content, shown when the app runs with "-factory"; its handler restores the
 * device's factory defaults.
 */
using System.Windows;
using System.Windows.Controls;

namespace RATS3
{
    public partial class FactoryUpdate : UserControl
    {
        public FactoryUpdate()
            : base()
        {
            InitializeComponent();
        }

        private void Event_ResetMouse(object sender, RoutedEventArgs e)
        {
            RatS3Interface.Instance.ResetToFactoryDefaults();
        }
    }
}
