using CurrentUnit;
using Prism.Events;
using Prism.Mvvm;
using RalviRen.Configuration.Models;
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
        public AvailableUnitsViewModel(ICommsService commsref, ILogger logref, ISupportedUnits supportedUnitsref,
                                       ICurrentUnit curef, IEventAggregator earef, IConfigDatabaseRepo databaseref)
        {
        }
    }
}
