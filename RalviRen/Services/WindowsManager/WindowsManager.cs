/*
 * Turns Prism event-aggregator messages into showing and hiding the application's popup windows,
 * and records the login tier for password requests. The constructor subscribes each handler, and
 * most events come in open/close pairs that act on one window field. Opening sets the main window
 * as owner, centers the popup on it and calls ShowDialog. Some popups are created fresh on each
 * open, while others reuse the instance created with this object. Closing hides the window rather
 * than closing it, and several popups disable the main window until their close event re-enables
 * it. A password request publishes TierChangeEvent, which this same class handles to mark the user
 * logged in and save the tier to the configuration repository.
 */
using Prism.Events;
using Prism.Mvvm;
using RalviRen.Events;
using System;
using System.Windows;
using RalviRen.Services.Communication;
using System.Windows.Threading;
using UnitDisplay.Views;
using CurrentUnit;
using MessageBox.Views;


namespace RalviRen.Services.WindowsManager
{
    public class WindowsManager : BindableBase, IWindowsManager
    {
        /// <summary>
        /// Shared aggregator used both to subscribe the handlers below and to publish follow-up
        /// events such as message text and tier changes.
        /// </summary>
        public IEventAggregator ea;
        public ICurrentUnit cu;
        public CurrentUser.ICurrentUser cuser;
        public ICommsService comms;
        public Services.Logger.ILogger Log;
        public Configuration.Models.IConfigDatabaseRepo Configdb;
        /// <summary>
        /// Assigned only by openChangePassword, so a CloseChangePassword event before any open
        /// would dereference null.
        /// </summary>
        UserManagement.Views.ChangePasswordView changepassword;



        /// <summary>
        /// These views are created once, together with this object, so their Visibility can be
        /// tested before anything has been shown; several are replaced with new instances when
        /// reopened.
        /// </summary>
        Services.Export.Views.MainWindow exportView = new Services.Export.Views.MainWindow();
        PasswordBox.Views.MainWindow passwdView = new PasswordBox.Views.MainWindow();
        MessageBox.Views.MainWindow messageBoxView = new MessageBox.Views.MainWindow();
        ConnectDevicePopUpView connectDevice = new ConnectDevicePopUpView();
        ConnectInstructionsView connectInstructions = new ConnectInstructionsView();
        CableUnpluggedView cableUnplugged = new CableUnpluggedView();
        PressTestButtonView pressTestButton = new PressTestButtonView();
        GenericErrorView genericError = new GenericErrorView();
        ExportCompleteView exportComplete = new ExportCompleteView();
        WaitingPopupView waitingPopup = new WaitingPopupView();
        TestCompleteView TestComplete = new TestCompleteView();


        RalviRen.Configuration.Views.MainWindow configwindo = new RalviRen.Configuration.Views.MainWindow();

        UserManagement.Views.MainWindow userManagerView = new UserManagement.Views.MainWindow();

        /// <summary>
        /// Starts as "Home" and is set to "TestComplete" when a test finishes.
        /// </summary>
        string CurrentView = "Home";


        /// <summary>
        /// Keeps the injected services and wires every event to its handler; subscriptions run
        /// before comms is assigned, and no handler here reads comms.
        /// </summary>
        public WindowsManager(IEventAggregator earef, ICommsService commsref, ICurrentUnit curef, CurrentUser.ICurrentUser cuserref,
            Services.Logger.ILogger logref, Configuration.Models.IConfigDatabaseRepo configDatabaseReporef)
        {
            ea = earef;
            cu = curef;
            cuser = cuserref;
            Log = logref;
            Configdb = configDatabaseReporef;

            // The waiting popup takes a message string, while its close event takes no payload.
            ea.GetEvent<showwaitingevent>().Subscribe(showwaiting);
            ea.GetEvent<closewaitingevent>().Subscribe(hidewaiting);
            ea.GetEvent<MessageBoxCloseEvent>().Subscribe(messageBoxClose);
            ea.GetEvent<MessageBoxOpenEvent>().Subscribe(ShowError);
            ea.GetEvent<CloseConfigWindow>().Subscribe(closeConfigWindow);


            //The user management  Window
            ea.GetEvent<OpenUserManagerViewEvent>().Subscribe(showUserManagerView);
            ea.GetEvent<CloseUserManagerViewEvent>().Subscribe(hideUsermanagerView);

            ea.GetEvent<OpenPasswordWindowEvent>().Subscribe(openpassword);
            ea.GetEvent<ClosePasswordWindow>().Subscribe(closePassword);

            ea.GetEvent<CloseChangePassword>().Subscribe(closeChangePassword);
            ea.GetEvent<OpenChangePassword>().Subscribe(openChangePassword);



            ea.GetEvent<ShowExportEvent>().Subscribe(openexportwindow);
            ea.GetEvent<hideexportevent>().Subscribe(HideExportWindow);

            ea.GetEvent<ShowComPortPopupEvent>().Subscribe(ShowConnectDevice);
            ea.GetEvent<closeConnectPopupEvent>().Subscribe(closeconnectpopup);

            ea.GetEvent<TestCompleteEvent>().Subscribe(OnTestComplete);
            ea.GetEvent<CloseTestCompleteEvent>().Subscribe(CloseTestComplete);

            ea.GetEvent<closeConnectInstructionsEvent>().Subscribe(CloseConnectInstructions);
            ea.GetEvent<TierChangeEvent>().Subscribe(tierChange);
            ea.GetEvent<DeviceSelectedEvent>().Subscribe(ShowConnectInstructions);
            ea.GetEvent<closeCableUnpluggedEvent>().Subscribe(CloseCableUnplugged);
            ea.GetEvent<showCableUnpluggedEvent>().Subscribe(ShowCableUnplugged);

            //Test Button Popup
            ea.GetEvent<openPressTestButtonEvent>().Subscribe(ShowPressTestButton);
            ea.GetEvent<closePressTestButtonEvent>().Subscribe(ClosePressTestButton);


            ea.GetEvent<showGenericErrorEvent>().Subscribe(showGenericError);
            ea.GetEvent<closeGenericErrorEvent>().Subscribe(closeGenericError);

            ea.GetEvent<showExportCompleteEvent>().Subscribe(showExportComplete);
            ea.GetEvent<closeExportCompleteEvent>().Subscribe(closeExportComplete);

            ea.GetEvent<showUpgradeAvailableEvent>().Subscribe(showUpgradeAvailable);
            ea.GetEvent<closeUpgradeAvailableEvent>().Subscribe(closeUpgradeAvailable);
            ea.GetEvent<closeUpgradeAvailableEvent>().Subscribe(closeUpgradeAvailable);

            ea.GetEvent<OpenExportFilePathEvent>().Subscribe(OpenExportFilePath);
            ea.GetEvent<CloseExportFilePathEvent>().Subscribe(CloseExportFilePath);
            comms = commsref;
            
        }


        /// <summary>
        /// Reuses the single export window created with this object; only its visibility is
        /// toggled, so its state carries over between openings.
        /// </summary>
        private void openexportwindow()
        {
            exportView.Visibility = Visibility.Visible;
        }

        private void HideExportWindow()
        {
            exportView.Visibility = Visibility.Hidden;
        }


       

        /// <summary>
        /// Hiding goes through the UI dispatcher, so the close event can be published from any
        /// thread.
        /// </summary>
        private void messageBoxClose()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                messageBoxView.Visibility = Visibility.Hidden;
               
            }));
        }

        private void hidewaiting()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                waitingPopup.Visibility = Visibility.Hidden;
            }));
        }

        /// <summary>
        /// Publishes the text first so an already visible popup updates its message even when no
        /// new dialog is queued below.
        /// </summary>
        private void showwaiting(string message)
        {
            ea.GetEvent<SetWaitingMessageEvent>().Publish(message);
            // Checked on the calling thread before dispatching; the check inside the queued action
            // covers several shows queued before the first one runs.
            if (waitingPopup.Visibility != Visibility.Visible)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (waitingPopup.Visibility == Visibility.Visible) return; // an earlier show already ran
                    // Owner is set on every show because the same popup instance is reused.
                    waitingPopup.Owner = Application.Current.MainWindow;
                    waitingPopup.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    waitingPopup.ShowDialog();
                }));
            }
        }

        private void closeConfigWindow()
        {
            configwindo.Visibility = Visibility.Hidden;

        }

        /// <summary>
        /// Stores the requested level on the current user and raises change notification under the
        /// name "RequestedUserLogin"; a fresh password window is created and owned by the main
        /// window on every request.
        /// </summary>
        private void openpassword(string level)
        {
            cuser.RequestedUserLogin = level;
            RaisePropertyChanged("RequestedUserLogin");
            passwdView = new PasswordBox.Views.MainWindow();
            passwdView.Owner = Application.Current.MainWindow;
            passwdView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Only "Level1" to "Level3" set a tier and publish TierChangeEvent; any other level
            // only updates RequestedUserLogin. For example, "Level2" sets Tier to "2", and
            // tierChange then sets it to "2" again.
            switch (level)
            {
                case "Level1":
                    cuser.Tier = "1";
                    ea.GetEvent<TierChangeEvent>().Publish(level);
                    break;
                case "Level2":
                    cuser.Tier = "2";
                    ea.GetEvent<TierChangeEvent>().Publish(level);
                    break;
                case "Level3":
                    cuser.Tier = "3";
                    ea.GetEvent<TierChangeEvent>().Publish(level);
                    break;
            }
        }

        /// <summary>
        /// Hides whichever password window openpassword created most recently.
        /// </summary>
        private void closePassword()
        {
            passwdView.Visibility = Visibility.Hidden;
        }

        private void showUserManagerView()
        {
            userManagerView.Visibility = Visibility.Visible;
        }

        private void hideUsermanagerView()
        {
            userManagerView.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Builds a new change-password dialog for the given user; ShowDialog does not return until
        /// the dialog is dismissed.
        /// </summary>
        private void openChangePassword(string user)
        {
            changepassword = new UserManagement.Views.ChangePasswordView(user);
            changepassword.Owner = Application.Current.MainWindow;
            changepassword.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            changepassword.ShowDialog();
        }

        /// <summary>
        /// Setting DialogResult on a modal WPF window closes it and lets ShowDialog in
        /// openChangePassword return.
        /// </summary>
        private void closeChangePassword()
        {
            changepassword.DialogResult = true;
        }


        /// <summary>
        /// Nothing happens while the cable-unplugged popup or a connect popup is already showing. A
        /// new instance is built for each show because WPF cannot show a window again once it has
        /// been closed.
        /// </summary>
        private void ShowConnectDevice()
        {
            if (cableUnplugged.Visibility != Visibility.Visible && connectDevice.Visibility != Visibility.Visible)
            {
                connectDevice = new ConnectDevicePopUpView();
                connectDevice.Owner = Application.Current.MainWindow;
                connectDevice.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                connectDevice.ShowDialog();
            }
        }



        /// <summary>
        /// Same pattern as ShowConnectDevice: skip if already visible, otherwise show a freshly
        /// created modal instance.
        /// </summary>
        private void ShowConnectInstructions()
        {
            if (connectInstructions.Visibility != Visibility.Visible)
            {
                connectInstructions = new ConnectInstructionsView();
                connectInstructions.Owner = Application.Current.MainWindow;
                connectInstructions.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                connectInstructions.ShowDialog();
            }
        }

        private void ShowCableUnplugged()
        {
            // Collapses the instructions first so the unplugged popup does not sit on top of them,
            // even when the unplugged popup is already visible and no new dialog opens.
            connectInstructions.Visibility = Visibility.Collapsed; //hide the connect instructions  model
            if (cableUnplugged.Visibility != Visibility.Visible)
            {
                //if connection is unplugged
                cableUnplugged = new CableUnpluggedView();
                cableUnplugged.Owner = Application.Current.MainWindow;
                cableUnplugged.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                cableUnplugged.ShowDialog();
            }
        }

        /// <summary>
        /// The visibility check runs before the show is queued; the new instance is created inside
        /// the dispatched action on the UI thread.
        /// </summary>
        private void ShowPressTestButton()
        {
            if (pressTestButton.Visibility != Visibility.Visible)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    pressTestButton = new PressTestButtonView();
                    pressTestButton.Owner = Application.Current.MainWindow;
                    pressTestButton.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    pressTestButton.ShowDialog();
                }));

            }
        }

        /// <summary>
        /// Hides whichever press-test-button instance was shown last, since ShowPressTestButton
        /// replaces the field.
        /// </summary>
        private void ClosePressTestButton()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                pressTestButton.Visibility = Visibility.Hidden;
            }));

        }

        /// <summary>
        /// Dispatched like the other close handlers, so it works even if the instructions were
        /// hidden earlier by ShowCableUnplugged.
        /// </summary>
        private void CloseConnectInstructions()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                connectInstructions.Visibility = Visibility.Hidden;
            }));
        }

        /// <summary>
        /// Unlike the dispatched close handlers, this runs on the calling thread.
        /// </summary>
        private void CloseCableUnplugged()
        {
            cableUnplugged.Visibility = Visibility.Hidden;
        }

        private void closeconnectpopup()
        {
            connectDevice.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// The waiting popup is hidden directly on the calling thread, and only then is the
        /// test-complete dialog queued on the dispatcher; the same TestComplete instance is reused
        /// on every run.
        /// </summary>
        private void OnTestComplete()
        {
            CurrentView = "TestComplete";
            waitingPopup.Visibility = Visibility.Hidden;
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                TestComplete.Owner = Application.Current.MainWindow;
                TestComplete.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                TestComplete.ShowDialog();
            }));
        }

        /// <summary>
        /// Hides the reused dialog so it can be shown again on the next TestCompleteEvent.
        /// </summary>
        private void CloseTestComplete()
        {
            TestComplete.Visibility = Visibility.Hidden;
        }


        /// <summary>
        /// Shows the single shared message box only when it is not already visible; the message
        /// argument is not used in this method.
        /// </summary>
        private void ShowError(string message)
        {
            if (messageBoxView.Visibility != Visibility.Visible)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    messageBoxView.Owner = Application.Current.MainWindow;
                    messageBoxView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    messageBoxView.ShowDialog();
                }));
            }
        }

        private void showGenericError(string message)
        {
            // The test for Hidden or Collapsed means the same as "not Visible" for a WPF
            // Visibility value.
            if (genericError.Visibility == System.Windows.Visibility.Hidden || genericError.Visibility == System.Windows.Visibility.Collapsed)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The text is published inside the dispatched action, just before ShowDialog,
                    // so the reused error view receives it before it appears.
                    ea.GetEvent<SetGenericErrorEvent>().Publish(message);
                    genericError.Owner = Application.Current.MainWindow;
                    genericError.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    genericError.ShowDialog();
                }));
            }
        }

        private void closeGenericError()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                genericError.Visibility = Visibility.Hidden;
            }));
        }

        /// <summary>
        /// The main window is disabled even when the popup is already visible and no new dialog
        /// opens; closeExportComplete re-enables it.
        /// </summary>
        private void showExportComplete(string message)
        {
            Application.Current.MainWindow.IsEnabled = false;
            ea.GetEvent<SetExportCompleteEvent>().Publish(message);
            if (exportComplete.Visibility == System.Windows.Visibility.Hidden || exportComplete.Visibility == System.Windows.Visibility.Collapsed)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // A new view replaces the old one on each show, so closeExportComplete hides
                    // the latest instance.
                    exportComplete = new ExportCompleteView();
                    exportComplete.Owner = Application.Current.MainWindow;
                    exportComplete.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    exportComplete.ShowDialog();
                }));


            }
        }

        /// <summary>
        /// The main window is re-enabled immediately, while the hide is queued on the dispatcher.
        /// </summary>
        private void closeExportComplete()
        {
            Application.Current.MainWindow.IsEnabled = true;
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                exportComplete.Visibility = Visibility.Hidden;
            }));
        }

        /// <summary>
        /// Disables the main window and, on the dispatcher, replaces and shows the upgrade popup.
        /// There is no visibility check here, so each event opens a new dialog.
        /// </summary>
        private void showUpgradeAvailable()
        {
            Application.Current.MainWindow.IsEnabled = false;
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                UpgradeAvailable = new UpgradeAvailableView();
                UpgradeAvailable.Owner = Application.Current.MainWindow;
                UpgradeAvailable.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                UpgradeAvailable.ShowDialog();
            }));
        }

        /// <summary>
        /// Re-enables the main window that showUpgradeAvailable disabled, then hides the current
        /// upgrade popup instance.
        /// </summary>
        private void closeUpgradeAvailable()
        {
            Application.Current.MainWindow.IsEnabled = true;
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                UpgradeAvailable.Visibility = Visibility.Hidden;
            }));
        }

        /// <summary>
        /// Counterpart of OpenExportFilePath: re-enables the main window and hides the most recent
        /// file-path popup.
        /// </summary>
        private void CloseExportFilePath()
        {
            Application.Current.MainWindow.IsEnabled = true;
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ExportFilePath.Visibility = Visibility.Hidden;
            }));
        }

        /// <summary>
        /// Works like showUpgradeAvailable: the main window is disabled and a new file-path popup
        /// is shown modally on every event. The string payload is not passed to the view here.
        /// </summary>
        private void OpenExportFilePath(string obj)
        {
            Application.Current.MainWindow.IsEnabled = false;
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ExportFilePath = new ExportFilePathView();
                ExportFilePath.Owner = Application.Current.MainWindow;
                ExportFilePath.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                ExportFilePath.ShowDialog();
            }));
        }



        /// <summary>
        /// Field initializers run at construction even though these two are declared down here, so
        /// both fields are never null before the first open.
        /// </summary>
        MessageBox.Views.UpgradeAvailableView UpgradeAvailable = new MessageBox.Views.UpgradeAvailableView();
        MessageBox.Views.ExportFilePathView ExportFilePath = new MessageBox.Views.ExportFilePathView();
        /// <summary>
        /// Handles TierChangeEvent, including the ones openpassword publishes. Only the three known
        /// level strings are acted on; anything else leaves the user and the configuration
        /// unchanged.
        /// </summary>
        private void tierChange(string level)
        {
            if (level == "Level1" || level == "Level2" || level == "Level3")
            {
                int Tier = 0;
                // For example, "Level3" gives Tier 3: the user is marked logged in, CurrentTier
                // becomes 3, OperatorName becomes "Level3", Tier becomes "3", and
                // UpdateConfiguration receives 3.
                if (level == "Level1") { Tier = 1; }
                if (level == "Level2") { Tier = 2; }
                if (level == "Level3") { Tier = 3; }

                // The user fields and the repository's CurrentTier are set before
                // UpdateConfiguration is called with the same tier number.
                cuser.LoggedIn = true;
                Configdb.CurrentTier = Tier;
                cuser.OperatorName = level;
                cuser.Tier = Tier.ToString();
                Configdb.UpdateConfiguration(Tier, "", "", "", "", "");
            }
        }





    }
}
