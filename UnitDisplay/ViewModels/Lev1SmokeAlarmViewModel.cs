/*
 * Supplies the alarm's picture, model name and calibration colour to the view, each read on demand
 * from the shared ICurrentUnit. The constructor subscribes ForcePropertyUpdate to DataUpdateEvent.
 */
using System.Linq;
using System.Windows.Controls;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Events;
using RalviRen.Services.Communication;
using CurrentUser;
using RalviRen.Configuration;
        using System;
using System.Windows.Media.Imaging;

using System.Windows.Media;
using CurrentUnit;
using RalviRen.Events;

namespace UnitDisplay.ViewModels
{
    public class Lev1SmokeAlarmViewModel : BindableBase
    {
        public ICurrentUnit cu;
        public IEventAggregator ea;

        public RalviRen.Services.Communication.ICommsService comms;




        public BitmapImage Image
        {
            get { return cu.Image; }
        }

        public SolidColorBrush Cal
        {
            get
            {

                // Any Calibrated text containing "Yes" gives lime green and anything else red. A
                // new brush is created on each read.
                return (cu.StatusData.Calibrated.Contains("Yes")) ? new SolidColorBrush(Colors.LimeGreen) : new SolidColorBrush(Colors.Red);
            }
        }


        public string UnitName
        {
            get
            {
                  // Takes the text before the first comma, then the part after its first '['. For
                  // example, "Unit[XS10,ref" gives "Unit[XS10" and then "XS10".
                  return cu.CurrentUnitstr.Split(',')[0].Split('[')[1];


            }
        }


        public Lev1SmokeAlarmViewModel(ICurrentUnit curef, IEventAggregator earef, ICommsService commsref)
        {

            ea = earef;
            cu = curef;
            comms = commsref;

            ea.GetEvent<DataUpdateEvent>().Subscribe(ForcePropertyUpdate);
        }

        private void ForcePropertyUpdate()
        {
            
        }
    }
}
