using NAudio.CoreAudioApi;
using NAudio.CoreAudioApi.Interfaces;
using System;

namespace WpfApp.Operation
{
    /// <summary>
    /// Wraps an endpoint from NAudio and forwards its volume and mute changes as events; as a
    /// session events handler it also receives per-session notifications.
    /// </summary>
    public class NAudioDevice : IAudioSessionEventsHandler
    {
        public event EventHandler DeviceChanged;
        public event EventHandler<MuteEventArgs> MuteChanged;
        public event EventHandler<VolumeEventArgs> VolumeChanged;

        public MMDevice USBDevice;
        private AudioSessionControl session;
        private DataFlow DeviceFlow;
        /// <summary>
        /// Which channel of the endpoint the per-channel volume refers to.
        /// </summary>
        public int channelIndex;
        public NAudioDevice()
        { }
        /// <summary>
        /// deviceFlow picks render or capture endpoints; channelIndex picks the channel to follow.
        /// </summary>
        public NAudioDevice(DataFlow deviceFlow, int channelIndex)
        { }
        /// <summary>
        /// Must run before Mute, Volume or the range properties are used, since they read
        /// USBDevice.
        /// </summary>
        public void InitNAudioDevice()
        { }
        public bool Mute
        {
            get
            {
                return default(bool);
            }
            set
            { }
        }
        public float Volume
        {
            get
            {
                return default(float);
            }
            set { }
        }
        public double VolumeMaximum
        {
            get
            {
                return default(double);
            }
        }
        public double VolumeMinimum
        {
            get
            {
                return default(double);
            }
        }
        /// <summary>
        /// Step size of the endpoint volume range, used with VolumeMinimum and VolumeMaximum.
        /// </summary>
        public double VolumeSetp
        {
            get
            {
                return default(double);
            }
        }
        public double VolumeLevel
        {
            get
            {
                return default(double);
            }
        }

        public void UpdateMuted()
        { }
        public void UpdateVolume()
        { }
        public void SetVolume(float setVolume)
        { }

        /// <summary>
        /// Called on an NAudio notification thread, so handlers of VolumeChanged and MuteChanged
        /// may need to marshal to the UI thread.
        /// </summary>
        private void AudioEndpointVolume_OnVolumeNotification(AudioVolumeNotificationData data)
        { }
        public void OnChannelVolumeChanged(uint channelCount, IntPtr newVolumes, uint channelIndex)
        { }

        public void OnDisplayNameChanged(string displayName)
        { }

        public void OnGroupingParamChanged(ref Guid groupingId)
        { }

        public void OnIconPathChanged(string iconPath)
        { }

        public void OnSessionDisconnected(AudioSessionDisconnectReason disconnectReason)
        { }

        public void OnStateChanged(AudioSessionState state)
        { }

        /// <summary>
        /// Session-level volume change; mute and level arrive together in one call.
        /// </summary>
        public void OnVolumeChanged(float volume, bool isMuted)
        { }
    }

    public class MuteEventArgs : EventArgs
    {
        public MuteEventArgs(bool muted)
        {

        }
        public bool Muted { get; private set; }
    }

    public class VolumeEventArgs : EventArgs
    {
        public VolumeEventArgs(float volume)
        { }

        public float Volume { get; private set; }
    }
}
