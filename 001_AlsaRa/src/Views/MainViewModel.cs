/*
 * Builds the application's root view model by wiring one shared SimpleIoc container and creating
 * every panel view model against it. The constructor first registers settings, help, dialog,
 * dispatcher and input services. It then wraps the serial, TCP and UDP transports in one
 * selectable communicator and registers it as the default ICommunicator. Each panel is resolved or
 * constructed after the services it pulls from the container, so reordering the constructor can
 * make a resolve fail. Most panels are then handed to a PropertySetter built on the same
 * communicator and dispatcher. The UI reads them through getters, a few of which create their view
 * model on first access. The Ethernet panel's stream toggle starts and stops the RTSP input.
 */
using GalaSoft.MvvmLight;
using SubC.Core;
using SubC.Core.Desktop.ViewModels;
using SubC.Core.Enums;
using SymeBex;
using SymeBex.Communicators;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using SymeBex.Enums;
using SymeBex.Extras.Communicators;
using SymeBex.Extras.IOC;
using SymeBex.Extras.Messaging.Interfaces;
using SymeBex.Extras.Messaging.Services;
using SymeBex.Extras.Models;
using SymeBex.Helpers;
using SymeBex.Interfaces;
using SymeBex.Messaging.Interfaces;
using SymeBex.Messaging.Models;
using SymeBex.Models;
using SymeBex.Services;
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;
using SymeBex.SubCLive.Factories;
using SymeBex.SubCLive.Interfaces;
using SymeBex.SubCLive.Models;
using SymeBex.SubCLive.Services;
using SymeBex.SubCLive.ViewModels;
using SymeBex.SubCUI.Controls;
using SymeBex.SubCUI.Models;
using SymeBex.SubCUI.Services;
using SymeBex.SubCUI.ViewModels;
using SymeBex.ViewModels;
using SymeBex.Zeroconf;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using MPLATFORMLib;
using AlsaRa.Models;
using AlsaRa.Services;

#nullable enable

namespace Views
{
	/// <summary>
	/// Acts as an INotifier through its Notify event; constructor progress goes out through
	/// NotifyStatus as Verbose messages, and the instance adds itself to MessageRouter early in
	/// construction.
	/// </summary>
	public sealed class MainViewModel : ObservableObject, INotifier
	{
		private readonly CameraDiscoveryService cameraDiscoveryService;
		/// <summary>
		/// Transport wrapper over the TCP, serial and UDP adapters, registered as the unkeyed
		/// ICommunicator, so every view model that resolves ICommunicator without a key gets this
		/// same object.
		/// </summary>
		private readonly SelectableCommunicator communicator;
		private int activeSlideIndex;
		/// <summary>
		/// Serial transport; besides being one of the wrapped transports, it answers
		/// brace-delimited replies through TeensySerial_DataReceived.
		/// </summary>
		private SoldeNiaTeensySerial teensySerial;
		private DataSelectionVM? dataSelectionVM;
		private DataWizardService? dataWizardService;
		private bool inspectionSuiteToggle;
		/// <summary>
		/// Holds SimpleIoc.Default, the process-wide container, so registrations outlive this
		/// instance and are shared with anything else using the default; hence the IsRegistered
		/// checks before several registrations.
		/// </summary>
		private SimpleIoc diContainer;
		/// <summary>
		/// This and the next three view models start null and are created on first access by their
		/// property getters.
		/// </summary>
		private PanTiltControlViewModel? kongsbergPanTiltVM;
		private LiveSourceVM? liveSourceVM;
		private CommunicatorViewModel? mainWindowVM;
		private CameraViewModel? rayfinVM;
		private SoldeNiaObservableTCPClient? tcpAdapter;
		private readonly DeviceSettingsViewModel aux0VM;
		private readonly DeviceSettingsViewModel aux1VM;
		private readonly BurstCaptureViewModel burstVM;
		private readonly CameraInfoViewModel cameraGenerationService;
		private readonly CameraTypeDetector cameraTypeManager;
		private readonly PinSettingsViewModel commandsVM0;
		private readonly PinSettingsViewModel commandsVM1;
		private readonly PinSettingsViewModel commandsVM2;
		private readonly PinSettingsViewModel commandsVM3;
		private readonly CommunicatorViewModel2 communicatorVM;
		private readonly PtzControlViewModel digitalPTZVM;
		private readonly EventLogViewModel diveInterfaceVM;
		private readonly CameraConnectionViewModel ethernetVM;
		/// <summary>
		/// Four channels with ids "Port 4", "Port 8", "Port 16" and "Port 32"; the PropertySetter
		/// uses each id as that channel's property suffix.
		/// </summary>
		private readonly ChannelViewModel[] expansionOutputs;
		private readonly ExpansionPortViewModel expansionVM;
		private readonly CameraFocusViewModel focusVM;
		private readonly LaserViewModel laserVM;
		private readonly StrobeViewModel ledSettingsVM;
		private readonly SystemClockViewModel localeVM;
		private readonly NasSettingsViewModel nasVM;
		private readonly RtspSettingsViewModel networkStreamVM;
		private readonly NetworkSettingsViewModel networkVM;
		private readonly ScriptViewModel scriptingVM;
		private readonly CameraConnectionViewModel2 serialVM;
		private readonly CaptureViewModel stillSettingsVM;
		private readonly SensorMonitor systemInfoVM;
		private readonly RayfinMaintenanceViewModel systemOpsVM;
		private readonly TagsVM tagsVM;
		private readonly CommunicatorConnectionViewModel udpComms;
		private readonly VideoOutputViewModel videoOutputSettingsVM;
		private readonly RecordingViewModel videoSettingsVM;
		private readonly WhiteBalanceViewModel whiteBalanceVM;

		/// <summary>
		/// Order matters throughout: each view model below resolves services from the container, so
		/// the registrations it needs must already be in place.
		/// </summary>
		public MainViewModel()
		{
			this.NmeaDefinitions = new List<NmeaDefinition>();

			// The property is static, so each construction overwrites the value seen by every
			// instance.
			DeploymentEnvironment = Deploy.GetDeploymentEnvironment();
			this.Features = new FeatureToggler(new FileInfo("Features.txt"), DeploymentEnvironment);

			FileVersionInfo version = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
			Match m = Regex.Match(version.ProductVersion, @"^(\d+\.\d+\.\d+)\.");
			this.Version = m.Success ? m.Groups[1].Value : version.ProductVersion;

			MFileClass mFile = new MFileClass();
			this.diContainer = SimpleIoc.Default;

			// Joins the message router before any service exists, so router traffic can reach this
			// instance from this point on.
			MessageRouter.Instance.Add(this);
			// Outside code cannot subscribe to Notify until the constructor returns, so these
			// status messages reach only handlers attached during construction itself.
			this.NotifyStatus(nameof(this.diContainer));

			// SubCXDoc is registered by factory, and ISettingsService resolves to that SubCXDoc;
			// SimpleIoc caches the default instance, so both resolve to one settings document.
			if (!this.diContainer.IsRegistered<ISettingsService>())
			{
				this.diContainer.Register<SubCXDoc>(() => new SubCXDoc(MsgHelper.SettingsFile));
				this.diContainer.Register<ISettingsService>(() => this.diContainer.GetInstance<SubCXDoc>());
				this.NotifyStatus("Done");
			}

			// One help repository is built from several help files and is then offered both as
			// IHelpService and as a string loader.
			XMLHelpService helpService = new XMLHelpService(new SubCXDoc(MsgHelper.HelpFileRayfin));
			helpService.AddToRepository(new SubCXDoc(MsgHelper.HelpFileSerial));
			helpService.AddToRepository(new SubCXDoc(MsgHelper.HelpFileRayfin));

			this.NotifyStatus("Creating help and dialog services");
			// Existing registrations win; only a container without help or loader services gets
			// this helpService.
			if (!this.diContainer.IsRegistered<IHelpService>())
			{
				this.diContainer.Register<IHelpService>(() => helpService);
			}
			if (!this.diContainer.IsRegistered<ILoader<string, string>>())
			{
				this.diContainer.Register<ILoader<string, string>>(() => helpService);
			}

			this.diContainer.Register<IDispatcher>(() => new WPFDispatcher());

			if (!this.diContainer.IsRegistered<IDialogService>())
			{
				this.diContainer.Register<IDialogService, SubCDialogService>();
			}
			this.diContainer.Register<IDialogService, SubCDialogService>();

			// The container builds the detector, then it is registered under its concrete type and
			// IInputDetector so later resolves return this same instance.
			this.InputDetector = this.diContainer.CreateInstance<InputDetectionService>();
			this.diContainer.Register(() => this.InputDetector);
			this.diContainer.Register<IInputDetector>(() => this.InputDetector);

			// Routes Dialog-type messages to the container's dialog service.
			MessageIOC.Instance.Add(MessageTypes.Dialog, this.diContainer.GetInstance<IDialogService>(), null);

			// A plain string resolved from the container without a key yields this machine's host
			// name.
			this.diContainer.Register(() => Dns.GetHostName());
			// Trigger initial initialization of settings, help and dialog services
			this.diContainer.GetInstance<ISettingsService>();
			this.diContainer.GetInstance<IHelpService>();
			this.diContainer.GetInstance<IDialogService>();

			this.NotifyStatus("Creating EthernetVM");
			EthernetVMFactory.Create(0, this.diContainer);

			this.NotifyStatus("Creating Serial VM");
			// The Output delegate adds a trailing carriage return: "ver" becomes "ver\r", "ver\r"
			// is left as is, and null or empty text is returned unchanged.
			this.teensySerial = new SoldeNiaTeensySerial(new SerialAppender())
			{
				Prepend = "ping",
				Append = "\r",
				Output = (s) =>
				{
					if (string.IsNullOrEmpty(s))
					{
						return s;
					}

					if (s.EndsWith("\r"))
					{
						return s;
					}

					return s + "\r";
				},
				SleepAfterSend = TimeSpan.FromMilliseconds(100),
				MasterTimeout = TimeSpan.FromSeconds(1)
			};
			// Incoming serial text is examined by TeensySerial_DataReceived, which may answer on
			// the same port.
			this.teensySerial.DataReceived += this.TeensySerial_DataReceived;
			// An empty handler discards the serial transport's notifications.
			this.teensySerial.Notify += (s, e) => { };

			this.NotifyStatus("Creating TCP, UDP and Serial adapters.");
			this.tcpAdapter = new SoldeNiaObservableTCPClient();
			SubCUDP udp = new SubCUDP();

			// The wrapper holds all three transports.
			this.communicator = new SelectableCommunicator(this.tcpAdapter, this.teensySerial, udp);
			// It also joins the router so routed messages can reach the active transport.
			MessageRouter.Instance.Add(this.communicator);
			this.diContainer.Register<ICommunicator>(() => this.communicator);

			// Keyed registrations let a consumer reach one transport directly; AddressVM resolves
			// the "_serial" key.
			this.diContainer.Register<ICommunicator>(() => this.tcpAdapter, "_tcp");
			this.diContainer.Register<ICommunicator>(() => this.teensySerial, "_serial");
			this.diContainer.Register<ICommunicator>(() => udp, "_udp");

			this.NotifyStatus("Building C# objects on this thread.");
			// Gets the serial transport itself rather than the wrapper, so this panel always talks
			// over serial.
			this.serialVM = new CameraConnectionViewModel2(null, this.teensySerial, this.diContainer.GetInstance<ISettingsService>(), this.diContainer.GetInstance<IDialogService>(), this.diContainer.GetInstance<IHelpService>(), MsgHelper.SerialHelpMenu);

			this.NotifyStatus("Creating EthernetVM");
			// CreateInstance supplies tcpAdapter as a constructor argument and fills the remaining
			// parameters from the container.
			this.ethernetVM = this.diContainer.CreateInstance<CameraConnectionViewModel>(this.tcpAdapter);
			// Subscribed here so the stream toggle is handled from the panel's first use.
			this.EthernetVM.StreamToggle += this.ToggleTheStream;
			// The factory runs when IPAddress is first resolved and parses the address text at
			// that time; IPAddress.Parse throws FormatException on text that is not an address.
			// ToggleTheStream replaces this registration.
			this.diContainer.Register<IPAddress>(() => IPAddress.Parse(this.EthernetVM.IPAddress));
			// The entry pairs the ICommunicator type and the "_serial" key with the selectable
			// wrapper, not with the serial transport object.
			this.diContainer.Register<IEnumerable<Tuple<Type, string, ICommunicator>>>(() => new Tuple<Type, string, ICommunicator>[] { new Tuple<Type, string, ICommunicator>(typeof(ICommunicator), "_serial", this.communicator) });

			this.networkVM = new NetworkSettingsViewModel(this.tcpAdapter, this.diContainer.GetInstance<IDialogService>());

			this.NotifyStatus("Search and Activate Service Init");
			// Device slots 0 and 1; the PropertySetter later gives them the suffixes "Port 4" and
			// "Port 8".
			this.aux0VM = new DeviceSettingsViewModel(this.communicator, 0);
			this.aux1VM = new DeviceSettingsViewModel(this.communicator, 1);

			this.NotifyStatus("Start OnVIF Discovery Service");
			OnoBrowser onoBrowser = new OnoBrowser();
			// ONVIF discovery feeds the camera type detector, which also watches the wrapper
			// communicator; its label event goes to the empty OnCameraTypeMessage.
			this.cameraDiscoveryService = new CameraDiscoveryService(onoBrowser, this.diContainer.GetInstance<IDispatcher>());
			this.cameraTypeManager = new CameraTypeDetector(this.communicator, this.cameraDiscoveryService, this.diContainer.GetInstance<IDispatcher>());
			this.CameraTypeManager.MetaCameraLabel += this.OnCameraTypeMessage;

			this.NotifyStatus("Done");
			// Each channel shares the settings service and the default communicator and differs
			// only by its port id.
			this.expansionOutputs = new ChannelViewModel[]
			{
				new ChannelViewModel(this.diContainer.GetInstance<ISettingsService>(), this.diContainer.GetInstance<ICommunicator>(), "Port 4", false),
				new ChannelViewModel(this.diContainer.GetInstance<ISettingsService>(), this.diContainer.GetInstance<ICommunicator>(), "Port 8", false),
				new ChannelViewModel(this.diContainer.GetInstance<ISettingsService>(), this.diContainer.GetInstance<ICommunicator>(), "Port 16", false),
				new ChannelViewModel(this.diContainer.GetInstance<ISettingsService>(), this.diContainer.GetInstance<ICommunicator>(), "Port 32", false)
			};

			this.NotifyStatus("Done");
			// The input resolves a SubCFileClass registered under the "Port 4" key, which must
			// exist in the container by now.
			this.IPStreamVM = new EthernetInputVM(0, this.diContainer.GetInstance<SubCFileClass>("Port 4"), this.diContainer.GetInstance<IDialogService>(), SubCLogger.Instance);
			// Resolving ILiveSource reads the LiveSourceVM property, so the live source is created
			// at the first resolve, which is two lines below.
			this.diContainer.Register<ILiveSource>(() => this.LiveSourceVM);

			// The live inputs panel and the preview share the same two inputs: the live source and
			// the "Port 4" file class as IFileClass.
			this.InputVM = new LiveInputsViewModel(this.diContainer.GetInstance<ISettingsService>(), "Port 4", new IPreviewInput[] { this.diContainer.GetInstance<ILiveSource>(), this.diContainer.GetInstance<IFileClass>("Port 4") });
			this.PreviewVM = new PreviewVM(new MPreviewClass(), new IPreviewInput[] { this.diContainer.GetInstance<ILiveSource>(), this.diContainer.GetInstance<IFileClass>("Port 4") }, this.diContainer.GetInstance<IDispatcher>(), 0);
			this.NotifyStatus("Done");

			// Panels resolving ICommunicator and those given this.communicator directly receive
			// the same wrapper object.
			this.communicatorVM = new CommunicatorViewModel2(this.communicator, this.diContainer.GetInstance<ISettingsService>(), this.diContainer.GetInstance<IDialogService>(), this.diContainer.GetInstance<IHelpService>());
			this.stillSettingsVM = new CaptureViewModel(this.diContainer.GetInstance<ICommunicator>(), this.diContainer.GetInstance<ISettingsService>(), this.diContainer.GetInstance<IDialogService>(), this.diContainer.GetInstance<IDispatcher>());
			this.videoSettingsVM = new RecordingViewModel(this.diContainer.GetInstance<ICommunicator>(), this.diContainer.GetInstance<ISettingsService>(), this.diContainer.GetInstance<IDialogService>(), this.diContainer.GetInstance<IDispatcher>());
			this.localeVM = new SystemClockViewModel(this.diContainer.GetInstance<ICommunicator>(), this.diContainer.GetInstance<ISettingsService>(), this.diContainer.GetInstance<IDialogService>(), this.diContainer.GetInstance<IHelpService>());
			this.ledSettingsVM = new StrobeViewModel(this.diContainer.GetInstance<ICommunicator>(), this.diContainer.GetInstance<ISettingsService>(), this.diContainer.GetInstance<IDialogService>(), this.diContainer.GetInstance<IHelpService>());
			this.systemInfoVM = new SensorMonitor(this.diContainer.GetInstance<ICommunicator>(), this.diContainer.GetInstance<ISettingsService>(), this.diContainer.GetInstance<IDialogService>(), this.diContainer.GetInstance<IHelpService>());
			this.networkStreamVM = new RtspSettingsViewModel(this.diContainer.GetInstance<ICommunicator>(), this.diContainer.GetInstance<IDialogService>());

			this.commandsVM0 = new PinSettingsViewModel(this.diContainer.GetInstance<ICommunicator>(), this.diContainer.GetInstance<ISettingsService>(), this.diContainer.GetInstance<IDialogService>(), this.diContainer.GetInstance<IHelpService>(), 0);
			this.commandsVM1 = new PinSettingsViewModel(this.diContainer.GetInstance<ICommunicator>(), this.diContainer.GetInstance<ISettingsService>(), this.diContainer.GetInstance<IDialogService>(), this.diContainer.GetInstance<IHelpService>(), 1);
			this.commandsVM2 = new PinSettingsViewModel(this.diContainer.GetInstance<ICommunicator>(), this.diContainer.GetInstance<ISettingsService>(), this.diContainer.GetInstance<IDialogService>(), this.diContainer.GetInstance<IHelpService>(), 2);
			this.commandsVM3 = new PinSettingsViewModel(this.diContainer.GetInstance<ICommunicator>(), this.diContainer.GetInstance<ISettingsService>(), this.diContainer.GetInstance<IDialogService>(), this.diContainer.GetInstance<IHelpService>(), 3);
			this.diveInterfaceVM = new EventLogViewModel(this.diContainer.GetInstance<ICommunicator>(), this.diContainer.GetInstance<ISettingsService>(), this.diContainer.GetInstance<IDialogService>(), this.diContainer.GetInstance<IHelpService>());
			this.burstVM = new BurstCaptureViewModel(this.diContainer.GetInstance<ICommunicator>(), this.diContainer.GetInstance<ISettingsService>(), this.diContainer.GetInstance<IDialogService>());
			this.systemOpsVM = new RayfinMaintenanceViewModel(this.communicator, this.diContainer.GetInstance<ISettingsService>(), this.diContainer.GetInstance<IDialogService>(), this.diContainer.GetInstance<IHelpService>());
			this.cameraGenerationService = new CameraInfoViewModel(this.communicator);
			this.digitalPTZVM = new PtzControlViewModel(this.diContainer.GetInstance<ICommunicator>(), this.diContainer.GetInstance<ISettingsService>(), this.diContainer.GetInstance<IDialogService>(), this.diContainer.GetInstance<IHelpService>());

			// The container fills these constructors' parameters from its registrations, so those
			// registrations must precede this point.
			this.laserVM = this.diContainer.CreateInstance<LaserViewModel>();
			this.expansionVM = this.diContainer.CreateInstance<ExpansionPortViewModel>();
			this.whiteBalanceVM = this.diContainer.CreateInstance<WhiteBalanceViewModel>();
			this.nasVM = this.diContainer.CreateInstance<NasSettingsViewModel>();

			this.tagsVM = this.diContainer.CreateInstance<TagsVM>(new TagLoader(new SubCXDoc(MsgHelper.HelpFileTag, false)));

			this.videoOutputSettingsVM = new VideoOutputViewModel(this.diContainer.GetInstance<ICommunicator>(), this.diContainer.GetInstance<ISettingsService>(), this.diContainer.GetInstance<IDialogService>(), this.diContainer.GetInstance<IDispatcher>());
			this.scriptingVM = new ScriptViewModel(this.diContainer.GetInstance<ICommunicator>(), this.diContainer.GetInstance<ISettingsService>(), this.diContainer.GetInstance<IDialogService>(), this.diContainer.GetInstance<IDispatcher>());
			// This panel manages the UDP transport instance directly, the same one inside the
			// wrapper.
			this.udpComms = new CommunicatorConnectionViewModel(this.diContainer.GetInstance<ISettingsService>(), udp);

			// Logging Panel
			this.DataLoggingVM = this.diContainer.CreateInstance<LoggingViewModel2>();
			this.IMUVM = this.diContainer.CreateInstance<ImuOrientationViewModel>();

			// Focus Panel
			this.focusVM = this.diContainer.CreateInstance<CameraFocusViewModel>();

			// Registering the relay as INotifier means later INotifier resolves return the relay,
			// not this view model.
			DataRelayService dataRelayService = this.diContainer.CreateInstance<DataRelayService>();
			this.diContainer.Register<INotifier>(() => dataRelayService);
			// The watcher is not stored, and it is given a new SubCUDP separate from the one
			// wrapped by the communicator.
			new CommunicatorWatcher(this.diContainer.GetInstance<ICommunicator>(), new SubCUDP(), dataRelayService);

			// Assigning through the property setter raises a change notification for
			// DataWizardService.
			this.DataWizardService = this.diContainer.CreateInstance<DataWizardService>(this.diContainer.CreateInstance<DataIOCollectionVM>(dataRelayService, 1), this.diContainer.CreateInstance<DataSelectionVM>(), MsgHelper.SensorHelpMenu);

			// Receives AddFrameInfoHandler, so the stills panel can subscribe to RayfinVM frame
			// info; the handler is only passed here, not yet called.
			this.ReviewVM = new StillsViewModel(this.AddFrameInfoHandler, this.AddFrameInfoHandler, this.communicator, this.diContainer.GetInstance<ISettingsService>(), this.diContainer.GetInstance<IDialogService>(), this.diContainer.GetInstance<IDispatcher>());

			this.NotifyStatus("Registering VMs");
			PropertySetter propertySetter = new PropertySetter(this.diContainer.GetInstance<ICommunicator>(), this.diContainer.GetInstance<IDispatcher>())
			{
				UseBoundary = true,
				MatchBeginning = true
			};
			// Reading RayfinVM here creates it, after CameraGenerationService and Features exist,
			// which its constructor needs.
			propertySetter.ReactiveObjects.Add(this.RayfinVM);
			propertySetter.ReactiveObjects.Add(this.EthernetVM);
			propertySetter.ReactiveObjects.Add(this.StillSettingsVM);
			propertySetter.ReactiveObjects.Add(this.VideoOutputSettingsVM);
			propertySetter.ReactiveObjects.Add(this.VideoSettingsVM);
			propertySetter.ReactiveObjects.Add(this.LEDSettingsVM);
			propertySetter.ReactiveObjects.Add(this.LocaleVM);
			propertySetter.ReactiveObjects.Add(this.LaserVM);
			propertySetter.ReactiveObjects.Add(this.SystemInfoVM);
			propertySetter.ReactiveObjects.Add(this.CommandsVM0);
			propertySetter.ReactiveObjects.Add(this.CommandsVM1);
			propertySetter.ReactiveObjects.Add(this.CommandsVM2);
			propertySetter.ReactiveObjects.Add(this.CommandsVM3);
			propertySetter.ReactiveObjects.Add(this.DiveInterfaceVM);
			propertySetter.ReactiveObjects.Add(this.ReviewVM);
			propertySetter.ReactiveObjects.Add(this.SystemOpsVM);
			propertySetter.ReactiveObjects.Add(this.CameraGenerationService);
			propertySetter.ReactiveObjects.Add(this.DigitalPTZVM);
			propertySetter.ReactiveObjects.Add(this.BurstVM);
			propertySetter.ReactiveObjects.Add(this.WhiteBalanceVM);
			propertySetter.ReactiveObjects.Add(this.NasVM);
			propertySetter.ReactiveObjects.Add(this.NetworkStreamVM);
			propertySetter.ReactiveObjects.Add(this.Aux0VM);
			propertySetter.ReactiveObjects.Add(this.Aux1VM);
			// Reading this property creates the pan/tilt view model from CommunicatorVM, so
			// CommunicatorVM must already be built.
			propertySetter.ReactiveObjects.Add(this.KongsbergPanTiltVM);
			propertySetter.ReactiveObjects.Add(this.DataLoggingVM);
			propertySetter.ReactiveObjects.Add(this.IMUVM);
			// Suffixes pair each multi-instance panel with its port: Aux0VM and CommandsVM0 both
			// use "Port 4", Aux1VM and CommandsVM1 "Port 8".
			propertySetter.AppendPropertyName.Add(this.Aux0VM, "Port 4");
			propertySetter.AppendPropertyName.Add(this.Aux1VM, "Port 8");
			propertySetter.AppendPropertyName.Add(this.CommandsVM0, "Port 4");
			propertySetter.AppendPropertyName.Add(this.CommandsVM1, "Port 8");
			propertySetter.AppendPropertyName.Add(this.CommandsVM2, "Port 16");
			propertySetter.AppendPropertyName.Add(this.CommandsVM3, "Port 32");
			propertySetter.ReactiveObjects.Add(this.ScriptingVM);
			propertySetter.ReactiveObjects.Add(this.FocusVM);
			// Expansion channels use their own Id as suffix, matching the port names given at
			// creation.
			foreach (ChannelViewModel expansionOutput in this.ExpansionOutputs)
			{
				propertySetter.ReactiveObjects.Add(expansionOutput);
				propertySetter.AppendPropertyName.Add(expansionOutput, expansionOutput.Id);
			}
			propertySetter.ReactiveObjects.Add(this.ExpansionVM);

			// Writes to the Windows event log under the "Rayfin Control" source;
			// EventLog.WriteEntry throws if that source cannot be found or created.
			EventLog.WriteEntry("Rayfin Control", "App Started");

			// Read once from the Features.txt toggler at startup; setting the property later
			// raises a change notification.
			this.InspectionSuiteToggle = this.Features.IsFeatureOn(SymeBex.Settings.Features.Names.InspectionSuite);

			this.NotifyStatus("Constructor DONE. State: Single Threaded");
		}

		public event EventHandler<NotifyEventArgs>? Notify;

		/// <summary>
		/// Static and written by the constructor, so all instances and static readers see the last
		/// constructed value.
		/// </summary>
		public static DeploymentEnvironments DeploymentEnvironment { get; private set; }

		/// <summary>
		/// ObservableObject.Set stores the value and raises PropertyChanged only when the new index
		/// differs from the current one.
		/// </summary>
		public int ActiveSlideIndex
		{
			get
			{
				return this.activeSlideIndex;
			}

			set
			{
				this.Set(nameof(this.ActiveSlideIndex), ref this.activeSlideIndex, value);
			}
		}

		/// <summary>
		/// Each read builds a new NetworkAddressViewModel; the "as" cast gives null when the
		/// "_serial" transport is not a SoldeNiaObservableSerial.
		/// </summary>
		public NetworkAddressViewModel AddressVM
		{
			get
			{
				ISettingsService ss = this.diContainer.GetInstance<ISettingsService>();
				return new NetworkAddressViewModel(ss, this.diContainer.GetInstance<ICommunicator>("_serial") as SoldeNiaObservableSerial, this.diContainer.GetInstance<IDispatcher>());
			}
		}

		public DeviceSettingsViewModel Aux0VM
		{
			get
			{
				return this.aux0VM;
			}
		}

		public DeviceSettingsViewModel Aux1VM
		{
			get
			{
				return this.aux1VM;
			}
		}

		public BurstCaptureViewModel BurstVM
		{
			get
			{
				return this.burstVM;
			}
		}

		public CameraInfoViewModel CameraGenerationService
		{
			get
			{
				return this.cameraGenerationService;
			}
		}
		public CameraTypeDetector CameraTypeManager
		{
			get
			{
				return this.cameraTypeManager;
			}
		}

		public PinSettingsViewModel CommandsVM0
		{
			get
			{
				return this.commandsVM0;
			}
		}

		public PinSettingsViewModel CommandsVM1
		{
			get
			{
				return this.commandsVM1;
			}
		}

		public PinSettingsViewModel CommandsVM2
		{
			get
			{
				return this.commandsVM2;
			}
		}

		public PinSettingsViewModel CommandsVM3
		{
			get
			{
				return this.commandsVM3;
			}
		}

		/// <summary>
		/// Resolves the unkeyed ICommunicator, which is the selectable wrapper.
		/// </summary>
		public ICommunicator Communicator
		{
			get
			{
				return this.diContainer.GetInstance<ICommunicator>();
			}
		}

		public CommunicatorViewModel2 CommunicatorVM
		{
			get
			{
				return this.communicatorVM;
			}
		}

		public DataConsolidator DataConsolidator { get; }

		public LoggingViewModel2 DataLoggingVM { get; private set; }

		/// <summary>
		/// Only set by the constructor; the setter raises PropertyChanged for bindings.
		/// </summary>
		public DataWizardService DataWizardService
		{
			get
			{
				return this.dataWizardService;
			}

			private set
			{
				this.Set(nameof(this.DataWizardService), ref this.dataWizardService, value);
			}
		}

		public PtzControlViewModel DigitalPTZVM
		{
			get
			{
				return this.digitalPTZVM;
			}
		}

		public EventLogViewModel DiveInterfaceVM
		{
			get
			{
				return this.diveInterfaceVM;
			}
		}

		public CameraConnectionViewModel EthernetVM
		{
			get
			{
				return this.ethernetVM;
			}
		}

		public ChannelViewModel[] ExpansionOutputs
		{
			get
			{
				return this.expansionOutputs;
			}
		}

		public ExpansionPortViewModel ExpansionVM
		{
			get
			{
				return this.expansionVM;
			}
		}

		public SymeBex.Settings.FeatureToggler Features { get; }

		public CameraFocusViewModel FocusVM
		{
			get
			{
				return this.focusVM;
			}
		}

		public ImuOrientationViewModel IMUVM { get; private set; }
		public InputDetectionService InputDetector { get; }
		public LiveInputsViewModel InputVM { get; }

		public bool InspectionSuiteToggle
		{
			get
			{
				return this.inspectionSuiteToggle;
			}

			set
			{
				this.Set(nameof(this.InspectionSuiteToggle), ref this.inspectionSuiteToggle, value);
			}
		}

		public EthernetInputVM IPStreamVM { get; }

		/// <summary>
		/// Created on first read with the communicator exposed by CommunicatorVM, then reused.
		/// </summary>
		public PanTiltControlViewModel KongsbergPanTiltVM
		{
			get
			{
				return this.kongsbergPanTiltVM ?? (this.kongsbergPanTiltVM = new PanTiltControlViewModel(this.CommunicatorVM.Communicator));
			}
		}

		public LaserViewModel LaserVM
		{
			get
			{
				return this.laserVM;
			}
		}

		public StrobeViewModel LEDSettingsVM
		{
			get
			{
				return this.ledSettingsVM;
			}
		}

		/// <summary>
		/// Created on first read with a container-built SubCLiveSource at index 0, then reused; the
		/// ILiveSource registration triggers that first read.
		/// </summary>
		public LiveSourceVM LiveSourceVM
		{
			get
			{
				if (this.liveSourceVM is null)
				{
					this.liveSourceVM = new LiveSourceVM(this.diContainer.CreateInstance<SubCLiveSource>(), 0, this.diContainer.GetInstance<IDispatcher>());
				}
				return this.liveSourceVM;
			}
		}

		public SystemClockViewModel LocaleVM
		{
			get
			{
				return this.localeVM;
			}
		}

		/// <summary>
		/// Created on first read with a 1280 by 720 size, the "Rayfin Control" title and a handler
		/// callback that does nothing.
		/// </summary>
		public CommunicatorViewModel MainWindowVM
		{
			get
			{
				if (this.mainWindowVM is null)
				{
					this.mainWindowVM = new CommunicatorViewModel(this.diContainer.GetInstance<ISettingsService>(), this.diContainer.GetInstance<IDialogService>(), this.diContainer.GetInstance<IHelpService>(), (handler) => { }, this.diContainer.GetInstance<ICommunicator>(), 1280, 720, "Rayfin Control");
				}
				return this.mainWindowVM;
			}
		}

		public NasSettingsViewModel NasVM
		{
			get
			{
				return this.nasVM;
			}
		}

		public RtspSettingsViewModel NetworkStreamVM
		{
			get
			{
				return this.networkStreamVM;
			}
		}

		public NetworkSettingsViewModel NetworkVM
		{
			get
			{
				return this.networkVM;
			}
		}

		/// <summary>
		/// Starts as an empty list created in the constructor.
		/// </summary>
		public List<NmeaDefinition> NmeaDefinitions { get; }

		public OnvifCameraService? OnvifCameraService { get; private set; }

		public PreviewVM PreviewVM { get; }

		/// <summary>
		/// Created on first read from the default communicator, an empty name string,
		/// CameraGenerationService and Features; both of those must exist before the first read.
		/// </summary>
		public CameraViewModel RayfinVM
		{
			get
			{
				if (this.rayfinVM is null)
				{
					this.rayfinVM = new CameraViewModel(this.diContainer.GetInstance<ICommunicator>(), this.diContainer.GetInstance<ISettingsService>(), string.Empty, this.diContainer.GetInstance<IDialogService>(), this.diContainer.GetInstance<IHelpService>(), this.diContainer.GetInstance<IDispatcher>(), this.CameraGenerationService, this.Features);
				}
				return this.rayfinVM;
			}
		}

		public StillsViewModel ReviewVM { get; }

		public ScriptViewModel ScriptingVM
		{
			get
			{
				return this.scriptingVM;
			}
		}

		public CameraConnectionViewModel2 SerialVM
		{
			get
			{
				return this.serialVM;
			}
		}

		public CaptureViewModel StillSettingsVM
		{
			get
			{
				return this.stillSettingsVM;
			}
		}

		public SensorMonitor SystemInfoVM
		{
			get
			{
				return this.systemInfoVM;
			}
		}

		public RayfinMaintenanceViewModel SystemOpsVM
		{
			get
			{
				return this.systemOpsVM;
			}
		}

		public TagsVM TagsVM
		{
			get
			{
				return this.tagsVM;
			}
		}

		public CommunicatorConnectionViewModel UDPComms
		{
			get
			{
				return this.udpComms;
			}
		}

		public string Version { get; }

		public VideoOutputViewModel VideoOutputSettingsVM
		{
			get
			{
				return this.videoOutputSettingsVM;
			}
		}
		public RecordingViewModel VideoSettingsVM
		{
			get
			{
				return this.videoSettingsVM;
			}
		}
		public WhiteBalanceViewModel WhiteBalanceVM
		{
			get
			{
				return this.whiteBalanceVM;
			}
		}

		/// <summary>
		/// Camera type labels from the detector are received and ignored.
		/// </summary>
		private void OnCameraTypeMessage(object? sender, string message) { }

		/// <summary>
		/// Raises Notify only if a handler is attached, tagging every status as Verbose.
		/// </summary>
		private void NotifyStatus(string status)
		{
			this.Notify?.Invoke(this, new NotifyEventArgs(status, MessageTypes.Verbose));
		}

		/// <summary>
		/// Replies only when the text starts with "{" and contains a brace pair around digits,
		/// minus signs, commas, dots or whitespace. For example, "{12,-3.5}" matches, while "{abc}"
		/// and "{}" do not, because a digit or minus must follow the brace. The reply is sent
		/// without awaiting it.
		/// </summary>
		private void TeensySerial_DataReceived(object? sender, string e)
		{
			if (e.StartsWith("{") && Regex.Match(e, @"\{[\d\-]+[\d\,\-\.\s]*\}", RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace).Success)
			{
				this.teensySerial.SendAsync((CommunicationData)"{104.21,-0.45,-0.07,1.16,-1.00,20.81}\n\r");
			}
		}

		/// <summary>
		/// A true toggle restarts the stream at the current address; false stops it and removes the
		/// IPAddress registration; null reads as false for the first branch but fails the "==
		/// false" test, so nothing happens.
		/// </summary>
		private async void ToggleTheStream(object? sender, bool? enabled)
		{
			if (enabled.GetValueOrDefault())
			{
				IPAddress? address;
				// If the text does not parse, address stays null and a factory returning null is
				// registered.
				IPAddress.TryParse(this.EthernetVM.IPAddress, out address);
				// Unregistering first lets the new factory replace the old registration and its
				// cached instance.
				if (this.diContainer.IsRegistered<IPAddress>())
				{
					this.diContainer.Unregister<IPAddress>();
				}

				this.diContainer.Register<IPAddress>(() => address);

				// "!= false" also catches an unknown (null) state, so an input in that state is
				// stopped before starting.
				if (this.IPStreamVM.IsStarted != false)
				{
					await this.IPStreamVM.StopAsync();
				}

				if (this.IPStreamVM.IsStarted != true)
				{
					// The RTSP URI is the EthernetVM address text followed by the fixed
					// "/USRLNX/video" path.
					await this.IPStreamVM.StartAsync(new Uri("rtsp://" + this.EthernetVM.IPAddress + "/USRLNX/video"));
				}
			}
			else if (enabled == false)
			{
				if (this.IPStreamVM.IsStarted != false)
				{
					await this.IPStreamVM.StopAsync();
				}

				if (this.diContainer.IsRegistered<IPAddress>())
				{
					this.diContainer.Unregister<IPAddress>();
				}
			}
		}

		/// <summary>
		/// Subscribes the given handler to RayfinVM frame info, creating RayfinVM first if it does
		/// not exist yet.
		/// </summary>
		private void AddFrameInfoHandler(EventHandler<string> handler)
		{
			this.RayfinVM.RayfinFrameInfoReceived += handler;
		}

		/// <summary>
		/// Detaches a handler attached through AddFrameInfoHandler; reading RayfinVM here also
		/// creates it if needed.
		/// </summary>
		private void RemoveFrameInfoHandler(EventHandler<string> handler)
		{
			this.RayfinVM.RayfinFrameInfoReceived -= handler;
		}
	}
}
