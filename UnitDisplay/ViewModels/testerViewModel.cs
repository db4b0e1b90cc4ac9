/*
 * Test view model: on each DataUpdateEvent it sets testText to a fixed string and signals Firmware,
 * so the view re-reads cu's smoke adaptor firmware.
 */
using CurrentUnit;
using RalviRen.Events;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;

namespace UnitDisplay.ViewModels
{
    public class testerViewModel : BindableBase
    {

        private string text = "www";

        public IEventAggregator ea;
        public ICurrentUnit cu;

        /// <summary>
        /// Read live on each access, so it changes only when a notification is raised.
        /// </summary>
        public string Firmware { get => cu.smokeAdaptor.Firmware; }
        public string testText { get => text; set => SetProperty(ref text, value); }
        public testerViewModel(ICurrentUnit curef, IEventAggregator earef)
        {
            cu = curef;
            ea = earef;
            ea.GetEvent<DataUpdateEvent>().Subscribe(update);
        }

        public void update()
        {
            testText = "rghf";
            RaisePropertyChanged("Firmware"); 
        }
    }
}
