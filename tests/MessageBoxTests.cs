/*
 * Checks the message box view models through a real EventAggregator: published events set their
 * text, and the OK command publishes the close event.
 */
using MessageBox.ViewModels;
using Prism.Events;
using RalviRen.Events;
using Xunit;

namespace DiagnosticSoftware.Tests
{
    public class MessageBoxTests
    {
        [Fact]
        public void AnOpenEventWithAColourGivesTheMessageAndItsFontColour()
        {
            var ea = new EventAggregator();
            var box = new MainWindowViewModel(ea, null);

            // The payload is the message and its font colour, split at the bar.
            ea.GetEvent<MessageBoxOpenEvent>().Publish("The unit did not answer|Red");

            Assert.Equal("The unit did not answer", box.Message);
            Assert.Equal("Red", box.FontColour);
        }

        [Fact]
        public void TheGenericErrorShowsItsTextAndOkClosesIt()
        {
            var ea = new EventAggregator();
            var popup = new GenericErrorViewModel(ea);
            bool closed = false;
            System.Action onClose = () => closed = true; // subscribers are held weakly
            ea.GetEvent<closeGenericErrorEvent>().Subscribe(onClose);

            ea.GetEvent<SetGenericErrorEvent>().Publish("Port COM3 is in use");
            // Executing OK publishes closeGenericErrorEvent, which sets closed.
            popup.okBtn.Execute(null);

            Assert.Equal("Port COM3 is in use", popup.Message);
            Assert.True(closed);
            // Keeps the delegate reachable until after the assertions, so the weakly held
            // subscription cannot be collected mid-test.
            System.GC.KeepAlive(onClose);
        }
    }
}
