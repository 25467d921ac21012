/*
 * Follows the default Windows audio endpoint for one data flow through NAudio's Core Audio
 * wrappers. It exposes the endpoint's mute, one channel's volume on a 0 to 200 scale, its dB range
 * and its peak meter. Start, or InitNAudioDevice directly, must run first: it binds USBDevice,
 * subscribes to endpoint and session notifications, and raises DeviceChanged. Those callbacks then
 * raise MuteChanged and VolumeChanged, and a session disconnect rebinds to the current default
 * endpoint. Only MeterLevel tolerates a null USBDevice; the other members that read it throw
 * NullReferenceException before a successful start.
 */
using NAudio.CoreAudioApi;
using NAudio.CoreAudioApi.Interfaces;
using System;

namespace WpfApp.Operation
{
    public class NAudioDevice : IAudioSessionEventsHandler
    {
        public event EventHandler DeviceChanged;
        public event EventHandler<MuteEventArgs> MuteChanged;
        public event EventHandler<VolumeEventArgs> VolumeChanged;

        public MMDevice USBDevice;
        private AudioSessionControl session;
        private DataFlow DeviceFlow;
        public int channelIndex;
        /// <summary>
        /// Leaves DeviceFlow at DataFlow's default value and channelIndex at 0.
        /// </summary>
        public NAudioDevice()
        { }
        public NAudioDevice(DataFlow deviceFlow, int channelIndex)
        {
            DeviceFlow = deviceFlow;
            this.channelIndex = channelIndex;
        }
        public void InitNAudioDevice()
        {
            // Drops the handler from the previous endpoint before rebinding, so a rebind after a
            // disconnect does not leave the old device raising notifications into this object.
            if (USBDevice != null)
                USBDevice.AudioEndpointVolume.OnVolumeNotification -= AudioEndpointVolume_OnVolumeNotification;
            USBDevice = new MMDeviceEnumerator().GetDefaultAudioEndpoint(DeviceFlow, Role.Multimedia);
            USBDevice.AudioEndpointVolume.OnVolumeNotification += AudioEndpointVolume_OnVolumeNotification;
            session = USBDevice.AudioSessionManager.AudioSessionControl;
            // Session callbacks arrive through the IAudioSessionEventsHandler members below, on
            // threads Core Audio chooses, so subscribers may need to marshal to the UI thread.
            session.RegisterEventClient(this);
            // Raised only after both subscriptions are in place, so handlers can read Mute and
            // Volume at once.
            DeviceChanged?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// InitNAudioDevice where the machine has the endpoint; false, and USBDevice null, where it has none
        /// (no audio endpoint, no Windows audio service), so a start there goes on without it.
        /// </summary>
        public bool Start()
        {
            try
            {
                InitNAudioDevice();
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                USBDevice = null;
                return false;
            }
        }
        public bool Mute
        {
            get
            {
                return USBDevice.AudioEndpointVolume.Mute;
            }
            set
            { USBDevice.AudioEndpointVolume.Mute = value; }
        }
        /// <summary>The followed channel's volume, 0 to 200 (GainControl's USB scale).</summary>
        public float Volume
        {
            get
            {
                // The channel scalar, 0 to 1, multiplied by 200: 0.35 reads as 70. channelIndex
                // must name a channel the endpoint has.
                return USBDevice.AudioEndpointVolume.Channels[channelIndex].VolumeLevelScalar * 200;
            }
            set { SetVolume(value); }
        }
        public double VolumeMaximum
        {
            get
            {
                // In decibels, like VolumeMinimum, VolumeSetp and VolumeLevel, not on the 0 to 200
                // scale of Volume.
                return USBDevice.AudioEndpointVolume.VolumeRange.MaxDecibels;
            }
        }
        public double VolumeMinimum
        {
            get
            {
                return USBDevice.AudioEndpointVolume.VolumeRange.MinDecibels;
            }
        }
        public double VolumeSetp
        {
            get
            {
                return USBDevice.AudioEndpointVolume.VolumeRange.IncrementDecibels;
            }
        }
        public double VolumeLevel
        {
            get
            {
                return USBDevice.AudioEndpointVolume.MasterVolumeLevel;
            }
        }
        /// <summary>Peak meter of the endpoint, 0..1.</summary>
        public float MeterLevel => USBDevice == null ? 0 : USBDevice.AudioMeterInformation.MasterPeakValue;

        public void UpdateMuted()
        { MuteChanged?.Invoke(this, new MuteEventArgs(Mute)); }
        public void UpdateVolume()
        { VolumeChanged?.Invoke(this, new VolumeEventArgs(Volume)); }
        /// <summary>Sets the followed channel's volume, 0 to 200.</summary>
        public void SetVolume(float setVolume)
        {
            // Clamps before scaling: 250 becomes 200 and writes 1.0, -5 writes 0, and 70 writes
            // 0.35.
            USBDevice.AudioEndpointVolume.Channels[channelIndex].VolumeLevelScalar = Math.Max(0, Math.Min(200, setVolume)) / 200;
        }

        private void AudioEndpointVolume_OnVolumeNotification(AudioVolumeNotificationData data)
        {
            // Takes the mute flag from the notification itself but rereads the volume through
            // Volume, so VolumeChanged carries the followed channel even when the notification
            // reports a master change.
            MuteChanged?.Invoke(this, new MuteEventArgs(data.Muted));
            UpdateVolume();
        }
        public void OnChannelVolumeChanged(uint channelCount, IntPtr newVolumes, uint channelIndex)
        { UpdateVolume(); }

        public void OnDisplayNameChanged(string displayName)
        { }

        public void OnGroupingParamChanged(ref Guid groupingId)
        { }

        public void OnIconPathChanged(string iconPath)
        { }

        public void OnSessionDisconnected(AudioSessionDisconnectReason disconnectReason)
        { InitNAudioDevice(); }

        public void OnStateChanged(AudioSessionState state)
        { }

        /// <summary>
        /// The reported volume is the endpoint channel's; the session volume passed in is ignored.
        /// </summary>
        public void OnVolumeChanged(float volume, bool isMuted)
        {
            MuteChanged?.Invoke(this, new MuteEventArgs(isMuted));
            UpdateVolume();
        }
    }

    public class MuteEventArgs : EventArgs
    {
        public MuteEventArgs(bool muted)
        {
            Muted = muted;
        }
        public bool Muted { get; private set; }
    }

    public class VolumeEventArgs : EventArgs
    {
        public VolumeEventArgs(float volume)
        { Volume = volume; }

        public float Volume { get; private set; }
    }
}
