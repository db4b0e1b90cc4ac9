/*
 * Holds one unit's readings, calibration values, peaks, alarms, faults and history as bindable
 * state for a view. Each scalar reading is a string that defaults to "0", except BackupPeak, and
 * its setter goes through Prism's SetProperty, which raises PropertyChanged only when the new
 * value differs. The three collections are created up front, so a view can bind to them and items
 * can be added before anything replaces them.
 */
using static CurrentUnit.CurrentUnit;
using Prism.Mvvm;
using System.Collections.ObjectModel;

namespace CurrentUnit
{
    public class CO2Unit : BindableBase ,ICO2type2
    {
        private string temperature = "0";       
        public string Temperature { get => temperature; set => SetProperty(ref temperature, value); }
        /// <summary>
        /// Auto-property without SetProperty, so assigning it never notifies bound views.
        /// </summary>
        public string PreviousReadingTime { get; set; }

        private ObservableCollection<DisplayItem> historicalreadings = new ObservableCollection<DisplayItem>();
        public ObservableCollection<DisplayItem> HistoricalReadings
        {
            get { return historicalreadings; }
            // Unlike the other setters, this one raises the change event on every assignment, even
            // when the same collection instance is assigned again.
            set
            {                
                historicalreadings = value;
                RaisePropertyChanged(nameof(HistoricalReadings));

            }
        }

        private ObservableCollection<LatestAlarm> lastestAlarms = new ObservableCollection<LatestAlarm>();        
        public ObservableCollection<LatestAlarm> LastestAlarms { get => lastestAlarms; set => SetProperty(ref lastestAlarms, value); }
        
        private ObservableCollection<DisplayItem> storedFaults = new ObservableCollection<DisplayItem>();
        public ObservableCollection<DisplayItem> StoredFaults { get => storedFaults; set => SetProperty(ref storedFaults, value); }


        private string battery = "0";
        public string Battery { get => battery; set => SetProperty(ref battery, value); }

        private string rawCO = "0";
        public string RawCO { get => rawCO; set => SetProperty(ref rawCO, value); }

        private string currentCO = "0";
        public string CurrentCO { get => currentCO; set => SetProperty(ref currentCO, value); }

        private string coCalib = "0";
        public string COcalib { get => coCalib; set => SetProperty(ref coCalib, value); }

        private string diodeCalib = "0";
        public string DiodeCalib { get => diodeCalib; set => SetProperty(ref diodeCalib, value); }

        private string todayspeak = "0";
        public string TodaysPeak { get => todayspeak; set => SetProperty(ref todayspeak, value); }

        /// <summary>
        /// Starts at "-1" rather than the "0" used by the other readings, so its initial state is
        /// distinct from a zero value.
        /// </summary>
        private string backupPeak = "-1";
        public string BackupPeak { get => backupPeak; set => SetProperty(ref backupPeak, value); }

    }

}
