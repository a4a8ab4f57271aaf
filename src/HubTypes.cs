namespace StudioX
{
    public class TrackInfo
    {
        public string trackName;
        public int channelCount;

        /// <summary>
        /// Time of the track's last registration; tracks silent for too long are dropped.
        /// </summary>
        public float lastPinTime;

        /// <summary>
        /// Set while VR holds one of the track's controls, so the plugin's echoes are ignored.
        /// </summary>
        public bool isVRcontrolingThis;

        /// <summary>
        /// Set while the track's VR tool is open; only then do its messages get through.
        /// </summary>
        public bool isVRpluginActived;

        public TrackInfo(string trackName, int channelCount, float lastPinTime)
        {
            this.trackName = trackName;
            this.channelCount = channelCount;
            this.lastPinTime = lastPinTime;
        }
    }

    public struct PluginMessageBundle
    {
        public string pluginMessageAddress;
        public int touchState;
        public float normalizedValue;
    }

    public enum PluginTouchState
    {
        touch,
        release,
        during
    }

    public enum InteractableType
    {
        spectralizer
    }
}
