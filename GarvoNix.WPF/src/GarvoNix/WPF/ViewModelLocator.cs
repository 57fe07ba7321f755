/*
  In App.xaml:
  <Application.Resources>
      <vm:ViewModelLocator xmlns:vm="clr-namespace:GarvoNix.WPF"
                           x:Key="Locator" />
  </Application.Resources>
  
  In the View:
  DataContext="{Binding Source={StaticResource Locator}, Path=ViewModelName}"

  You can also use Blend to do all this with the tool's support.
  See http://www.galasoft.ch/mvvm
*/

namespace GarvoNix.WPF
{
    using System;

    using AutoMapper;

    using CommonServiceLocator;

    using GalaSoft.MvvmLight.Ioc;
    using GalaSoft.MvvmLight.Views;

    using Spruce.BusinessLayer;
    using Spruce.BusinessLayer.Interfaces;
    using Spruce.BusinessLayer.Model.Settings;
    using Spruce.DataLayer;
    using Spruce.Mocks;
    using Spruce.Parser;
    using Spruce.Parser.BelnodorRS2.Mapping;

    using GarvoNix.BusinessLayer;
    using GarvoNix.BusinessLayer.Interfaces;
    using GarvoNix.Core;
    using GarvoNix.Core.BusinessLogic;
    using GarvoNix.Core.Device;
    using GarvoNix.Core.Interfaces;
    using GarvoNix.Core.Navigation;
    using GarvoNix.Core.Storage;
    using GarvoNix.Core.ViewModel;

    using INavigationService = Spruce.BusinessLayer.Interfaces.INavigationService;

    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Initializes static members of the <see cref="ViewModelLocator"/> class.
        /// </summary>
        static ViewModelLocator()
        {
            // Only in the designer: Reset clears any earlier static AutoMapper configuration
            // before Initialize, so each designer load starts from the program's own profiles
            // alone. At run time App configures the mapper before this runs.
            if (GalaSoft.MvvmLight.ViewModelBase.IsInDesignModeStatic)
            {
                Mapper.Reset();
                Mapper.Initialize(cfg => { cfg.AddProfile<CoreAutoMapperProfile>(); cfg.AddProfile<MyProfileAutoMapperProfile>(); cfg.AddProfile<ParserProfile>(); });
            }

            // From here on, ServiceLocator.Current resolves through SimpleIoc.Default. Every
            // property of this class and the navigation setup at the end of this constructor
            // depend on that.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            //Services
            SimpleIoc.Default.Register<ILogger, Logger>();
            // Resolved right after registration so the catch blocks below can log configuration
            // failures. SimpleIoc caches this instance, so later consumers receive the same
            // logger.
            var log = SimpleIoc.Default.GetInstance<ILogger>();

            SimpleIoc.Default.Register<IExceptionManager, ExceptionManager>();
            // WebApiConfiguration is registered as its own concrete type, so consumers take the
            // class itself rather than an interface.
            SimpleIoc.Default.Register<WebApiConfiguration, WebApiConfiguration>();
            // The order is register, resolve, then fill. The container later hands out this same
            // cached instance, so services resolved afterwards see the loaded values.
            WebApiConfiguration webApiConf = SimpleIoc.Default.GetInstance<WebApiConfiguration>();
            try
            {
                AppSettingsStorage.Load(webApiConf);
            }
            catch (Exception ex)
            {
                log.Log(LogLevel.Fatal, Subsystem.Ui, "WebApi configuration load error! " + ex.Message + "\n\r" + ex.StackTrace);
                // A bare throw keeps the original stack trace. Because this is a static
                // constructor, callers see the exception wrapped in TypeInitializationException,
                // and the locator type stays unusable for the rest of the process.
                throw;
            }

            SimpleIoc.Default.Register<ICommonAppSettings, CommonAppSettings>();
            ICommonAppSettings commonAppSettings = SimpleIoc.Default.GetInstance<ICommonAppSettings>();
            try
            {
                // Bad mock, device-type or encoding entries in the settings land in this catch and
                // are logged as Fatal before rethrowing.
                AppSettingsStorage.Load(commonAppSettings);
            }
            catch (Exception ex)
            {
                log.Log(LogLevel.Fatal, Subsystem.Ui, "Application common configuration load error! " + ex.Message + "\n\r" + ex.StackTrace);
                throw;
            }

            // user settings
            SimpleIoc.Default.Register<IUserSettings, UserSettings>();
            IUserSettings userSettings = SimpleIoc.Default.GetInstance<IUserSettings>();
            try
            {
                // Loads the saved session and preferences into the shared IUserSettings instance
                // before any view model that depends on it is created.
                AppSettingsStorage.Load(userSettings);
            }
            catch (Exception ex)
            {
                log.Log(LogLevel.Fatal, Subsystem.Ui, "Users settings configuration load error! " + ex.Message + "\n\r" + ex.StackTrace);
                throw;
            }

            // Each IsRegistered guard keeps a mapping that already exists in SimpleIoc.Default
            // instead of registering over it. Unguarded registrations, such as the parser factory,
            // result storage and the USB and serial port controllers, are made unconditionally.
            if (!SimpleIoc.Default.IsRegistered<IDispatcherHelper>())
            {
                SimpleIoc.Default.Register<IDispatcherHelper, DispatcherHelperEx>();
            }

            if (!SimpleIoc.Default.IsRegistered<IDialogService>())
            {
                SimpleIoc.Default.Register<IDialogService, DialogService>();
            }

            if (!SimpleIoc.Default.IsRegistered<IFileSelector>())
            {
                SimpleIoc.Default.Register<IFileSelector, FileSelector>();
            }

            if (!SimpleIoc.Default.IsRegistered<IDevicesController>())
            {
                SimpleIoc.Default.Register<IDevicesController, DevicesController>();
            }

            SimpleIoc.Default.Register<IDeviceProtocolParserFactory, ParserFactory>();
            SimpleIoc.Default.Register<ITestResultsStorage, TestResultsLocalStorage>();

            if (!SimpleIoc.Default.IsRegistered<ITestController>())
            {
                SimpleIoc.Default.Register<ITestController, TestController>();
            }

            if (!SimpleIoc.Default.IsRegistered<ISyncController>())
            {
                SimpleIoc.Default.Register<ISyncController, SyncController>();
            }

            if (!SimpleIoc.Default.IsRegistered<IWebsiteApi>())
            {
                SimpleIoc.Default.Register<IWebsiteApi, Spruce.BusinessLayer.WebsiteApi.WebsiteApi>();
            }

            SimpleIoc.Default.Register<IUsbController, MockUsbController>();
            SimpleIoc.Default.Register<ISerialPortController, SerialPortController>();

            if (!SimpleIoc.Default.IsRegistered<ILoginController>())
            {
                SimpleIoc.Default.Register<ILoginController, LoginController>();
            }

            if (!SimpleIoc.Default.IsRegistered<IUnitOfWork>())
            {
                SimpleIoc.Default.Register<IUnitOfWork, UnitOfWork>();
            }

            if (!SimpleIoc.Default.IsRegistered<ISN1027SerialNumberController>())
            {
                SimpleIoc.Default.Register<ISN1027SerialNumberController, SN1027SerialNumberController>();
            }

            //navigation Service
            if (!SimpleIoc.Default.IsRegistered<INavigationService>())
            {
                // A factory is registered instead of a type, so its nine dependencies are resolved
                // only when INavigationService is first requested, not here. The
                // Type-to-view-model delegate lets the service create screens on demand; the as
                // cast yields null for any type that is not a Core ViewModelBase.
                SimpleIoc.Default.Register<INavigationService>(() =>
                    new NavigationService(
                        SimpleIoc.Default.GetInstance<IDevicesController>(),
                        SimpleIoc.Default.GetInstance<ITestController>(),
                        SimpleIoc.Default.GetInstance<IFileSelector>(),
                        (viewModelType) => SimpleIoc.Default.GetInstance(viewModelType) as GarvoNix.Core.ViewModel.ViewModelBase,
                        SimpleIoc.Default.GetInstance<IUserSettings>(),
                        SimpleIoc.Default.GetInstance<IDialogService>(),
                        SimpleIoc.Default.GetInstance<ISN1027SerialNumberController>(),
                        SimpleIoc.Default.GetInstance<ISyncController>(),
                        SimpleIoc.Default.GetInstance<IWebsiteApi>()));
            }

            // Registration order does not matter among these lines: SimpleIoc builds objects only
            // on GetInstance, which is why services registered before their dependencies still
            // resolve.
            if (!SimpleIoc.Default.IsRegistered<IRuntimeInfo>())
            {
                SimpleIoc.Default.Register<IRuntimeInfo, RuntimeInfo>();
            }

            // View models are registered by concrete type. SimpleIoc builds each one on first
            // request through constructor injection and then caches it, so every binding to the
            // same property shares one instance and its state.
            SimpleIoc.Default.Register<MainWindowViewModel>();
            SimpleIoc.Default.Register<DeviceListViewModel>();
            SimpleIoc.Default.Register<NavigationViewModel>();
            SimpleIoc.Default.Register<LoginViewModel>();
            SimpleIoc.Default.Register<OpenTestViewModel>();

            SimpleIoc.Default.Register<DownloadDataViewModel>();
            SimpleIoc.Default.Register<AppSettingsViewModel>();
            SimpleIoc.Default.Register<DeviceInfoViewModel>();

            SimpleIoc.Default.Register<ResultsViewModel>();
            SimpleIoc.Default.Register<ReportViewModel>();
            SimpleIoc.Default.Register<HelpViewModel>();
            SimpleIoc.Default.Register<MyProfileViewModel>();

            SimpleIoc.Default.Register<DeviceNoTestViewModel>();
            SimpleIoc.Default.Register<DeviceTestSelectedViewModel>();

            SimpleIoc.Default.Register<DeviceSettingsViewModel>();

            SimpleIoc.Default.Register<RS2EditTestSpecificViewModel>();
            SimpleIoc.Default.Register<RS300EditTestSpecificViewModel>();
            SimpleIoc.Default.Register<RS800EditTestSpecificViewModel>();
            SimpleIoc.Default.Register<SN1027EditTestSpecificViewModel>();

            SimpleIoc.Default.Register<ActiveDeviceResultViewModel>();
            SimpleIoc.Default.Register<ActiveDeviceDownloadDataViewModel>();

			SimpleIoc.Default.Register<BreadCrumbsViewModel>();
            SimpleIoc.Default.Register<UserMenuViewModel>();

            SimpleIoc.Default.Register<UserAgreementViewModel>();

            //Tune navigation service
            var navigationService = SimpleIoc.Default.GetInstance<INavigationService>();
            navigationService.ShowViewModelAction = ServiceLocator.Current.GetInstance<MainWindowViewModel>().ShowViewModel;
        }

        /// <summary>
        /// Gets the Main property.
        /// </summary>
        public MainWindowViewModel Main => ServiceLocator.Current.GetInstance<MainWindowViewModel>();

        /// <summary>
        /// Gets the DeviceList property.
        /// </summary>
        public DeviceListViewModel DeviceList => ServiceLocator.Current.GetInstance<DeviceListViewModel>();

        /// <summary>
        /// Gets the navigationViewModell.
        /// </summary>
        public NavigationViewModel Navigation => ServiceLocator.Current.GetInstance<NavigationViewModel>();

        /// <summary>
        /// Each property resolves from the container on every read rather than holding a field;
        /// because instances are cached, repeated reads return the same object.
        /// </summary>
        public DownloadDataViewModel DownloadData => ServiceLocator.Current.GetInstance<DownloadDataViewModel>();

        public AppSettingsViewModel AppSettings => ServiceLocator.Current.GetInstance<AppSettingsViewModel>();

        public DeviceInfoViewModel DeviceInfo => ServiceLocator.Current.GetInstance<DeviceInfoViewModel>();

        public DeviceSettingsViewModel DeviceSettings => ServiceLocator.Current.GetInstance<DeviceSettingsViewModel>();

        public ResultsViewModel Results => ServiceLocator.Current.GetInstance<ResultsViewModel>();

        public ReportViewModel ReportViewModel => ServiceLocator.Current.GetInstance<ReportViewModel>();

        public HelpViewModel Help => ServiceLocator.Current.GetInstance<HelpViewModel>();

        public MyProfileViewModel MyProfile => ServiceLocator.Current.GetInstance<MyProfileViewModel>();

        public OpenTestViewModel OpenTest => ServiceLocator.Current.GetInstance<OpenTestViewModel>();

        public DeviceNoTestViewModel DeviceNoTest => ServiceLocator.Current.GetInstance<DeviceNoTestViewModel>();

        public DeviceTestSelectedViewModel DeviceTestSelected => ServiceLocator.Current.GetInstance<DeviceTestSelectedViewModel>();

        public BreadCrumbsViewModel BreadCrumbsViewModel => ServiceLocator.Current.GetInstance<BreadCrumbsViewModel>();
        
        public ActiveDeviceResultViewModel ActiveDeviceResult => ServiceLocator.Current.GetInstance<ActiveDeviceResultViewModel>();

        public ActiveDeviceDownloadDataViewModel ActiveDeviceDownloadData => ServiceLocator.Current.GetInstance<ActiveDeviceDownloadDataViewModel>();

        /// <summary>
        /// These members are static, so code can reach them through the class without the XAML
        /// locator instance. They resolve through the same container and cached instances as the
        /// instance properties.
        /// </summary>
        public static ILogger Logger => ServiceLocator.Current.GetInstance<ILogger>();

        public static IUserSettings UserSettings => ServiceLocator.Current.GetInstance<IUserSettings>();

        public static UserMenuViewModel UserMenu => ServiceLocator.Current.GetInstance<UserMenuViewModel>();

        public static IDialogService DialogService => ServiceLocator.Current.GetInstance<IDialogService>();

        /// <summary>
        /// Cleans up all the resources.
        /// </summary>
        public static void Cleanup()
        {
        }
    }
}
