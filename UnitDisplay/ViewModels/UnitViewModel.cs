/*
 * Backs a screen that, on construction, reads the unit's communication type from the current
 * unit's map and places a matching test view, with its own new view model, in ContentControlView.
 * Key presses routed through TypesPreviewKeyDownCommand build up a text buffer. A one-second
 * DispatcherTimer empties that buffer when typing pauses. Once the buffer reaches 16 characters,
 * it is turned into the batch number on the shared current unit. The export command only publishes
 * an event, and setUnitDisplayError places text in the bound ErrorMessage.
 */
using CurrentUnit;
using static RalviRen.Services.Communication.Commands;
using RalviRen.Services.Unit;
using RalviRen.Services.Communication;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using RalviRen.Services.Comms.Interfaces;
using RalviRen.Services.Comms.ViewModels;
using RalviRen.Services.Comms.Views;
using Prism.Commands;
using CurrentUser;
using RalviRen.Services.Logger;
using UnitDisplay.Views;

namespace UnitDisplay.ViewModels
{
    public class UnitViewModel : BindableBase, IUnitDisplay
    {
        /// <summary>
        /// ContentControlView and TestResultView both read and write this one field, and both
        /// setters raise the notification under the ContentControlView name.
        /// </summary>
        private FrameworkElement contentControlView;

        public FrameworkElement ContentControlView
        {
            get => contentControlView;
            set
            {
                contentControlView = value;
                RaisePropertyChanged("ContentControlView");
            }
        }
        public FrameworkElement TestResultView
        {
            get => contentControlView;
            set
            {
                contentControlView = value;
                RaisePropertyChanged("ContentControlView");
            }
        }
        
        public ICommand TypesPreviewKeyDownCommand { get; set; }

        /// <summary>
        /// Its Tick runs on the UI thread, and barcodeEvent restarts it on every key, so it fires
        /// only after a full second with no keystrokes.
        /// </summary>
        private DispatcherTimer timeout = new DispatcherTimer() { Interval = new TimeSpan(0, 0, 1) };
        /// <summary>
        /// Holds Key enum names from successive keystrokes until 16 characters are collected or the
        /// timer clears them.
        /// </summary>
        private string barCode = "";
        private string _title = "Unit";

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        private IEventAggregator ea;
        public IGen5Results gen5results;
        public ICurrentUser cuser;
        public ICurrentUnit cunit;
        public ILogger log;

        public DelegateCommand ExportBtn { get; set; }

        public ICurrentUnit cu { get; set; }

        public ICommsService comms { get; set; }

        public ISupportedUnits su { get; set; }

        private List<Cmds> cmdList = new List<Cmds>();
        public List<Cmds> CmdList
        {
            get => Enum.GetValues(typeof(Cmds)).Cast<Cmds>().ToList();
            set
            {
                cmdList = value;
                RaisePropertyChanged("CmdList");
            }
        }
        private string selectedItem = "";
        public string SelectedItem
        {
            get => selectedItem;
            set
            {
                selectedItem = value;
                RaisePropertyChanged("SelectedItem");
            }
        }

        private string errorMessage = "";
        public string ErrorMessage
        {
            get => errorMessage;
            set
            {
                errorMessage = value;
                RaisePropertyChanged("ErrorMessage");
            }
        }

        /// <summary>
        /// cu, ea, comms, cuser, log and gen5results must be assigned before SwitchViewUnit runs,
        /// because it reads cu.CurrentUnitMap and passes these references to the child view model
        /// it creates.
        /// </summary>
        public UnitViewModel(IEventAggregator earef, ICommsService commsref, ICurrentUnit curef, ISupportedUnits suref,
        ICurrentUser cuserref,
        IComms gen5ref,
        IGen5Results gen5resultsref,
        ILogger logref)
        {
            ea = earef;
            su = suref;
            cuser = cuserref;
            gen5results = gen5resultsref;
            comms = commsref;
            ExportBtn = new DelegateCommand(ExportCmd);
            cu = curef;
            log = logref;
            TypesPreviewKeyDownCommand = new DelegateCommand<KeyEventArgs>(barcodeEvent);
            timeout.Tick += timoutTickEvent;
            SwitchViewUnit();
        }

        /// <summary>
        /// Publishes ShowExportEvent with no payload; the export itself is left to the event's
        /// subscribers.
        /// </summary>
        public void ExportCmd()
        {
            ea.GetEvent<RalviRen.Events.ShowExportEvent>().Publish();
        }

        public void setUnitDisplayError(string message)
        {
            ErrorMessage = message;
        }

        /// <summary>
        /// Will Change The View Depending On Comm Type.
        /// </summary>
        private void SwitchViewUnit()
        {
            // The node text is compared as a string, so "1" to "5" select a view, while any other
            // text, including empty, falls to the default Lev2SmokeAlarmView. Only case "5" hands
            // over gen5results instead of the comms service.
            switch (cu.CurrentUnitMap.comms_node.InnerText)
            {
                case "1":
                    {
                        ContentControlView = new Lev1SmokeAlarmView();
                        ContentControlView.DataContext = new Lev2SmokeAlarmViewModel(cu, ea, comms, cuser, log);
                        break;
                    }
                case "2":
                    {
                        ContentControlView = new COunitView();
                        ContentControlView.DataContext = new COunitViewModel(cu, ea, comms, cuser, log);
                        break;
                    }
                case "3":
                    {
                        ContentControlView = new Lev2SmokeAlarmView();
                        ContentControlView.DataContext = new Lev2SmokeAlarmViewModel(cu, ea, comms, cuser, log);
                        break;
                    }
                case "4":
                    {
                        ContentControlView = new SmokeOnBaseTestView();
                        ContentControlView.DataContext = new SmokeOnBaseTestViewModel(cu, ea, comms, cuser, log);
                        break;
                    }
                case "5":
                    {
                        ContentControlView = new Gen5View();
                        ContentControlView.DataContext = new Gen5ViewModel(gen5results, ea, cuser, cu, log);
                        break;
                    }
                default:
                    {
                        ContentControlView = new Lev2SmokeAlarmView();
                        ContentControlView.DataContext = new Lev2SmokeAlarmViewModel(cu, ea, comms, cuser, log);
                        break;
                    }
            }
        }


        private void barcodeEvent(KeyEventArgs e)
        {
            // Stopping and then starting resets the interval, so the timer measures the gap since
            // the latest key rather than since the first one.
            timeout.Stop();
            timeout.Start();
            Key thisKey = e.Key;

            // Space and Return add nothing to the buffer, but they still restart the timer and
            // still reach the length check below.
            if (thisKey != Key.Space && thisKey != Key.Return)
            {
                // Key.ToString returns the enum name, and the top-row digit keys are named D0 to
                // D9, so each digit adds two characters.
                barCode += thisKey.ToString();
            }

            // For example, scanning 12345678 builds "D1D2D3D4D5D6D7D8", which is 16 characters.
            // Removing every "D" leaves "12345678", which is stored as BatchNo before the buffer
            // is emptied for the next scan.
            if (barCode.Length >= 16)
            {
                barCode = barCode.Replace("D", "");
                cu.BatchNo = barCode;
                RaisePropertyChanged("BatchNo");
                barCode = string.Empty;
            }
        }

        /// <summary>
        /// This runs one second after the last key. It stops the timer so the tick does not repeat,
        /// and it discards any partial scan.
        /// </summary>
        private void timoutTickEvent(Object sender, EventArgs args)
        {
            timeout.Stop();
            barCode = string.Empty;
        }
    }
}
