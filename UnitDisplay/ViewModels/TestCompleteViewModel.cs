/*
 * Turns the result of a unit test into a green or red status icon and a localized fault-count
 * summary. Each TestCompleteEvent runs updateproperties, which picks a branch from the unit map's
 * comms_node value. A value of "4" counts four smokeAdaptor hour fields. Values other than "4" or
 * "5" read the fault event at faultIndex from cu.Faultevents. A value of "5" rebuilds the
 * gen5results lists through MergeFaultCodeAndTime, which decodes each fault word with
 * ConvertFaultGen5. An exception or an empty summary publishes the close, return-home and
 * com-port-popup events, which leaves this screen.
 */
using CurrentUnit;
using RalviRen.Events;
using RalviRen.Services.Communication;
using RalviRen.Services.Comms.Classes;
using RalviRen.Services.Comms.Interfaces;
using RalviRen.Services.Logger;
using RalviRen.Services.Unit;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace UnitDisplay.ViewModels
{
	public class TestCompleteViewModel : BindableBase
	{
		private ICurrentUnit cu;
		private IGen5Results gen5results;
		private IUnit unit;
		private IEventAggregator ea;
		private RalviRen.Services.Logger.ILogger log;
		private Conversion conversion;

		public ICommand CompleteCmd { get; set; }
		public ICurrentUnit cunit { get => cu; }
		public bool LowBattery { get => lowBattery; set => SetProperty(ref lowBattery, value); }
		public string Icon { get => icon; set => SetProperty(ref icon, value); }
		public string IconColour { get => iconColour; set => SetProperty(ref iconColour, value); }
		public string FaultSummaryText { get => faultSummaryText; set => SetProperty(ref faultSummaryText, value); }
		/// <summary>
		/// Takes the text after the first '[' in the first comma field of CurrentUnitstr, so
		/// "x[Model,y" gives "Model", and an empty string gives "None".
		/// </summary>
		public string UnitName
		{
			get
			{
				if (cu.CurrentUnitstr.Length > 0)
				{
					return  cu.CurrentUnitstr.Split(',')[0].Split('[')[1];
				}
				else
                {
                    return "None";
                }
			}
		}
		public bool CurrentStatus { get => currentStatus; set => SetProperty(ref currentStatus, value); }
		public System.Windows.Media.Brush ResultColour { get => resultsColour; set => SetProperty(ref resultsColour, value); }
		public int faultSummary
        {
			get
			{
				return _faultSummary;
            }
			set
            {
				SetProperty(ref _faultSummary, value);
            }
        }
		/// <summary>
		/// Colour and icon pairs that ChangeStatusIcon copies into IconColour and Icon. The
		/// defaults below start the view on the green, ok pair.
		/// </summary>
		private string red = "#D2222D";
		private string amber = "#FFBF00";
		private string green = "#238823";
		private string ok = "CheckCircle";
		private string warning = "Warning";
		private string err = "TimesCircle";
		private bool lowBattery = false;
		private string icon = "CheckCircle";
		private string iconColour = "#238823";
		private string faultSummaryText = "";
		private bool currentStatus = false;
		private System.Windows.Media.Brush resultsColour = Brushes.Gray;
		private int _faultSummary = 0;
		/// <summary>
		/// Subscribes to TestCompleteEvent and DataUpdateEvent once, at construction, so every
		/// later test completion reruns updateproperties on this same instance.
		/// </summary>
		public TestCompleteViewModel(ICurrentUnit curef, IEventAggregator earef, IUnit unitref, IGen5Results gen5resutlsref, ILogger logref)
		{
			ea = earef;
			cu = curef;
			unit = unitref;
			gen5results = gen5resutlsref;
			log = logref;
			conversion = new Conversion(cu, log);
			// Leaving the screen is left to whichever subscriber handles CloseTestCompleteEvent.
			// The command only publishes that event.
			CompleteCmd = new DelegateCommand(() => ea.GetEvent<CloseTestCompleteEvent>().Publish());
			
			ea.GetEvent<TestCompleteEvent>().Subscribe(updateproperties);
			ea.GetEvent<DataUpdateEvent>().Subscribe(UpdateData);
		}

		private void updateproperties()
		{
			try
			{
				// Publishes DataUpdateEvent first, so this view model and other subscribers
				// re-read the unit data before the summary is rebuilt.
				ea.GetEvent<DataUpdateEvent>().Publish();
				// Resets the icon to green, so red from an earlier test does not carry over before
				// this test's faults are counted.
				ChangeStatusIcon("Green");
				if (cu.CurrentUnitMap.comms_node.InnerText == "4") //revA devices
				{
					// faultSummary lives on between tests, so it is zeroed here. Each hour field
					// then adds one when its Name is non-empty and is not "No Fault". For example,
					// one field with another name and three that are empty or "No Fault" give 1, a
					// red icon and the singular text.
					faultSummary = 0;
					if (cu.smokeAdaptor.LowBatteryHours.Name != null && cu.smokeAdaptor.LowBatteryHours.Name.Length > 0)
					{
						if (cu.smokeAdaptor.LowBatteryHours.Name != "No Fault")
						{
							faultSummary++;
						}
					}
					if (cu.smokeAdaptor.LostCalibrationHours.Name != null && cu.smokeAdaptor.LostCalibrationHours.Name.Length > 0)
					{
						if (cu.smokeAdaptor.LostCalibrationHours.Name != "No Fault")
						{
							faultSummary++;
						}
					}
					if (cu.smokeAdaptor.CalibrationRepairHours.Name != null && cu.smokeAdaptor.CalibrationRepairHours.Name.Length > 0)
					{
						if (cu.smokeAdaptor.CalibrationRepairHours.Name != "No Fault")
						{
							faultSummary++;
						}
					}
					if (cu.smokeAdaptor.degradedChamberhours.Name != null && cu.smokeAdaptor.degradedChamberhours.Name.Length > 0)
					{
						if (cu.smokeAdaptor.degradedChamberhours.Name != "No Fault")
						{
							faultSummary++;
						}
					}
					if (faultSummary == 0)
					{
						// The summary is the count followed by a resource string. The
						// "faultsdetectedsingular" key is used only when the count is exactly 1.
						FaultSummaryText = string.Format("{0} {1}", "0", Application.Current.Resources["faultsdetected"].ToString());
						ChangeStatusIcon("Green");
					}
					else
					{
						ChangeStatusIcon("Red");
						if (faultSummary == 1)
						{
							FaultSummaryText = string.Format("{0} {1}", faultSummary, Application.Current.Resources["faultsdetectedsingular"].ToString());
						}
						else
						{
							FaultSummaryText = string.Format("{0} {1}", faultSummary, Application.Current.Resources["faultsdetected"].ToString());
						}
					}
					// An empty summary is treated as a failed result, so the screen closes and the
					// user is sent home with the com-port popup shown.
					if (string.IsNullOrEmpty(FaultSummaryText))
					{
						ea.GetEvent<CloseTestCompleteEvent>().Publish();
						ea.GetEvent<ReturnToHomeScreenEvent>().Publish();
						ea.GetEvent<ShowComPortPopupEvent>().Publish();
					}
				}
				else if (cu.CurrentUnitMap.comms_node.InnerText != "5")
				{
					try
					{
						if (cu.Faultevents != null && cu.Faultevents.Count > 0)
						{
							if (cu.Faultevents.Count == 0)
							{
								ChangeStatusIcon("Green");
								FaultSummaryText = string.Format("{0} {1}", "0", Application.Current.Resources["faultsdetected"].ToString());
							}
							else if (cu.Faultevents.Count == 1)
							{
								// A single entry whose time is the text "No Faults" means the unit
								// reported nothing, so it shows green without reading faultIndex.
								if (cu.Faultevents[0].time == "No Faults")
								{
									ChangeStatusIcon("Green");
									FaultSummaryText = string.Format("{0} {1}", "0", Application.Current.Resources["faultsdetected"].ToString());
								}
								else
								{
									// faultIndex is 1-based, so "1" selects Faultevents[0]. The
									// number of errors in that entry becomes the fault count.
									var cfe = cu.Faultevents[int.Parse(cu.faultIndex) - 1];
									if (cfe != null && cfe.errors.Count > 0)
									{
										ChangeStatusIcon("Red");
										if (cfe.errors.Count == 1)
										{
											FaultSummaryText = string.Format("{0} {1}", cfe.errors.Count, Application.Current.Resources["faultsdetectedsingular"].ToString());
										}
										else
										{
											FaultSummaryText = string.Format("{0} {1}", cfe.errors.Count, Application.Current.Resources["faultsdetected"].ToString());
										}
									}
									else
									{
										ChangeStatusIcon("Green");
										FaultSummaryText = string.Format("{0} {1}", "0", Application.Current.Resources["faultsdetected"].ToString());
									}
								}
							}
							else
							{
								var cfe = cu.Faultevents[int.Parse(cu.faultIndex) - 1];
								if (cfe != null && cfe.errors.Count > 0)
								{
									ChangeStatusIcon("Red");
									if (cfe.errors.Count == 1)
									{
										FaultSummaryText = string.Format("{0} {1}", cfe.errors.Count, Application.Current.Resources["faultsdetectedsingular"].ToString());
									}
									else
									{
										FaultSummaryText = string.Format("{0} {1}", cfe.errors.Count, Application.Current.Resources["faultsdetected"].ToString());
									}
								}
								else
								{
									ChangeStatusIcon("Green");
									FaultSummaryText = string.Format("{0} {1}", "0", Application.Current.Resources["faultsdetected"].ToString());
								}
							}
						}
						else
						{
							ChangeStatusIcon("Green");
							FaultSummaryText = string.Format("{0} {1}", "0", Application.Current.Resources["faultsdetected"].ToString());
						}
						if (string.IsNullOrEmpty(FaultSummaryText))
						{
							ea.GetEvent<CloseTestCompleteEvent>().Publish();
							ea.GetEvent<ReturnToHomeScreenEvent>().Publish();
							ea.GetEvent<ShowComPortPopupEvent>().Publish();
						}
					}
					catch (Exception ex)
					{
						ea.GetEvent<CloseTestCompleteEvent>().Publish();
                        ea.GetEvent<ReturnToHomeScreenEvent>().Publish();
                        ea.GetEvent<ShowComPortPopupEvent>().Publish();
						log.Error(string.Format("TestCompleteViewModel error : {0} {1} {2}", ex.Message, ex.InnerException, ex.StackTrace));
					}
				}
				else //gen 5 devices
				{
					// Clears the previous gen5 results and nulls CurrentFault. The merge only sets
					// CurrentFault when it finds the entry at faultIndex, so without this reset an
					// older current fault could decide the colour.
					if (gen5results.HistoricFaults != null){ gen5results.HistoricFaults.Clear(); }
					if (gen5results.Faultevents != null){ gen5results.Faultevents.Clear(); }
					gen5results.CurrentFault = null;
					MergeFaultCodeAndTime(gen5results.faultTImes, gen5results.faultWord);
					if (gen5results.CurrentFault != null && gen5results.CurrentFault.errors.Count > 0) 
					{
						ChangeStatusIcon("Red");
						if (gen5results.CurrentFault.errors.Count == 1)
						{
							FaultSummaryText = string.Format("{0} {1}", gen5results.CurrentFault.errors.Count, Application.Current.Resources["faultsdetectedsingular"].ToString());
						}
						else
						{
							FaultSummaryText = string.Format("{0} {1}", gen5results.CurrentFault.errors.Count, Application.Current.Resources["faultsdetected"].ToString());
						}
					}
					else
					{
						ChangeStatusIcon("Green");
						FaultSummaryText = string.Format("{0} {1}", "0", Application.Current.Resources["faultsdetected"].ToString());
					}
					if (string.IsNullOrEmpty(FaultSummaryText))
					{
						ea.GetEvent<CloseTestCompleteEvent>().Publish();
						ea.GetEvent<ReturnToHomeScreenEvent>().Publish();
						ea.GetEvent<ShowComPortPopupEvent>().Publish();
					}
				}
				// Re-raises notifications after the branch has run, so bindings pick up the
				// summary fields and UnitName.
				RaisePropertyChanged("cu");
				RaisePropertyChanged("UnitName");
				RaisePropertyChanged("ResultColour");
				RaisePropertyChanged("faultSummary");
				RaisePropertyChanged("FaultSummaryText");
			}
			catch (Exception ex)
			{
				log.Error(string.Format("TestCompleteViewModel error : {0} {1} {2}", ex.Message, ex.InnerException, ex.StackTrace));
				ea.GetEvent<CloseTestCompleteEvent>().Publish();
                ea.GetEvent<ReturnToHomeScreenEvent>().Publish();
                ea.GetEvent<ShowComPortPopupEvent>().Publish();
			}
		}

		/// <summary>
		/// Status names other than "Red", "Amber" and "Green" leave the icon and colour unchanged.
		/// </summary>
		private void ChangeStatusIcon(string status)
		{
			switch (status)
			{
				case "Red":
					IconColour = red;
					Icon = err;
					break;
				case "Amber":
					IconColour = amber;
					Icon = warning;
					break;
				case "Green":
					IconColour = green;
					Icon = ok;
					break;
			}
		}

		/// <summary>
		/// Handles DataUpdateEvent by telling the view to re-read the unit-based properties. No
		/// values are recomputed here.
		/// </summary>
		private void UpdateData()
        {
			RaisePropertyChanged("cu");
			RaisePropertyChanged("UnitName");
			RaisePropertyChanged("ResultColour");
			RaisePropertyChanged("faultSummary");
			RaisePropertyChanged("FaultSummaryText");
		}

		/// <summary>
		/// FaultTimes and FaultCodes are matched by position, so the time at index i goes with the
		/// fault word at index i. The 1-based position equal to faultIndex becomes CurrentFault,
		/// even when it has no errors. It is added to Faultevents only when it has errors. Other
		/// positions that have errors go into both Faultevents and HistoricFaults.
		/// </summary>
		private void MergeFaultCodeAndTime(List<string> FaultTimes, List<byte[]> FaultCodes)
		{
			gen5results.Faultevents = new List<FaultEvents>();
			gen5results.HistoricFaults = new List<FaultEvents>();
			FaultEvents fe = new FaultEvents();
			fe.errors = new List<errors>();
            int timeindex = 0;
			try
			{
				//if the FaultTimes array is shorter than the fault index, the data is mismatched. To avoid
				//out of bounds exceptions, the FaultTimes array is padded with empty slots (the
				//manufacture time), which the loop skips.
				while (FaultTimes.Count < int.Parse(gen5results.faultIndex))
                {
					FaultTimes.Add(gen5results.dateTimeManuf);
                }
				if (FaultTimes.Count > 0)
				{
					int faultcounter = 1;
					//sometimes the number of faults and fault array might not be the same
					foreach (string s in FaultTimes)
					{
						fe = new FaultEvents();
						fe.errors = new List<errors>();
						// An entry equal to the manufacture time, or one with no fault word, is
						// skipped, but timeindex still advances, which keeps the later times aligned
						// with their fault words. If that entry sits at faultIndex, CurrentFault
						// stays null and the result shows green.
						if(s != gen5results.dateTimeManuf && timeindex < FaultCodes.Count)
						{
                            // Times must match the day-first format exactly, for example
                            // "05/03/2021 14:30:00". Any other text throws; the catch below logs it
                            // and hands it on, so the summary closes instead of showing green.
                            fe.time = DateTime.ParseExact(s, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                            ObservableCollection<CurrentUnit.CurrentUnit.FaultItem> faults = ConvertFaultGen5(FaultCodes[timeindex]);
							foreach (CurrentUnit.CurrentUnit.FaultItem fault in faults)
							{
								// Every set bit except code 12 becomes an error. Its text is
								// looked up using the segment after the last '[' in the first
								// comma field of CurrentUnitstr.
								if (fault.State) { if (fault.code != 12) { fe.errors.Add(new errors { text = cu.GetFaultText((cu.CurrentUnitstr.Split(',').First()).Split('[').Last(), fault.code), code = fault.code }); } }
							}
							if (int.Parse(gen5results.faultIndex) == faultcounter)
							{
								fe.currentFault = true;
								gen5results.CurrentFault = fe;
								if(fe.errors.Count > 0)
								{
									gen5results.Faultevents.Add(fe);
								}
							}
							else
							{
								if (fe.errors.Count > 0)
								{
									gen5results.Faultevents.Add(fe);
									gen5results.HistoricFaults.Add(fe);
								}
							}
							timeindex++;
						}
						else
						{
							timeindex++;
						}
						faultcounter++;
					}
				}
				else
				{
					// With no times at all, Faultevents holds a single placeholder entry at
					// DateTime.MinValue with no errors, and CurrentFault stays null.
					gen5results.Faultevents.Clear();
					gen5results.HistoricFaults.Clear();
					gen5results.CurrentFault = null;
					fe.time = DateTime.MinValue;
					fe.errors.Clear();
					gen5results.Faultevents.Add(fe);
				}
				// Sorts both lists newest first. CurrentFault keeps its reference and is not
				// affected by the ordering.
				if (gen5results.Faultevents != null) { gen5results.Faultevents = gen5results.Faultevents.OrderByDescending(x => x.time).ToList(); }
				if (gen5results.HistoricFaults != null) { gen5results.HistoricFaults = gen5results.HistoricFaults.OrderByDescending(x => x.time).ToList(); }
				RaisePropertyChanged("Faultevents");
				RaisePropertyChanged("HistoricFaults");
				RaisePropertyChanged("CurrentFault");
			}
			catch (Exception ex)
			{
				log.Error(string.Format("Unhandled exception : {0}, {1}, {2}", ex.InnerException, ex.Message, ex.StackTrace));
				throw;
			}
		}

		/// <summary>
		/// Returns one FaultItem for each bit of the fault word, red and with its code when the bit
		/// is set, and lime green when it is not. The bytes are reversed before BitArray reads each
		/// byte from the least significant bit. So for {0x01, 0x04}, the reversed {0x04, 0x01} sets
		/// bit positions 2 and 8.
		/// </summary>
		public ObservableCollection<CurrentUnit.CurrentUnit.FaultItem> ConvertFaultGen5(byte[] bytearray)
		{
			ObservableCollection<CurrentUnit.CurrentUnit.FaultItem> faultItems = new ObservableCollection<CurrentUnit.CurrentUnit.FaultItem>();
			Dictionary<string, string> Faults = cunit.CurrentUnitMap.Faults;
			IEnumerable<byte> reversearray = bytearray.Reverse();
			BitArray bitarray = new BitArray(reversearray.ToArray());
			string faultName = "";
			int count = 0;
			try
			{
				foreach (bool bit in bitarray)
				{
					CurrentUnit.CurrentUnit.FaultItem fi = new CurrentUnit.CurrentUnit.FaultItem();
					if (count < bitarray.Count)
					{
						// Fault names in the unit map are keyed by the bit position as a decimal
						// string. The name (empty when the map has none) is padded to a width of 40.
						Faults.TryGetValue(count.ToString(), out faultName);
						fi.ErrorString = (faultName ?? "").PadRight(40);
						if (bit == true)
						{
							fi.State = true;
							fi.code = count;
							fi.stateColour = new SolidColorBrush(Colors.Red);
							faultItems.Add(fi);
						}
						else
						{
							fi.State = false;
							fi.stateColour = new SolidColorBrush(Colors.LimeGreen);
							faultItems.Add(fi);
						}

					}
					else
					{
						fi.State = false;
					}
					count++;
				}
			}
			catch (Exception ex)
			{
				log.Error(string.Format("Unhandled exception : {0}, {1}, {2}", ex.InnerException, ex.Message, ex.StackTrace));
			}
			return faultItems;
		}
	}
}
