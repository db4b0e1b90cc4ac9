/*
 * View model for the upgrade popup: the newest version in the update bucket; Update downloads and
 * starts its installer, Skip this version saves it so the start no longer offers it (the value
 * MainWindowViewModel compares with SkipUpdate), Close only closes. Each publishes the close event.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using RalviRen.Configuration.Models;
using RalviRen.Events;
using RalviRen.Services.Logger;
using RalviRen.UpDateService;
using System.Windows.Input;

namespace MessageBox.ViewModels
{
    public class UpgradeAvailableViewModel : BindableBase
    {
        public IEventAggregator ea;

        private readonly ILogger log;
        private string version;
        /// <summary>
        /// Read from the bucket when the popup first shows it: the windows manager also builds a
        /// popup at the start that is never shown.
        /// </summary>
        public string Version
        {
            get
            {
                if (version == null)
                {
                    using (UpdateService updateService = new UpdateService(log))
                    {
                        version = updateService.GetLatestDownloadableVersion().ToString();
                    }
                }
                return version;
            }
        }

        public ICommand updateBtn { get; set; }
        public ICommand skipBtn { get; set; }
        public ICommand closebtn { get; set; }

        public UpgradeAvailableViewModel(IEventAggregator earef, IConfigDatabaseRepo databaseref, ILogger logref)
        {
            ea = earef;
            log = logref;
            updateBtn = new DelegateCommand(() =>
            {
                using (UpdateService updateService = new UpdateService(logref))
                {
                    updateService.RunUpdate();
                }
                close();
            });
            skipBtn = new DelegateCommand(() =>
            {
                databaseref.UpdateConfiguration(0, "", "", "", Version, "");
                close();
            });
            closebtn = new DelegateCommand(close);
        }

        private void close()
        {
            ea.GetEvent<closeUpgradeAvailableEvent>().Publish();
        }
    }
}
