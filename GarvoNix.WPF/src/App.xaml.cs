/*
 * The program's start and end. Before any view model exists, MVVM Light's dispatcher helper is
 * bound to the user interface's thread and AutoMapper is configured once with Core's and the
 * parser's maps. At start-up the view model locator registers and loads everything, the main
 * window opens on the first page, and the automatic synchronization of tests that failed to
 * reach the web service is started with the SyncInterval setting (minutes). On exit the
 * tester's settings are saved.
 */
namespace GarvoNix.WPF
{
    using System;
    using System.Windows;

    using AutoMapper;

    using CommonServiceLocator;

    using GalaSoft.MvvmLight.Threading;

    using GarvoNix.Core;
    using GarvoNix.Core.BusinessLogic;
    using GarvoNix.Core.Interfaces;

    using Spruce.BusinessLayer.Interfaces;
    using Spruce.Parser.BelnodorRS2.Mapping;

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private IAutomaticSyncController _automaticSyncController;

        public App()
        {
            DispatcherHelper.Initialize();
            Mapper.Initialize(cfg =>
            {
                cfg.AddProfile<CoreAutoMapperProfile>();
                cfg.AddProfile<MyProfileAutoMapperProfile>();
                cfg.AddProfile<ParserProfile>();
            });
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Creating the locator registers the services and view models and loads the settings,
            // before the main window binds to it.
            FindResource("Locator");
            new MainWindow().Show();

            var commonAppSettings = ServiceLocator.Current.GetInstance<ICommonAppSettings>();
            _automaticSyncController = new AutomaticSyncController(
                ServiceLocator.Current.GetInstance<ISyncController>(),
                ViewModelLocator.Logger,
                TimeSpan.FromMinutes(commonAppSettings.SyncInterval));
            _automaticSyncController.Enabled = true;
        }

        protected override void OnExit(ExitEventArgs e)
        {
            if (_automaticSyncController != null)
            {
                _automaticSyncController.Enabled = false;
            }

            AppSettingsStorage.Save(ViewModelLocator.UserSettings);
            ViewModelLocator.Cleanup();
            base.OnExit(e);
        }
    }
}
