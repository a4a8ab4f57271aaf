using System;

namespace StudioX
{
    /**
     * 
     * The VR side's requests to the plugins: the VR tools raise them and HubPluginManager sends
     * them on. Plain delegate fields, so that they can be raised from outside this class.
     * 
     */
    public class HubInbound_S
    {
        public static readonly HubInbound_S Instance = new HubInbound_S();

        // Tools opened or closed, and requests for lists, details and status.
        public Action<InteractableType, bool> OnToolsBeingToggled;
        public Action<string> GetPluginDetailsEvt;
        public Action GetPluginListEvt;
        public Action<string> GetPluginStatusEvt;
        public Action TurnOffAllFFTEvt;
        public Action<string, PluginMessageBundle[]> PluginAllChangeEvt;

        // Mixer and compressor controls: uid, touch state, normalised value.
        public Action<string, int, float> PluginVolumeChangeEvt;
        public Action<string, int, float> PluginInGainChangeEvt;
        public Action<string, int, float> PluginPanEvt;
        public Action<string, int, float> PluginPanWidthEvt;
        public Action<string, int, float> PluginProximityEvt;
        public Action<string, int, float> PluginCompressorThresholdEvt;
        public Action<string, int, float> PluginCompressorRatioEvt;
        public Action<string, int, float> PluginCompressorKneeEvt;
        public Action<string, int, float> PluginCompressorAttackEvt;
        public Action<string, int, float> PluginCompressorReleaseEvt;
        public Action<string, int, float> PluginCompressorMixEvt;
        public Action<string, int, float> PluginCompressorMakeUpEvt;

        // Switches: uid, on or off.
        public Action<string, bool> PluginMuteEvt;
        public Action<string, bool> PluginSoloEvt;
        public Action<string, bool> TogglePluginEvt;
        public Action<string, bool> PluginEqOnEvt;
        public Action<string, bool> PluginCompressorOnEvt;
        public Action<string, bool> PluginCompressorMojoEvt;
        public Action<string, bool> PluginCompressorCrushEvt;
        public Action<string, bool> PluginCompressorLinkEvt;
        public Action<string, bool> PluginCompressorAutoMakeUpEvt;
        public Action<string, bool> TogglePluginFFTEvt;

        // Choices: uid, value.
        public Action<string, int> PluginCompressorTypeEvt;
        public Action<string, int> PluginCompressorArchEvt;
        public Action<string, int> ChangePluginFFTbinEvt;

        // EQ bands: uid, band index, then the band's values.
        public Action<string, int, bool> PluginEqBandOnEvt;
        public Action<string, int, int> PluginEqShapeEvt;
        public Action<string, int, int, float> PluginEqFreqEvt;
        public Action<string, int, int, float> PluginEqQEvt;
        public Action<string, int, int, float> PluginEqGainEvt;
        public Action<string, int, int, float> PluginEqSlopeEvt;
        public Action<string, int, int, float, float, float> PluginEqSuperMessageEvt;
    }
}
