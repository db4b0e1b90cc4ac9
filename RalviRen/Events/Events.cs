/*
 * The program's Prism events. Those with a string payload carry a message, a level, a user or a
 * path; the others only tell that something happened.
 */
using Prism.Events;

namespace RalviRen.Events
{
    /// <summary>
    /// Each class here is its own event, so publisher and subscriber must name the same class;
    /// look-alike names such as showExportCompleteEvent and SetExportCompleteEvent are unrelated
    /// channels.
    /// </summary>
    public class MessageBoxOpenEvent : PubSubEvent<string> { }
    public class OpenChangePassword : PubSubEvent<string> { }
    public class OpenExportFilePathEvent : PubSubEvent<string> { }
    public class OpenPasswordWindowEvent : PubSubEvent<string> { }
    public class PortScanEvent : PubSubEvent<string> { }
    public class SetExportCompleteEvent : PubSubEvent<string> { }
    public class SetGenericErrorEvent : PubSubEvent<string> { }
    /// <summary>
    /// WaitingPopupViewModel copies each payload into its Message, so the latest published text is
    /// what the popup shows.
    /// </summary>
    public class SetWaitingMessageEvent : PubSubEvent<string> { }
    public class ShowHelpEvent : PubSubEvent<string> { }
    public class TierChangeEvent : PubSubEvent<string> { }
    public class showExportCompleteEvent : PubSubEvent<string> { }
    public class showGenericErrorEvent : PubSubEvent<string> { }
    public class showwaitingevent : PubSubEvent<string> { }
    /// <summary>
    /// These carry no payload: Publish takes no argument and subscribers are parameterless actions.
    /// </summary>
    public class ClearDataEvent : PubSubEvent { }
    public class CloseChangePassword : PubSubEvent { }
    /// <summary>
    /// Published by the configuration screen's Close button without saving anything.
    /// </summary>
    public class CloseConfigWindow : PubSubEvent { }
    public class CloseExportFilePathEvent : PubSubEvent { }
    public class ClosePasswordWindow : PubSubEvent { }
    public class CloseTestCompleteEvent : PubSubEvent { }
    public class CloseUserManagerViewEvent : PubSubEvent { }
    public class DataUpdateEvent : PubSubEvent { }
    public class DeviceSelectedEvent : PubSubEvent { }
    public class GetDataEvent : PubSubEvent { }
    public class LanguageChangeEvent : PubSubEvent { }
    public class MessageBoxCloseEvent : PubSubEvent { }
    public class OpenConfigWindowEvent : PubSubEvent { }
    /// <summary>
    /// Published by the configuration screen's user-management button, which does nothing else.
    /// </summary>
    public class OpenUserManagerViewEvent : PubSubEvent { }
    public class ReturnToHomeScreenEvent : PubSubEvent { }
    public class ShowComPortPopupEvent : PubSubEvent { }
    public class ShowExportEvent : PubSubEvent { }
    public class ShowUnitEvent : PubSubEvent { }
    public class ShutdownEvent : PubSubEvent { }
    public class TestCompleteEvent : PubSubEvent { }
    public class UnitShowCloseEvent : PubSubEvent { }
    public class UnitShowOpenStopTimerEvent : PubSubEvent { }
    public class UpdateReportEvent : PubSubEvent { }
    public class closeCableUnpluggedEvent : PubSubEvent { }
    public class closeConnectInstructionsEvent : PubSubEvent { }
    public class closeConnectPopupEvent : PubSubEvent { }
    public class closeExportCompleteEvent : PubSubEvent { }
    public class closeGenericErrorEvent : PubSubEvent { }
    public class closePressTestButtonEvent : PubSubEvent { }
    /// <summary>
    /// The upgrade popup publishes this only after the update run or the skipped-version write
    /// returns, so an exception in either means no close is requested.
    /// </summary>
    public class closeUpgradeAvailableEvent : PubSubEvent { }
    public class closewaitingevent : PubSubEvent { }
    public class connectEvent : PubSubEvent { }
    public class hideexportevent : PubSubEvent { }
    public class openPressTestButtonEvent : PubSubEvent { }
    public class showCableUnpluggedEvent : PubSubEvent { }
    public class showUpgradeAvailableEvent : PubSubEvent { }
}
