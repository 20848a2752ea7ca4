/*
 * Code-behind for the welcome balloon App shows at startup; it only loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace TelsaLin
{
    /// <summary>
    /// Interaction logic for WelcomePopup.xaml
    /// </summary>
    public partial class WelcomePopup : UserControl
    {
        public WelcomePopup()
        {
            InitializeComponent(); 
        }
    }
}
