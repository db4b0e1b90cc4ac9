/*
 * Checks that the change-password command publishes OpenChangePassword with the name of the
 * selected log-in level.
 */
using Prism.Events;
using RalviRen.Configuration.ViewModels;
using RalviRen.Events;
using Xunit;

namespace DiagnosticSoftware.Tests
{
    public class UserConfigTests
    {
        [Fact]
        public void ChangePasswordOpensTheDialogForTheSelectedLogInLevel()
        {
            var ea = new EventAggregator();
            string opened = null;
            ea.GetEvent<OpenChangePassword>().Subscribe(u => opened = u);
            // UserSelectedItem is an index into AvailableUsers, so 1 selects "Level2".
            var vm = new UserConfigViewModel(ea, new TestLog()) { UserSelectedItem = 1 };

            vm.ChangePasswordBtn.Execute(null);

            Assert.Equal(new[] { "Level1", "Level2", "Level3" }, vm.AvailableUsers);
            Assert.Equal("Level2", opened);
        }
    }
}
