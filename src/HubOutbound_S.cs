/*
 * Relays values from the plugins to subscribers through one shared instance: each event has a
 * matching Invoke method that raises it with its arguments unchanged and in the same order.
 * Nothing is stored or converted here, so a value raised while no handler is attached is simply
 * dropped, and handlers run synchronously inside the Invoke call. Every event carries a track uid
 * first, except the plugin list and the two transport position events.
 */
using System;

namespace StudioX
{
    /**
     * 
     * The plugins' answers to the VR side: HubPluginManager calls each Invoke method, which raises
     * the event of the same name less "Invoke" that the VR tools subscribe to.
     * 
     */
    public class HubOutbound_S
    {
        /// <summary>
        /// Subscribers and the raiser must both use this instance; an object made with new has its
        /// own separate events, unconnected to this one.
        /// </summary>
        public static readonly HubOutbound_S Instance = new HubOutbound_S();

        /// <summary>
        /// Declared as an event, so outside code can only add or remove handlers and only this
        /// class can raise it, which is why each event has a public Invoke method beside it.
        /// </summary>
        public event Action<string, float> OnPluginVolumeChange;
        public void InvokeOnPluginVolumeChange(string uid, float value)
        {
            // The null-conditional call reads the delegate once and does nothing when no handler
            // is attached; with several handlers they run in subscription order, and an exception
            // in one skips the rest and reaches the Invoke caller.
            OnPluginVolumeChange?.Invoke(uid, value);
        }

        /// <summary>
        /// This and the other uid-and-float events share one delegate type, so a handler attached
        /// to the wrong event still compiles and silently receives another parameter's value.
        /// </summary>
        public event Action<string, float> OnPluginInGainChange;
        public void InvokeOnPluginInGainChange(string uid, float value)
        {
            OnPluginInGainChange?.Invoke(uid, value);
        }

        public event Action<string, float> OnPluginPan;
        public void InvokeOnPluginPan(string uid, float value)
        {
            OnPluginPan?.Invoke(uid, value);
        }

        public event Action<string, float> OnPluginPanWidth;
        public void InvokeOnPluginPanWidth(string uid, float value)
        {
            OnPluginPanWidth?.Invoke(uid, value);
        }

        public event Action<string, float> OnPluginProximity;
        public void InvokeOnPluginProximity(string uid, float value)
        {
            OnPluginProximity?.Invoke(uid, value);
        }

        public event Action<string, float> OnPluginCompressorThreshold;
        public void InvokeOnPluginCompressorThreshold(string uid, float value)
        {
            OnPluginCompressorThreshold?.Invoke(uid, value);
        }

        public event Action<string, float> OnPluginCompressorRatio;
        public void InvokeOnPluginCompressorRatio(string uid, float value)
        {
            OnPluginCompressorRatio?.Invoke(uid, value);
        }

        public event Action<string, float> OnPluginCompressorKnee;
        public void InvokeOnPluginCompressorKnee(string uid, float value)
        {
            OnPluginCompressorKnee?.Invoke(uid, value);
        }

        public event Action<string, float> OnPluginCompressorAttack;
        public void InvokeOnPluginCompressorAttack(string uid, float value)
        {
            OnPluginCompressorAttack?.Invoke(uid, value);
        }

        public event Action<string, float> OnPluginCompressorRelease;
        public void InvokeOnPluginCompressorRelease(string uid, float value)
        {
            OnPluginCompressorRelease?.Invoke(uid, value);
        }

        public event Action<string, float> OnPluginCompressorMix;
        public void InvokeOnPluginCompressorMix(string uid, float value)
        {
            OnPluginCompressorMix?.Invoke(uid, value);
        }

        public event Action<string, float> OnPluginCompressorMakeUp;
        public void InvokeOnPluginCompressorMakeUp(string uid, float value)
        {
            OnPluginCompressorMakeUp?.Invoke(uid, value);
        }

        public event Action<string, bool> OnPluginMute;
        public void InvokeOnPluginMute(string uid, bool value)
        {
            OnPluginMute?.Invoke(uid, value);
        }

        public event Action<string, bool> OnPluginSolo;
        public void InvokeOnPluginSolo(string uid, bool value)
        {
            OnPluginSolo?.Invoke(uid, value);
        }

        public event Action<string, bool> OnPluginEqOnEvent;
        public void InvokeOnPluginEqOnEvent(string uid, bool value)
        {
            OnPluginEqOnEvent?.Invoke(uid, value);
        }

        public event Action<string, bool> OnPluginCompressorOnEvt;
        public void InvokeOnPluginCompressorOnEvt(string uid, bool value)
        {
            OnPluginCompressorOnEvt?.Invoke(uid, value);
        }

        public event Action<string, bool> OnPluginCompressorMojo;
        public void InvokeOnPluginCompressorMojo(string uid, bool value)
        {
            OnPluginCompressorMojo?.Invoke(uid, value);
        }

        public event Action<string, bool> OnPluginCompressorCrush;
        public void InvokeOnPluginCompressorCrush(string uid, bool value)
        {
            OnPluginCompressorCrush?.Invoke(uid, value);
        }

        public event Action<string, bool> OnPluginCompressorLink;
        public void InvokeOnPluginCompressorLink(string uid, bool value)
        {
            OnPluginCompressorLink?.Invoke(uid, value);
        }

        public event Action<string, bool> OnPluginCompressorAutoMakeUpEvt;
        public void InvokeOnPluginCompressorAutoMakeUpEvt(string uid, bool value)
        {
            OnPluginCompressorAutoMakeUpEvt?.Invoke(uid, value);
        }

        /// <summary>
        /// Status, gain reduction and FFT data arrive as strings and are handed on unparsed; any
        /// parsing and any handling of malformed text is left to the handlers.
        /// </summary>
        public event Action<string, string> OnPluginEqStatusEvent;
        public void InvokeOnPluginEqStatusEvent(string uid, string value)
        {
            OnPluginEqStatusEvent?.Invoke(uid, value);
        }

        public event Action<string, string> OnPluginCompressorGainRed;
        public void InvokeOnPluginCompressorGainRed(string uid, string value)
        {
            OnPluginCompressorGainRed?.Invoke(uid, value);
        }

        public event Action<string, string> OnPluginCompressorStatusEvt;
        public void InvokeOnPluginCompressorStatusEvt(string uid, string value)
        {
            OnPluginCompressorStatusEvt?.Invoke(uid, value);
        }

        public event Action<string, string> OnPluginFFTmagEvent;
        public void InvokeOnPluginFFTmagEvent(string uid, string value)
        {
            OnPluginFFTmagEvent?.Invoke(uid, value);
        }

        public event Action<string, string> OnPluginFFTphaseEvent;
        public void InvokeOnPluginFFTphaseEvent(string uid, string value)
        {
            OnPluginFFTphaseEvent?.Invoke(uid, value);
        }

        /// <summary>
        /// The colour is a plain int passed on as it came; this class does not turn it into a
        /// Color.
        /// </summary>
        public event Action<string, int> OnPluginColor;
        public void InvokeOnPluginColor(string uid, int value)
        {
            OnPluginColor?.Invoke(uid, value);
        }

        public event Action<string, int> OnPluginCompressorType;
        public void InvokeOnPluginCompressorType(string uid, int value)
        {
            OnPluginCompressorType?.Invoke(uid, value);
        }

        public event Action<string, int> OnPluginCompressorArch;
        public void InvokeOnPluginCompressorArch(string uid, int value)
        {
            OnPluginCompressorArch?.Invoke(uid, value);
        }

        /// <summary>
        /// The band index is forwarded without a range check, so each handler must cope with
        /// whatever index the caller passes.
        /// </summary>
        public event Action<string, int, float> OnPluginEqFreqEvent;
        public void InvokeOnPluginEqFreqEvent(string uid, int eqIndex, float value)
        {
            OnPluginEqFreqEvent?.Invoke(uid, eqIndex, value);
        }

        /// <summary>
        /// Frequency, Q, gain and slope share the uid, band index, value signature, so the same
        /// wrong-event risk applies here as for the float events above.
        /// </summary>
        public event Action<string, int, float> OnPluginEqQEvent;
        public void InvokeOnPluginEqQEvent(string uid, int eqIndex, float value)
        {
            OnPluginEqQEvent?.Invoke(uid, eqIndex, value);
        }

        public event Action<string, int, float> OnPluginEqGainEvent;
        public void InvokeOnPluginEqGainEvent(string uid, int eqIndex, float value)
        {
            OnPluginEqGainEvent?.Invoke(uid, eqIndex, value);
        }

        public event Action<string, int, float> OnPluginEqSlopeEvent;
        public void InvokeOnPluginEqSlopeEvent(string uid, int eqIndex, float value)
        {
            OnPluginEqSlopeEvent?.Invoke(uid, eqIndex, value);
        }

        public event Action<string, int, bool> OnPluginEqBandOnEvent;
        public void InvokeOnPluginEqBandOnEvent(string uid, int eqIndex, bool onOff)
        {
            OnPluginEqBandOnEvent?.Invoke(uid, eqIndex, onOff);
        }

        public event Action<string, int, int> OnPluginEqShapeEvent;
        public void InvokeOnPluginEqShapeEvent(string uid, int eqIndex, int shape)
        {
            OnPluginEqShapeEvent?.Invoke(uid, eqIndex, shape);
        }

        /// <summary>
        /// The four levels are passed by position as l, r, ls, rs; since all are float, arguments
        /// swapped at the call site would misroute channels without any error.
        /// </summary>
        public event Action<string, float, float, float, float> OnPluginMetering;
        public void InvokeOnPluginMetering(string uid, float l, float r, float ls, float rs)
        {
            OnPluginMetering?.Invoke(uid, l, r, ls, rs);
        }

        /// <summary>
        /// The channel count is forwarded as given; nothing here checks it against the metering
        /// values raised for the same uid.
        /// </summary>
        public event Action<string, string, int> OnPluginDetails;
        public void InvokeOnPluginDetails(string uid, string name, int channelCount)
        {
            OnPluginDetails?.Invoke(uid, name, channelCount);
        }

        /// <summary>
        /// The whole list arrives as one string, and splitting it is left to the handlers.
        /// </summary>
        public event Action<string> OnGetPluginList;
        public void InvokeOnGetPluginList(string list)
        {
            OnGetPluginList?.Invoke(list);
        }

        /// <summary>
        /// A ping carries only the uid and no value.
        /// </summary>
        public event Action<string> OnPluginPingEvt;
        public void InvokeOnPluginPingEvt(string uid)
        {
            OnPluginPingEvt?.Invoke(uid);
        }

        /// <summary>
        /// Transport time carries no uid, so every handler gets the same position whatever track it
        /// watches; hours, minutes and seconds are not range-checked.
        /// </summary>
        public event Action<int, int, int> OnPluginTimeCode;
        public void InvokeOnPluginTimeCode(int hh, int mm, int ss)
        {
            OnPluginTimeCode?.Invoke(hh, mm, ss);
        }

        /// <summary>
        /// Like the timecode, the bar, beat and tick counts are forwarded as three ints with no uid
        /// and no validation.
        /// </summary>
        public event Action<int, int, int> OnPluginBarsBeatsEvent;
        public void InvokeOnPluginBarsBeatsEvent(int bars, int beats, int ticks)
        {
            OnPluginBarsBeatsEvent?.Invoke(bars, beats, ticks);
        }
    }
}
