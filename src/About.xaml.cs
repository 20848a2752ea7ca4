using System.Windows;

namespace TelsaLin
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : Window
    {
        public About()
        {
            InitializeComponent();
            // The view model is recomputed from the running assembly, so the shown version always
            // matches the built binary.
            this.DataContext = new AboutViewModel();
        }
    }
}
