/*
 * Backs the press-test-button dialog. Close publishes closePressTestButtonEvent. Unlike the other
 * prompts, connect neither scans nor publishes any event and only raises a property-change
 * notification. Both the event aggregator and the comms service are taken in through the
 * constructor.
 */
using Prism.Events;

using Prism.Mvvm;




using System.Windows.Input;



using RalviRen.Configuration;



namespace MessageBox.ViewModels

{
    public class PressTestButtonViewModel : BindableBase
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

        public PressTestButtonViewModel(IEventAggregator earef, RalviRen.Services.Communication.ICommsService commsServiceRef)
        {
            CommsService = commsServiceRef;
            ea = earef;

            closebtn = new Prism.Commands.DelegateCommand(() =>

            {

                ea.GetEvent<RalviRen.Events.closePressTestButtonEvent>().Publish();

            });


            connectbtn = new Prism.Commands.DelegateCommand(() =>
            {

                // No property name is passed, so the CallerMemberName default of BindableBase
                // supplies the name of the enclosing member, which is the constructor.
                this.RaisePropertyChanged();
            });
        }

        #endregion
    }
}
