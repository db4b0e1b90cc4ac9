/*
 * Runs the shell. The constructor checks for updates, starts a half-second port-scan timer,
 * subscribes to app-wide events, points the logger and XML parser at the configured paths, loads
 * the unit library and shows the home screen. SwitchView puts a new view and view model into
 * ContentControlView for four screen names and ignores any other name. The chosen unit's comms
 * node text steers connecting: "2" connects in temp mode, "5" skips connecting here, and "3" or
 * "5" skip the press-test prompt. Key presses in the shell build a barcode that becomes the shared
 * unit's BatchNo.
 */
using RalviRen.Configuration.Models;
using RalviRen.Configuration.ViewModels;
using RalviRen.Configuration.Views;
using RalviRen.Events;
using RalviRen.Services.Comms.Interfaces;
using RalviRen.Services.Communication;
using RalviRen.Services.Logger;
using RalviRen.Services.Unit;
using RalviRen.Services.WindowsManager;
using RalviRen.Services.xmlParser;
using RalviRen.UpDateService;

using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using test;
using UnitDisplay.ViewModels;
using UnitDisplay.Views;
using Unit = RalviRen.Services.Unit;

namespace Diagnostic_Software.ViewModels
{
    public class MainWindowViewModel : BindableBase
    {
        private string titleBar = "";
        public string TitleBar { get => titleBar; set { SetProperty(ref titleBar, value); RaisePropertyChanged(); } }

        public ICommand TypesPreviewKeyDownCommand { get; set; }
        
        /// <summary>
        /// One-second barcode timeout: barcodeEvent restarts it on each key and its tick empties
        /// the buffer, so only keys typed without a one-second gap end up in the same code.
        /// </summary>
        private DispatcherTimer timeout = new DispatcherTimer() { Interval = new TimeSpan(0, 0, 1), };
        private string barCode = "";
        
        #region ContentControl
        /// <summary>
        /// Bound to the shell's content area. SwitchView puts a new view here each time, so each
        /// screen's own view model starts fresh on every switch.
        /// </summary>
        private FrameworkElement contentControlView;
        public FrameworkElement ContentControlView { get => contentControlView;
            set
            {
                contentControlView = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region Commands/BoundProperties
        public ICommand ShowHelpBtn { get; set; }
        #endregion Commands/BoundProperties
        #region " vars "
        /// <summary>
        /// Port-scan timer: every 500 ms it publishes PortScanEvent with an empty string.
        /// UnitShowOpenStopTimerEvent stops it and UnitShowCloseEvent starts it again.
        /// </summary>
        private DispatcherTimer timer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(500), };


        /// <summary>
        /// the interface that provides access to the logger
        /// </summary>
        public ILogger log;
        /// <summary>
        /// the interface that provides access to the database
        /// </summary>
        public IConfigDatabaseRepo database;
        /// <summary>
        /// the interface that provides access to the language service
        /// </summary>
        public ILanguageService Language;
        /// <summary>
        /// the interface that provides access to the comms service
        /// </summary>
        public ICommsService CommsService;

        public IEventAggregator EventAggregator;
        public IxmlParser XmlParser;
        public ISupportedUnits supportedUnits;
        public CurrentUnit.ICurrentUnit cu;
        public IWindowsManager wm;
        public UnitDisplay.IUnitDisplay UnitDisplay;
        public IComms gen5;
        public CurrentUser.ICurrentUser cuser;
        public IGen5Results gen5results;

        #endregion

        #region " Constructors "
        public MainWindowViewModel(ILogger logref, 
                                   IConfigDatabaseRepo databaseref,
                                   ILanguageService languageServiceRef, 
                                   ICommsService commsServiceRef, 
                                   IEventAggregator eventAggregatorref,
                                   IxmlParser xmlParserref, 
                                   ISupportedUnits supportedUnitsRef, 
                                   IWindowsManager wmref, 
                                   //service singletons used by all
                                   CurrentUnit.ICurrentUnit curef,
                                   CurrentUser.ICurrentUser cuserref,
                                   IComms gen5ref,
                                   IGen5Results gen5resultsref)
        {
            //service singletons,used by all
            gen5 = gen5ref;
            log = logref;
            gen5results = gen5resultsref;
            cu = curef;
            cuser=cuserref;

            database = databaseref;
            Language = languageServiceRef;
            CommsService = commsServiceRef;
            EventAggregator = eventAggregatorref;
            XmlParser = xmlParserref;
            supportedUnits = supportedUnitsRef;
            wm = wmref;

           

      
           // Both are filled inside the update block and read only at the end of the constructor.
           // availableVersion stays a default Version, which prints as "0.0", when no update is
           // found.
           var updateRequired = false;
           var availableVersion = new Version();
             
            // Both checks run while the container resolves this view model during startup, so the
            // shell is not shown until they finish; the service is disposed when the block ends.
            using (UpdateService updateService = new UpdateService(log))
            {
                if (updateService.CheckS3BucketForUpdate())
                {
                    //set update Flag to true
                    updateRequired = true;
                    availableVersion = updateService.GetLatestDownloadableVersion();
                }
                // This check is separate from the bucket check: when the installed version is not
                // OK, the patch runs at once, whether or not an update was found.
                if (!updateService.isVersionOK())
                {
                    //install the patch
                    updateService.RunUpdate();
                }
            }




            timer.Tick += portScanTick;
            timer.Start();
            
            // BeginInvoke queues the switch on the UI thread, so the event may be published from
            // any thread, and the view changes only after the publisher returns.
            EventAggregator.GetEvent<ShowUnitEvent>().Subscribe(() => { 
                Application.Current.Dispatcher.BeginInvoke((Action)(() => { SwitchView("UnitView"); })); });
            
            // Some events get more than one handler. UnitShowCloseEvent restarts the scan timer,
            // makes the main window visible and returns to the home screen; CloseConfigWindow does
            // the last two.
            EventAggregator.GetEvent<UnitShowOpenStopTimerEvent>().Subscribe(()=>stoptimer());
            EventAggregator.GetEvent<TestCompleteEvent>().Subscribe(() => ShowResults());
            EventAggregator.GetEvent<UnitShowCloseEvent>().Subscribe(() => starttimer());
            EventAggregator.GetEvent<UnitShowCloseEvent>().Subscribe(() => showHomeScreen());
            EventAggregator.GetEvent<CloseConfigWindow>().Subscribe(() => showHomeScreen());
            EventAggregator.GetEvent<CloseConfigWindow>().Subscribe(() => SwitchView("HomeScreen"));
            EventAggregator.GetEvent<connectEvent>().Subscribe(() => connection());
            EventAggregator.GetEvent<UnitShowCloseEvent>().Subscribe(() => SwitchView("HomeScreen"));


            EventAggregator.GetEvent<ShutdownEvent>().Subscribe(() => exitCmd());
            EventAggregator.GetEvent<LanguageChangeEvent>().Subscribe(() => UpdatetoolBar());
            EventAggregator.GetEvent<OpenConfigWindowEvent>().Subscribe(() => SwitchView("Config"));
            EventAggregator.GetEvent<ShowHelpEvent>().Subscribe(ShowHelp);
            EventAggregator.GetEvent<ReturnToHomeScreenEvent>().Subscribe(() => ReturnToHomeScreen());
            ShowHelpBtn = new DelegateCommand(() => EventAggregator.GetEvent<ShowHelpEvent>().Publish("Context.html"));
            // The shell window's PreviewKeyDown handler executes this with each key event, so
            // every key pressed anywhere in the window reaches barcodeEvent.
            TypesPreviewKeyDownCommand = new DelegateCommand<KeyEventArgs>(barcodeEvent);
            timeout.Tick += timoutTickEvent;
            //setup viewmodel

            cuser.Tier=database.CurrentTier.ToString();

            // The log path is set before the first entry so that "started" goes to the configured
            // location, and the parser path is set before LoadSupportedUnits reads the library.
            log.Path = database.LogPath;
            log.Information("started");
            XmlParser.Path = database.LibraryPath;

   
            Language = new LanguageService(database, log,cuser, EventAggregator);


            //i need to get a list of available units,so i can set the current unit property
            CommsService.ScanForDevices("");
            log.Information("comms scan started");
            XmlParser.LoadSupportedUnits();
            log.Information("xml files loaded");
            // Lists every library key, while the home screen shows only enabled models, so this
            // list can hold models the operator cannot pick.
            CommsService.AvailableUnits = new System.Collections.ObjectModel.ObservableCollection<string>(supportedUnits.SupportedUnit.Keys);

            //ViewModelNavigation
            SwitchView("HomeScreen");
            UpdatetoolBar();
            if (updateRequired && database.SkipUpdate != availableVersion.ToString())
            {
                EventAggregator.GetEvent<showUpgradeAvailableEvent>().Publish();
            }
        }

        private void ReturnToHomeScreen()
        {
            this.SwitchView("HomeScreen");
        }

        #endregion
        #region " EventAggregator Methods"
        /// <summary>
        /// The unit-screen switch runs first, so any view model it creates already exists when
        /// DataUpdateEvent is published.
        /// </summary>
        private void ShowResults()
        {
            SwitchView("UnitView");
            EventAggregator.GetEvent<DataUpdateEvent>().Publish();
        }
        private void portScanTick(object sender ,EventArgs  arg)
        {
            EventAggregator.GetEvent<PortScanEvent>().Publish("");
        }
        private void stoptimer()
        {
            timer.Stop();
        }
        private void starttimer()
        {
            timer.Start();
        }
        /// <summary>
        /// Only makes the main window visible; the change of screen on close comes from a separate
        /// SwitchView subscription.
        /// </summary>
        private void showHomeScreen()
        {
            Application.Current.MainWindow.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Mock mode only requests data. Otherwise, comms node "2" connects in temp mode and any
        /// value but "5" connects normally. On success the test-button step runs and data is
        /// requested; on failure only an error is logged. Node "5" requests data without
        /// connecting. Any exception, including one from a null CurrentUnitMap, opens the COM port
        /// popup.
        /// </summary>
        private void connection()
        {
            bool tempMode=false;
            try
            {
                if (CommsService.useMockData == true)
                {
                    EventAggregator.GetEvent<GetDataEvent>().Publish();
                    return;
                }

                if (cu.CurrentUnitMap.comms_node.InnerText == "2") { tempMode = true; }
                else if(cu.CurrentUnitMap.comms_node.InnerText == "5") { EventAggregator.GetEvent<GetDataEvent>().Publish();  }
                // Example: node "3" leaves tempMode false and calls Connect(false). Node "5" has
                // already published GetDataEvent above and skips this block.
                if (cu.CurrentUnitMap.comms_node.InnerText != "5") {
                    if (CommsService.Connect(tempMode)==true)
                    {
                        SwitchView("TestButton");
                        EventAggregator.GetEvent<GetDataEvent>().Publish();
                    }
                    else
                    {
                        log.Error("MainWindowViewModel connection method: failed to establish comms");
                    }
                }


            }

            catch(Exception ex)
            {
                //try to spawn comport selection window,
               
                EventAggregator.GetEvent<ShowComPortPopupEvent>().Publish();
                log.Error("unable to connect, ControlPanelViewModel ->connection, Exception :" + ex.Message);
            

            }
        }
        /// <summary>
        /// Empties both port buffers and closes the port only when it is open, then disposes it and
        /// shuts down. Any exception, such as one from a null SelectedPort, is logged, and the
        /// application still shuts down.
        /// </summary>
        private void exitCmd()
        {
            try
            {
                if (CommsService.SelectedPort.IsOpen)
                {
                    CommsService.SelectedPort.DiscardOutBuffer();
                    CommsService.SelectedPort.DiscardInBuffer();
                    CommsService.SelectedPort.Close();
                }
                CommsService.SelectedPort.Dispose();
                Application.Current.Shutdown();
            }
            catch (Exception ex)
            {
                log.Error("Trouble shutting down, Excception :" + ex.Message);
                Application.Current.Shutdown();
            }


        }
        #endregion
        #region Viewhandling
        /// <summary>
        /// An unknown name matches no case and leaves the current screen unchanged.
        /// </summary>
        public void SwitchView(string switchView) {
            switch (switchView)
            {
                // The home screen always drops the connection first, then gets a new
                // AvailableUnitsViewModel, so no earlier selection is shown.
                case "HomeScreen":
                    CommsService.Disconnect();
                    
                    ContentControlView = new Views.AvailableUnitsView();
                    ContentControlView.DataContext = new AvailableUnitsViewModel(CommsService, log, supportedUnits, cu,
                                                                                  EventAggregator,database);
                    break;

                // Stops the port-scan timer through UnitShowOpenStopTimerEvent. Node values "3"
                // and "5" skip the press-test prompt; any other value shows it. The screen itself
                // is not changed here.
                case "TestButton":
                    EventAggregator.GetEvent<UnitShowOpenStopTimerEvent>().Publish();
                    if (cu.CurrentUnitMap.comms_node.InnerText !="3" && cu.CurrentUnitMap.comms_node.InnerText != "5")
                    {
                        EventAggregator.GetEvent<openPressTestButtonEvent>().Publish();
                    }
                    break;

                // Connects again, in temp mode for node "2", and shows the unit screen on success.
                // Mock mode and node "5" show it even when Connect returns false, and only that
                // branch stops the scan timer; Connect still runs first in mock mode. If neither
                // holds, the screen stays as it was.
                case "UnitView":
                    bool iTempMode = false;
                    if (cu.CurrentUnitMap.comms_node.InnerText == "2") { iTempMode = true; }

                    if (CommsService.Connect(iTempMode) == true)
                    {
                       
                        ContentControlView = new UnitDisplay.Views.MainWindow();
                        ContentControlView.DataContext = new UnitViewModel(EventAggregator,  CommsService,cu,supportedUnits,cuser,gen5,gen5results,log);
                    }
                    else if (CommsService.useMockData || cu.CurrentUnitMap.comms_node.InnerText=="5")
                    {
                        
                        ContentControlView = new UnitDisplay.Views.MainWindow();
                        ContentControlView.DataContext = new UnitViewModel(EventAggregator, CommsService, cu,
                                                                           supportedUnits,cuser,gen5,gen5results,log);
                        
                        EventAggregator.GetEvent<UnitShowOpenStopTimerEvent>().Publish();
                    }

                    break;

                case "Config":
                    ContentControlView = new RalviRen.Configuration.Views.MainWindow();
                    ContentControlView.DataContext = new RalviRen.Configuration.ViewModels.MainWindowViewModel(EventAggregator, database, log,cuser);
                    break;

            }
        }
        #endregion
        #region " Help"
        /// <summary>
        /// Picks a help PDF under Library by database.Language. en-Gb, de-DE, fr-FR and nl-NL each
        /// have a file, and any other value keeps the English default set first.
        /// </summary>
        public void ShowHelp(string helpContext)
        {
            var pathToFile = string.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory, "Library\\DiagnosticsAppHelp-en-Gb.pdf");
            switch (database.Language)
            {
                case "en-Gb":
                    pathToFile = string.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory, "Library\\DiagnosticsAppHelp-en-Gb.pdf");
                    break;
                    
                case "de-DE":
                    pathToFile = string.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory, "Library\\DiagnosticsAppHelp-de-De.pdf");
                    break;

                case "fr-FR":
                    pathToFile = string.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory, "Library\\DiagnosticsAppHelp-fr-Fr.pdf");
                    break;

                case "nl-NL":
                    pathToFile = string.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory, "Library\\DiagnosticsAppHelp-nl-Nl.pdf");
                    break;
            }
            Process.Start(pathToFile);

        }
        #endregion
        #region " BarCode"
        /// <summary>
        /// Appends key names, not characters, so digit keys arrive as "D0" to "D9". Space and
        /// Return are skipped. A real letter D in a code is removed along with those prefixes.
        /// </summary>
        private void barcodeEvent(KeyEventArgs e)
        {
            // each key restarts the one-second timeout, so only a pause clears the buffer
            timeout.Stop();
            timeout.Start();
            if (e != null)
            {
                var key = e.Key;
                if (key != System.Windows.Input.Key.Space && key != System.Windows.Input.Key.Return)
                {
                    barCode += key;
                }
                // Example: keys 1 to 8 build "D1D2D3D4D5D6D7D8", which is 16 characters, so
                // removing every "D" gives BatchNo "12345678" and the buffer starts again empty.
                if (barCode.Length >= 16)
                {
                    barCode = barCode.Replace("D", "");
                    cu.BatchNo = barCode;
                    RaisePropertyChanged("BatchNo");
                    barCode = string.Empty;
                }
            }
        }
        private void timoutTickEvent(object sender, EventArgs args)
        {
            timeout.Stop();
            barCode = string.Empty;
           
        }
        #endregion

        #region Config
        
        string[] GetVersion()
        {
            // Get the version
            Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            return version.ToString().Split('.');
        }

        /// <summary>
        /// FindResource throws when "DeviceDiag" is missing from the application resources. This
        /// runs again on LanguageChangeEvent so the title follows the loaded language text, for
        /// example "&lt;DeviceDiag text&gt; Ver: 1.4.2".
        /// </summary>
        private void UpdatetoolBar()
        {
            var title = Application.Current.FindResource("DeviceDiag");
            var versionParts = GetVersion();
            TitleBar = title.ToString() + " " + "Ver" + ": " + versionParts[0] + "." + versionParts[1] + "." + versionParts[2];
           
        }

 
        #endregion
    }
}
