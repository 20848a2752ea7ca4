/*
 * Holds the two observable lists the main window binds to: monitor numbers counted from one, and
 * the headsets loaded from user settings; both start empty.
 */
using System.Collections.ObjectModel;

namespace TelsaLin
{
    public class MainViewModel
    {
        public ObservableCollection<int> MonitorsCollection { get; set; }
        public ObservableCollection<Headset> HeadsetsCollection { get; set; }

        public MainViewModel()
        {
            this.MonitorsCollection = new ObservableCollection<int>();
            this.HeadsetsCollection = new ObservableCollection<Headset>();
        }
    }
}
