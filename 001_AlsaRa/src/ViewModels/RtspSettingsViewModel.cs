/*
 * Sends RTSP stream settings to a device through the communicator and shows a dialog when a send
 * throws. ResSizes maps resolution names to pixel sizes. Picking a resolution, through
 * RtspResolution or a preset command, sends two SecondAppRes commands for width and height.
 * SetQualityCmd sends one HiResRTSPServer command built from SelectedResolution's size and
 * RtspBitrate.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.Standard.Extensions;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using SymeBex.Extras.Messaging.Interfaces;

public sealed class RtspSettingsViewModel : GalaSoft.MvvmLight.ObservableObject
{
	private readonly ICommunicator _communicator;
	private readonly IDialogService _dialogService;

	private RelayCommand? _setHighQualityCmd;
	private RelayCommand? _setLowQualityCmd;
	private RelayCommand? _setMediumQualityCmd;
	private string? _resolution;
	private KeyValuePair<string, Size> _resolutionValue;
	private RelayCommand? _setQualityCmd;

	/// <summary>
	/// Sent as bitrate= until RtspBitrate is changed.
	/// </summary>
	private int bitrate = 1000;

	public RtspSettingsViewModel(ICommunicator communicator, IDialogService dialogService)
	{
		_dialogService = dialogService;
		_communicator = communicator;
		
		//Initialize available video resolution options and descriptions
		ResSizes.Add(nameof(Rayfin.RES_VGA) , new Size(640 , 480));
		ResSizes.Add(nameof(Rayfin.RES_480P) , new Size(720 , 480));
		ResSizes.Add(nameof(Rayfin.RES_720P) , new Size(1280 , 720));
		ResSizes.Add(nameof(Rayfin.RES_1080P) , new Size(1920 , 1080));
		ResSizes.Add(nameof(Rayfin.RES_2160P) , new Size(3840 , 2160));
	}

	public RelayCommand HighCmd => _setHighQualityCmd ??= new RelayCommand(() => SetResolution(Rayfin.RES_2160P));

	public RelayCommand LowCmd => _setLowQualityCmd ??= new RelayCommand(() => SetResolution(Rayfin.RES_VGA));

	public RelayCommand MediumCmd => _setMediumQualityCmd ??= new RelayCommand(() => SetResolution(Rayfin.RES_1080P));

	public Dictionary<string , Size> ResSizes { get; } = new();

	public int RtspBitrate
	{
		get => bitrate;
		set => Set(nameof(RtspBitrate) , ref bitrate , value);
	}

	public string? RtspResolution
	{
		get => _resolution;
		set
		{
			Set(nameof(RtspResolution) , ref _resolution , value);
			// Runs on every assignment, even an unchanged value, and is not awaited, so the setter
			// returns before the sends finish.
			SetResolution(_resolution);
		}
	}

	public KeyValuePair<string , Size> SelectedResolution
	{
		get => _resolutionValue;
		set => Set(nameof(SelectedResolution) , ref _resolutionValue , value);
	}

	public RelayCommand SetQualityCmd => _setQualityCmd ?? new RelayCommand(SetBitrate);

	private async void SetBitrate()
	{
		// For example, with the 1080P entry selected and the default bitrate, this builds
		// "HiResRTSPServer width=1920 height=1080 bitrate=1000".
		string cmd = $"HiResRTSPServer width={SelectedResolution.Value.Width} height={SelectedResolution.Value.Height} bitrate={RtspBitrate}";
		try
		{
			await _communicator.SendAsync(cmd);
		}
		catch (Exception)
		{
			_dialogService.Show("Unable to set the RTSP bitrate.", "RTSP");
		}
	}

	private async Task SetResolution(string? res)
	{
		try
		{
			// The lookup is inside the try, so a null or unknown name throws here, nothing is
			// sent, and the dialog is shown.
			string widthCmd = $"SecondAppRes width {ResSizes[res].Width}";
			string heightCmd = $"SecondAppRes height {ResSizes[res].Height}";

			// Width is sent before height. Because of ConfigureAwait(false), the second send and
			// the dialog call may run off the calling thread.
			await _communicator.SendAsync(widthCmd).ConfigureAwait(false);
			await _communicator.SendAsync(heightCmd).ConfigureAwait(false);
		}
		catch (Exception)
		{
			_dialogService.Show("Unable to set the RTSP resolution.", "RTSP");
		}
	}
}
