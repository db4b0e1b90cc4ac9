/*
 * Backs a control panel with commands for choosing the language and the access tier, and for
 * configuration, help, close and shutdown, all built in the constructor over injected services.
 * The language and tier commands keep groups of check flags, load strings or set the tier on the
 * configuration repository, persist the choice through UpdateConfiguration, and publish events on
 * the shared event aggregator. The tier visibility properties raise no change notification. The
 * view sees them only when DataUpdateEvent fires, because the update handler subscribed to that
 * event announces them. The constructor reads the current user and the configuration once, so both
 * must be ready when it runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Events;
using RalviRen.Services.Logger;
using RalviRen.Services.Communication;
using RalviRen.Events;
using test;


using CurrentUser;
using RalviRen.Configuration.Models;

namespace UIUsercontrols.ViewModels
{
    public class ControlPanelViewModel : BindableBase
    {
        public ICommand engBtn { get; set; }

        public ILogger Log;
        public ICurrentUser cuser;
        public IEventAggregator ea;
        public ICommsService comms;
        public ILanguageService lang;
        public IConfigDatabaseRepo cfgdatabase;

        public ICommand LangEnglish { get; set; }
        public ICommand LangFrench { get; set; }
        public ICommand LangGerman { get; set; }
        public ICommand LangDutch { get; set; }
        public ICommand Setlev1 { get; set; }
        public ICommand Setlev2 { get; set; }
        public ICommand Setlev3 { get; set; }

        public ICommand exitBtn { get; set; }
        public ICommand closeBtn { get; set; }
        public ICommand HelpBtn { get; set; }


        /// <summary>
        /// Starts at 99 rather than at a list index. The setter raises PropertyChanged on every
        /// assignment, even an unchanged one, unlike the SetProperty-based flags below.
        /// </summary>
        private int currentSelectedPortIndex = 99;

        /// <summary>
        /// The language commands clear all four of these flags before setting one. At construction,
        /// setLanguageChecked sets a flag only for the four culture codes it recognises.
        /// </summary>
        private bool engChecked = false;
        private bool frChecked = false;
        private bool deChecked = false;
        private bool neChecked = false;

        /// <summary>
        /// Tier flags follow the same clear-then-set pattern through Clearlev. An unrecognised
        /// cuser.Tier leaves all three false.
        /// </summary>
        private bool lev1Checked = false;
        private bool lev2Checked = false;
        private bool lev3Checked = false;




        public int CurrentSelectedPortIndex
        {
            get => currentSelectedPortIndex;
            set
            {
                currentSelectedPortIndex = value;
                RaisePropertyChanged("CurrentSelectedPortIndex");
            }
        }

        public bool EngChecked
        {
            get => engChecked;
            set
            {
                // SetProperty assigns and raises PropertyChanged only when the value differs, so
                // clearing a flag that is already false raises nothing.
                SetProperty(ref engChecked, value);

            }
        }

        public bool FRChecked
        {
            get => frChecked;
            set
            {
                SetProperty(ref frChecked, value);
            }
        }
        public bool DEChecked
        {
            get => deChecked;
            set
            {
                SetProperty(ref deChecked, value);
            }
        }
        public bool NEChecked
        {
            get => neChecked;
            set
            {
                SetProperty(ref neChecked, value);
            }
        }

        public bool Lev1Checked
        {
            get => lev1Checked;
            set
            {
                SetProperty(ref lev1Checked, value);

            }
        }

        public bool Lev2Checked
        {
            get => lev2Checked;
            set
            {
                SetProperty(ref lev2Checked, value);

            }
        }

        public bool Lev3Checked
        {
            get => lev3Checked;
            set
            {
                SetProperty(ref lev3Checked, value);

            }
        }     

        /// <summary>
        /// Exposes the injected user and has no setter. updateData raises its notification on
        /// DataUpdateEvent so bindings re-read the same object's members.
        /// </summary>
        public ICurrentUser Currentuser
        {
            get
            {
                return cuser;
            }
        }

        /// <summary>
        /// While unassigned, these hold default(Visibility), which is Visible. So a CurrentTier
        /// outside 1 to 3 leaves both tier groups shown.
        /// </summary>
        Visibility showTier2;
        Visibility showTier3;
        Visibility tier3visible;

        public Visibility ShowTier2
        {
            get
            {
                return showTier2;
            }
            // Raises no notification. The view gets a new value only after update runs on
            // DataUpdateEvent, which each tier command publishes as its last step.
            set
            {
                showTier2 = value;
            }
        }

        public Visibility ShowTier3
        {
            get
            {
                return showTier3;
            }
            set
            {
                showTier3 = value;
            }
        }

        public Visibility Tier3visible
        {
            get
            {
                return tier3visible;
            }
            // Set only in the constructor and never announced, so it reflects the user domain as
            // it was at construction.
            set
            {
                tier3visible = value;
            }
        }

        /// <summary>
        /// Holds the same reference as cuser and is assigned once, in the constructor.
        /// </summary>
        public ICurrentUser cuserprop { get; set; }

        public ControlPanelViewModel(ILogger logref,
            ICommsService commsref,
                    IEventAggregator earef,
                                   ILanguageService langref,
                                          ICurrentUser cuserref, IConfigDatabaseRepo cfgDatabaseReporef)
        {
            Log = logref;

            comms = commsref;

            ea = earef;

            lang = langref;

            cuser = cuserref;

            cuserprop = cuser;

            cfgdatabase = cfgDatabaseReporef;


            // Both calls run before any command exists and read the user object, so cuser must be
            // non-null here. They only set flags, and values they do not match leave every flag
            // unchecked.
            saetTierChecked();

            setLanguageChecked();

            //read tier setting from database and display the buttons accordingly
            if (cfgdatabase.CurrentTier == 1)
            {
                // Tier 1 hides both groups. A CurrentTier of 2 shows tier 2 and hides tier 3, and
                // a tier of 3 shows both.
                ShowTier2 = Visibility.Collapsed;
                ShowTier3 = Visibility.Collapsed;
            }
            else if (cfgdatabase.CurrentTier == 2)
            {
                ShowTier2 = Visibility.Visible;
                ShowTier3 = Visibility.Collapsed;
            }
            else if (cfgdatabase.CurrentTier == 3)
            {
                ShowTier2 = Visibility.Visible;
                ShowTier3 = Visibility.Visible;
            }


            // The comparison is exact and case-sensitive. Any other domain string, including a
            // differently cased one, collapses the tier 3 element.
            if (cuser.UserDomain == "RALVIREN")
            {
                Tier3visible = Visibility.Visible;
            }
            else
            {
                Tier3visible = Visibility.Collapsed;
            }

            engBtn = new DelegateCommand(() => ea.GetEvent<OpenConfigWindowEvent>().Publish());

            // DataUpdateEvent gets two handlers in this class: update refreshes the tier
            // visibilities, and updateData, subscribed at the end of the constructor, refreshes
            // Currentuser.
            ea.GetEvent<DataUpdateEvent>().Subscribe(update);

            // Each language command runs the same steps in order. It clears the flags, sets one,
            // and loads the string resources for the culture. It then publishes
            // LanguageChangeEvent so listeners re-read their strings. Finally it persists the
            // choice, passing 0 as the first argument with the culture code and empty strings for
            // the other fields.
            LangEnglish = new DelegateCommand(() =>
            {
                ClearLanguageChecked();

                EngChecked = true;

                lang.LoadStringResource("en-GB");

                ea.GetEvent<LanguageChangeEvent>().Publish();

                cfgdatabase.UpdateConfiguration(0, "en-GB", "", "", "", "");

            });

            LangFrench = new DelegateCommand(() =>
            {
                ClearLanguageChecked();

                FRChecked = true;

                lang.LoadStringResource("fr-FR");

                ea.GetEvent<LanguageChangeEvent>().Publish();

                cfgdatabase.UpdateConfiguration(0, "fr-FR", "", "", "", "");
            });

            LangGerman = new DelegateCommand(() =>
            {
                ClearLanguageChecked();

                DEChecked = true;

                lang.LoadStringResource("de-DE");

                ea.GetEvent<LanguageChangeEvent>().Publish();

                cfgdatabase.UpdateConfiguration(0, "de-DE", "", "", "", "");

            });

            LangDutch = new DelegateCommand(() =>
            {
                ClearLanguageChecked();

                NEChecked = true;

                lang.LoadStringResource("nl-NL");

                ea.GetEvent<LanguageChangeEvent>().Publish();

                cfgdatabase.UpdateConfiguration(0, "nl-NL", "", "", "", "");

            });

            // Each tier command clears the flags, sets one, and sets CurrentTier. It persists the
            // tier with the tier number as the first argument and empty strings elsewhere. It
            // publishes OpenPasswordWindowEvent with a level name and sets the visibilities. Last,
            // it publishes DataUpdateEvent so update announces them. This command publishes the
            // password event before saving, while tiers 2 and 3 save first.
            Setlev1 = new DelegateCommand(() =>
            {

                Clearlev();

                Lev1Checked = true;

                ea.GetEvent<OpenPasswordWindowEvent>().Publish("Level1");

                //save tier setting to database
       
                cfgdatabase.CurrentTier = 1;
                cfgdatabase.UpdateConfiguration(1, "", "", "", "", "");
              
                                

                //update to hide tiers 2 and 3
                ShowTier2 = Visibility.Collapsed;
                ShowTier3 = Visibility.Collapsed;

                // Without this publish the visibility change above would not reach the view, since
                // ShowTier2 and ShowTier3 raise no notification themselves.
                ea.GetEvent<DataUpdateEvent>().Publish();

            });

            Setlev2 = new DelegateCommand(() =>
            {

                Clearlev();

                Lev2Checked = true;

                //save tier setting to database
               
                cfgdatabase.CurrentTier = 2;
                cfgdatabase.UpdateConfiguration(2, "", "", "", "", "");


                ea.GetEvent<OpenPasswordWindowEvent>().Publish("Level2");

                //update to hide and view tiers
                ShowTier2 = Visibility.Visible;
                ShowTier3 = Visibility.Collapsed;

                ea.GetEvent<DataUpdateEvent>().Publish();
            });

            Setlev3 = new DelegateCommand(() =>
            {

                Clearlev();

                Lev3Checked = true;

                //save tier setting to database
             
                cfgdatabase.CurrentTier = 3;
                cfgdatabase.UpdateConfiguration(3, "", "", "", "", "");

                ea.GetEvent<OpenPasswordWindowEvent>().Publish("Level3");

                //update to hide and view tiers
                ShowTier2 = Visibility.Visible;
                ShowTier3 = Visibility.Visible;


                ea.GetEvent<DataUpdateEvent>().Publish();
            });


            closeBtn = new DelegateCommand(closeCmd);

            // HelpBtn publishes a single-space string as its payload, while exitBtn publishes
            // ShutdownEvent with no payload.
            HelpBtn = new DelegateCommand(() => ea.GetEvent<ShowHelpEvent>().Publish(" "));
            exitBtn = new DelegateCommand(() => ea.GetEvent<ShutdownEvent>().Publish());

            ea.GetEvent<DataUpdateEvent>().Subscribe(updateData);
        }

        /// <summary>
        /// Sets CmdInProgress on the shared comms service before publishing, so the flag is already
        /// true when UnitShowCloseEvent is published. Nothing in this class resets it.
        /// </summary>
        private void closeCmd()
        {
            comms.CmdInProgress = true;
            ea.GetEvent<UnitShowCloseEvent>().Publish();
        }

        /// <summary>
        /// Called before one flag is set, so the language commands leave only the chosen language
        /// checked.
        /// </summary>
        private void ClearLanguageChecked()
        {

            EngChecked = false;
            FRChecked = false;
            DEChecked = false;
            NEChecked = false;
        }

        private void Clearlev()
        {

            Lev1Checked = false;
            Lev2Checked = false;
            Lev3Checked = false;

        }

        /// <summary>
        /// Raises the notification for Currentuser without changing it, so bound views re-read the
        /// current user's values.
        /// </summary>
        private void updateData()
        {
            RaisePropertyChanged("Currentuser");
        }

        /// <summary>
        /// Tier is compared as a string. "2" selects Lev2Checked, while "2" with surrounding
        /// spaces, or any other text, matches no case and leaves the flags as they were.
        /// </summary>
        private void saetTierChecked()
        {

            switch (cuser.Tier)
            {
                case "1":
                    Lev1Checked = true;
                    break;
                case "2":
                    Lev2Checked = true;
                    break;
                case "3":
                    Lev3Checked = true;
                    break;

            }

        }

        /// <summary>
        /// Matches only the four culture codes the language commands use. For example, "en-US" sets
        /// no flag.
        /// </summary>
        private void setLanguageChecked()
        {

            switch (cuser.Language)
            {
                case "en-GB":
                    EngChecked = true;
                    break;
                case "fr-FR":
                    FRChecked = true;
                    break;
                case "de-DE":
                    DEChecked = true;
                    break;
                case "nl-NL":
                    NEChecked = true;
                    break;
            }
        }

        /// <summary>
        /// Announces the tier visibilities that were set without notification. It runs on every
        /// DataUpdateEvent, including the ones the tier commands publish.
        /// </summary>
        private void update()
        {
            RaisePropertyChanged("ShowTier2");
            RaisePropertyChanged("ShowTier3");
            
        }

    }
}
