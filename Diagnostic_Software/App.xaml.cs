/*
 * The start: creates the shell window first, so that it is the owner of every window the windows
 * manager creates later, builds the container of shared services, lets the view model locator
 * resolve view models through it, and shows the shell with MainWindowViewModel as DataContext.
 * The argument /mock makes the program read units from Library\MockData instead of a port.
 */
using System;
using System.Linq;
using System.Windows;
using CurrentUser;
using Prism.Events;
using Prism.Mvvm;
using RalviRen.Configuration.Models;
using RalviRen.Services.Communication;
using RalviRen.Services.Comms;
using RalviRen.Services.Comms.Classes;
using RalviRen.Services.Comms.Interfaces;
using RalviRen.Services.Logger;
using RalviRen.Services.Unit;
using RalviRen.Services.WindowsManager;
using RalviRen.Services.xmlParser;
using test;
using UIUsercontrols.ViewModels;
using Unity;

namespace Diagnostic_Software
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var shell = new Views.MainWindow();

            IUnityContainer container = new UnityContainer();
            container.RegisterSingleton<IEventAggregator, EventAggregator>();
            container.RegisterSingleton<ILogger, Logger>();
            container.RegisterSingleton<IConfigDatabaseRepo, ConfigDatabaseRepo>();
            container.RegisterSingleton<ICurrentUser, CurrentUser.CurrentUser>();
            container.RegisterSingleton<ISupportedUnits, SupportedUnits>();
            container.RegisterSingleton<CurrentUnit.ICurrentUnit, CurrentUnit.CurrentUnit>();
            container.RegisterSingleton<IxmlParser, xmlParser>();
            container.RegisterSingleton<ICommsService, CommsService>();
            container.RegisterSingleton<IComms, Gen5Comms>();
            container.RegisterSingleton<IGen5Results, Gen5Results>();
            container.RegisterSingleton<ILanguageService, LanguageService>();
            container.RegisterSingleton<IWindowsManager, WindowsManager>();
            container.RegisterType<IUnit, Unit>();
            container.RegisterSingleton<MessageBox.ViewModels.ExportCompleteViewModel>();
            ViewModelLocationProvider.SetDefaultViewModelFactory(t => container.Resolve(t));

            container.Resolve<ICommsService>().useMockData =
                e.Args.Any(a => string.Equals(a, "/mock", StringComparison.OrdinalIgnoreCase));

            shell.DataContext = container.Resolve<ViewModels.MainWindowViewModel>();
            shell.controlPanel.DataContext = container.Resolve<ControlPanelViewModel>();
            shell.Show();
        }
    }
}
