/*
 * Lists the enabled library models in Reference order. When the select command runs with a model
 * chosen, it stores that model and its text form in the shared current unit, logs the choice and
 * publishes DeviceSelectedEvent. The shell builds a new instance each time it shows the home
 * screen.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CurrentUnit;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using RalviRen.Configuration.Models;
using RalviRen.Events;
using RalviRen.Services.Communication;
using RalviRen.Services.Logger;
using RalviRen.Services.Unit;

namespace Diagnostic_Software.ViewModels
{
    /// <summary>
    /// The home screen: the enabled models of the unit library, one of which the operator chooses.
    /// </summary>
    public class AvailableUnitsViewModel : BindableBase
    {
        private ILogger log;
        private ICurrentUnit cu;
        private IEventAggregator ea;

        /// <summary>
        /// The enabled models by Reference; an entry prints as "[CO-9D, RalviRen.Services.Unit.Unit]".
        /// </summary>
        public List<KeyValuePair<string, Unit>> Units { get; }

        private object selectedUnit;
        public object SelectedUnit { get => selectedUnit; set => SetProperty(ref selectedUnit, value); }

        public ICommand SelectBtn { get; set; }

        public AvailableUnitsViewModel(ICommsService commsref, ILogger logref, ISupportedUnits supportedUnitsref,
                                       ICurrentUnit curef, IEventAggregator earef, IConfigDatabaseRepo databaseref)
        {
            log = logref;
            cu = curef;
            ea = earef;
            // Keeps the models whose enabled node value is "true" in any letter case, ordered by
            // their Reference key.
            Units = supportedUnitsref.SupportedUnit.Where(u => u.Value.enabled_node.Value.ToLower() == "true").OrderBy(u => u.Key).ToList();
            SelectBtn = new DelegateCommand(SelectUnit);
        }

        private void SelectUnit()
        {
            if (SelectedUnit == null) return;
            // The cast assumes the view binds SelectedUnit to an entry of Units; any other
            // non-null object throws InvalidCastException.
            var unit = (KeyValuePair<string, Unit>)SelectedUnit;
            cu.CurrentUnitMap = unit.Value;
            cu.CurrentUnitstr = unit.ToString();
            log.Information("unit selected: " + unit.Key);
            // Published only after both shared fields are set, so handlers see the new model.
            ea.GetEvent<DeviceSelectedEvent>().Publish();
        }
    }
}
