/*
 * Tray icon view model: App calls ChangeIcon and ClientConnected as the connection changes, and
 * each property setter raises PropertyChanged so the bound icon, tooltip and disconnect menu item
 * refresh. The commands open the settings and About windows, close the current main window, exit,
 * or raise Disconnected, which App handles by resetting the connection. The window fields persist
 * across command instances, so every freshly built command sees the same state.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

namespace TelsaLin
{
    public class TrayIconViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Last settings window created; the reference stays after the window closes, so checks use
        /// IsLoaded rather than null.
        /// </summary>
        private MainWindow settingsWindow;
        private About aboutWindow;

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Starts in the inactive state, matching a tray with no client yet.
        /// </summary>
        public TrayIconViewModel()
        {
            IconPath = "/Icons/Inactive.ico";
            ToolTipMessage = InactiveMessage;
            DisconnectMenuItemVisible = Visibility.Collapsed;
        }

        #region Bindable properties
        private Visibility disconnectMenuItemVisible;
        public Visibility DisconnectMenuItemVisible
        {
            get { return disconnectMenuItemVisible; }
            set
            {
                disconnectMenuItemVisible = value;
                OnPropertyChanged("DisconnectMenuItemVisible");
            }
        }

        private string iconPath;
        public string IconPath
        {
            get { return iconPath; }
            set
            {
                iconPath = value;
                OnPropertyChanged("IconPath");
            }
        }

        private string toolTipMessage;
        public string ToolTipMessage
        {
            get { return toolTipMessage; }
            set
            {
                toolTipMessage = value;
                OnPropertyChanged("ToolTipMessage");
            }
        }
        #endregion

        private const string ActiveMessage = "Your mobile device is connected to Alnotix";
        private const string InactiveMessage = "Connect your mobile device to Alnotix";

        /// <summary>
        /// Does nothing until a settings window has been opened; Dispatcher.Invoke runs the update
        /// synchronously on that window's thread, whichever thread calls this.
        /// </summary>
        public void ClientConnected()
        {
            if (settingsWindow != null)
            {
                settingsWindow.Dispatcher.Invoke(UpdateUIOnConnected);
            }
        }

        private void UpdateUIOnConnected()
        {
            // IsLoaded is false once the window has closed, so a stale reference is not updated.
            if (settingsWindow.IsLoaded)
            {
                settingsWindow.ClientConnected();
            }
        }

        /// <summary>
        /// Icon, tooltip and disconnect item switch together, so the menu offers Disconnect only
        /// while a client is connected.
        /// </summary>
        public void ChangeIcon(bool active)
        {
            if (active)
            { 
                IconPath = "/Icons/Active.ico";
                ToolTipMessage = ActiveMessage;
                DisconnectMenuItemVisible = Visibility.Visible; 
            }
            else
            {
                IconPath = "/Icons/Inactive.ico";
                ToolTipMessage = InactiveMessage;
                DisconnectMenuItemVisible = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// App subscribes in OnStartup and unsubscribes in OnExit; DisconnectCommand checks for a
        /// subscriber.
        /// </summary>
        public event Action Disconnected;

        #region CommandBindings
        public ICommand ShowSettingsCommand
        {
            get
            {
                // Each get returns a new DelegateCommand; its lambdas read the fields, so separate
                // instances agree.
                return new DelegateCommand
                {
                    CanExecuteFunc = () => settingsWindow == null || !settingsWindow.IsLoaded,
                    CommandAction = () =>
                    {
                        settingsWindow = new MainWindow();
                        // Becoming MainWindow lets HideWindowCommand close this window.
                        Application.Current.MainWindow = settingsWindow;
                        settingsWindow.Show();
                    }
                };
            }
        }

        public ICommand WhatIsNewCommand
        {
            get
            {
                return new DelegateCommand
                {
                    CanExecuteFunc = () => true,
                    CommandAction = () => Process.Start("http://alnotix.example/whats-new/")
                };
            }
        }

        public ICommand ShowAboutCommand
        {
            get
            {
                return new DelegateCommand
                {
                    CanExecuteFunc = () => aboutWindow == null || !aboutWindow.IsLoaded,
                    CommandAction = () =>
                    {
                        aboutWindow = new About();
                        Application.Current.MainWindow = aboutWindow;
                        aboutWindow.Show();
                    }
                };
            }
        }

        public ICommand HideWindowCommand
        {
            get
            {
                return new DelegateCommand
                {
                    CommandAction = () => Application.Current.MainWindow.Close(),
                    CanExecuteFunc = () => Application.Current.MainWindow != null
                };
            }
        }

        public ICommand ExitApplicationCommand
        {
            get
            {
                // No CanExecuteFunc, so the command is always enabled; Shutdown leads to
                // App.OnExit.
                return new DelegateCommand
                {
                    CommandAction = () => Application.Current.Shutdown()
                };
            }
        }

        public ICommand DisconnectCommand
        {
            get
            {
                return new DelegateCommand
                {
                    CommandAction = () =>
                    {
                        this.Disconnected();
                    },
                    CanExecuteFunc = () => this.Disconnected != null
                };
            }
        }
        #endregion
    }
}
