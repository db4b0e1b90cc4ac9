/*
 * Drives the cable-unplugged prompt. The constructor stores the event aggregator and comms
 * service, then builds two commands from them. Close only publishes the close event. Proceed runs
 * a user-initiated scan; if the service then reports OkToProceed, it closes the prompt, clears
 * data and requests a connection, and otherwise it publishes the show event again.
 */
using Prism.Events;

using Prism.Mvvm;




using System.Windows.Input;



using RalviRen.Configuration;



namespace MessageBox.ViewModels

{
    public class CableUnpluggedViewModel : BindableBase
    {
        #region "Local Variables"
        /// <summary>
        /// Shared by both commands and set once in the constructor.
        /// </summary>
        public IEventAggregator ea;
        #endregion

        #region Protected Member

        public RalviRen.Services.Communication.ICommsService CommsService;
        #endregion

        #region Properties
        public ICommand closebtn { get; set; }

        public ICommand proceedbtn { get; set; }
        #endregion


        #region Constructor

        public CableUnpluggedViewModel(IEventAggregator earef, RalviRen.Services.Communication.ICommsService commsServiceRef)
        {
            CommsService = commsServiceRef;
            ea = earef;

            closebtn = new Prism.Commands.DelegateCommand(() =>
            {
                ea.GetEvent<RalviRen.Events.closeCableUnpluggedEvent>().Publish();
            });

            proceedbtn = new Prism.Commands.DelegateCommand(() =>
            {

                CommsService.ScanForDevices("true"); //true - this is an user initiated interaction

                // The flag is read after ScanForDevices returns, so the branch follows the outcome
                // of that scan.
                if (CommsService.OkToProceed)
                {

                    // These three events are published in this order, so the prompt is dismissed
                    // before data is cleared and a connection is requested.
                    ea.GetEvent<RalviRen.Events.closeCableUnpluggedEvent>().Publish();
                    ea.GetEvent<RalviRen.Events.ClearDataEvent>().Publish();
                    ea.GetEvent<RalviRen.Events.connectEvent>().Publish();
                    this.RaisePropertyChanged();
                }
                else
                {
                    // On failure nothing is closed, and the show event is raised while this prompt
                    // is still open.
                    ea.GetEvent<RalviRen.Events.showCableUnpluggedEvent>().Publish();
                }
            });
        }
        #endregion
    }
}
