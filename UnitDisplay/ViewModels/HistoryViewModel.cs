/*
 * Exposes the connected unit's history to the view. Last activation, remote activations, self
 * tests and fault events are read straight from the shared ICurrentUnit, while the historical
 * fault list is rebuilt into a new tier-filtered collection. The constructor subscribes to
 * DataUpdateEvent and TierChangeEvent. On each data update, update rebuilds the fault list and
 * raises change notifications so the view re-reads the pass-through properties, which hold no
 * state of their own. Section visibility combines the self-test count, the user's tier 2
 * visibility and the first fault event's time.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Collections.ObjectModel;
using Prism.Mvvm;
using Prism.Events;
using CurrentUser;
using CurrentUnit;
using RalviRen.Events;


namespace UnitDisplay.ViewModels
{
    public class HistoryViewModel : BindableBase
    {
        public ICurrentUnit cu;
        public IEventAggregator ea;
        public ICurrentUser cuser;

        private ObservableCollection<CurrentUnit.CurrentUnit.DisplayItem> faultList;

        private Visibility _faultspresent = Visibility.Hidden;
        private Visibility selfTestVis = Visibility.Visible;

        public ObservableCollection<CurrentUnit.CurrentUnit.DisplayItem> LastActivation
        {
            get { return cu.DataListLastActivation; }
        }

        public List<FaultEvent> FaultEvents
        {
            get { return cu.Faultevents; }
        }

        public Visibility faultspresent
        {
            get { return _faultspresent; }
            set { SetProperty(ref _faultspresent, value); }
        }

        public Visibility ShowTier2
        {
            get
            {
                return cuser.ShowTier2;
            }
            
        }

        public Visibility SelfTestVis
        {
            get
            {
                // Self tests are shown only when at least one exists and the tier 2 view is
                // visible.
                if (SelfTests.Count > 0 && ShowTier2 == Visibility.Visible)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }


        }

        /// <summary>
        /// Visible only when there are no self tests and the tier 2 view is visible; every other
        /// combination collapses it. For example, a count of 0 with ShowTier2 Hidden gives
        /// Collapsed.
        /// </summary>
        public Visibility SlefTestErrorVis
        {
            get
            {
                if (SelfTests.Count > 0 && ShowTier2 != Visibility.Visible)
                {
                    return Visibility.Collapsed;
                }
                else if (SelfTests.Count == 0 && ShowTier2 == Visibility.Visible)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }


        }


        public bool Tier2Enabled
        {
            get
            {
                // Only Hidden counts as disabled, so a Collapsed ShowTier2 still returns true.
                if (cuser.ShowTier2 == Visibility.Hidden)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }



        public ObservableCollection<CurrentUnit.CurrentUnit.DisplayItem> RemoteActivations
        {
            get { return cu.RemoteActivations; }
        }

        public ObservableCollection<CurrentUnit.CurrentUnit.DisplayItem> SelfTests
        {
            get
            {
                
                return cu.SelfTestEvents;
            }



        }

        /// <summary>
        /// Tier 1 users see only faults whose ErrorString matches one of these entries exactly,
        /// with case counting.
        /// </summary>
        string[] Tier1Alarms = { "Low Battery", "High Impedance", "Hardware Failure", "Degraded Chamber" , "Sensor Fault"};
        

        public ObservableCollection<CurrentUnit.CurrentUnit.DisplayItem> Faultlist
        {
            get { return faultList; }
            set { SetProperty(ref faultList, value); }
        }



        public HistoryViewModel(IEventAggregator earef, ICurrentUnit curef, ICurrentUser cuserref)
        {
            ea = earef;
            cu = curef;
            cuser = cuserref;
            // Both handlers run through the aggregator, so the view model reacts only after these
            // subscriptions exist.
            ea.GetEvent<DataUpdateEvent>().Subscribe(update);
            ea.GetEvent<TierChangeEvent>().Subscribe(updateTierEvent);
            


        }

        

        

        void update()
        {
           
            RaisePropertyChanged("FaultEvents");
            // This replaces Faultlist through its setter, which raises its own change
            // notification.
            SetTierDisplayHistoricalFaults();
            RaisePropertyChanged("SlefTestErrorVis");
            RaisePropertyChanged("FaultEvents");


            RaisePropertyChanged("SelfTestVis");


            //stuff for whether the faults table is visible at all

            if (FaultEvents.Count > 0)
            {
                // A first entry whose time is "No Faults" marks a placeholder rather than real
                // faults. An empty list is also collapsed.
                if (FaultEvents[0].time != "No Faults")

                {
                    faultspresent = Visibility.Visible;
                }
                else
                {

                   faultspresent = Visibility.Collapsed;
                }
            }
            else
            {
               faultspresent = Visibility.Collapsed;
            }


            RaisePropertyChanged("faultspresent");
        }

        void updateTierEvent(string ignore)
        {
            // ShowTier2 and Tier2Enabled are re-raised, and update rebuilds the fault list and the
            // self-test visibilities for the new tier.
            RaisePropertyChanged("ShowTier2");
            RaisePropertyChanged("Tier2Enabled");
            update();
        }

        void SetTierDisplayHistoricalFaults()
        {
            // A fresh collection is built on every call. Tier "3" is shown as tier "2"; any other
            // tier leaves it empty.
            Faultlist = new ObservableCollection<CurrentUnit.CurrentUnit.DisplayItem>();
            foreach (var fault in cu.DataListHistoricalFaults)
            {
                var newfault = new CurrentUnit.CurrentUnit.DisplayItem();
                if (cuser.Tier == "1")
                {

                        if (Array.Exists(Tier1Alarms, element => element == fault.ErrorString))
                        {
                            // PadRight(40) pads the name to at least 40 characters. Tier 1 gets
                            // empty contents, so only the fault name is shown.
                            newfault.Name = fault.ErrorString.PadRight(40);
                            newfault.contents = "";
                            Faultlist.Add(newfault);
                        }



                       
                   
                }
                else if (cuser.Tier == "2" || cuser.Tier == "3")
                { 
                        newfault.Name = fault.ErrorString.PadRight(40);
                        // Tiers 2 and 3 get every fault unfiltered, with the error string repeated as
                        // contents.
                        newfault.contents = fault.ErrorString;
                        Faultlist.Add(newfault);

                }

               
            }
        }


    }
}
