/*
 * Backs the connect-device popup, and both of its commands publish closeConnectPopupEvent. Connect
 * first runs a user-initiated scan and closes the popup whatever the outcome. It then clears data
 * and requests a connection when OkToProceed is set, or raises the cable-unplugged prompt when it
 * is not. The aggregator and comms service passed to the constructor are the only state the
 * commands use.
 */
using Prism.Events;

using Prism.Mvvm;




using System.Windows.Input;



using RalviRen.Configuration;



namespace MessageBox.ViewModels

{
    public class ConnectDevicePopUpViewModel : BindableBase
    {
        #region "Local Variables"
        public IEventAggregator ea;
        #endregion

        #region Protected Member

        public RalviRen.Services.Communication.ICommsService CommsService;
        #endregion

        #region Properties

        public ICommand closebtn { get; set; }

        public ICommand connectbtn { get; set; }
        #endregion


        #region Constructor

        public ConnectDevicePopUpViewModel(IEventAggregator earef, RalviRen.Services.Communication.ICommsService commsServiceRef)
        {
            CommsService = commsServiceRef;
            ea = earef;

            closebtn = new Prism.Commands.DelegateCommand(() => {

                ea.GetEvent<RalviRen.Events.closeConnectPopupEvent>().Publish();

            });


            connectbtn = new Prism.Commands.DelegateCommand(() =>
            {

                CommsService.ScanForDevices("true"); //true - this is an user initiated interaction

                // Unlike the other prompts, this one closes before the check, so the popup is gone
                // in both branches.
                ea.GetEvent<RalviRen.Events.closeConnectPopupEvent>().Publish();
                if (CommsService.OkToProceed)
                {
                    ea.GetEvent<RalviRen.Events.ClearDataEvent>().Publish();
                    ea.GetEvent<RalviRen.Events.connectEvent>().Publish();
                    this.RaisePropertyChanged();
                }
                else
                {
                    // Failure goes to the cable-unplugged prompt, whose proceed command runs the
                    // same scan again.
                    ea.GetEvent<RalviRen.Events.showCableUnpluggedEvent>().Publish();
                }

            });
        }
        #endregion
    }
}
