/*
 * Bridges the hub's VR controls and the audio plugins over OSC. Hub events subscribed in OnEnable
 * become OSC messages, built on reused cached OscMessage objects, and go to the master output when
 * the uid is "master" and to the channel output otherwise. Incoming OSC on three inputs goes
 * through ParseOSCIn, which splits the address, filters by the track registry in TrackIDandInfo
 * and dispatches through MethodDictionary to handlers that raise HubOutbound_S events. "trackname"
 * messages fill the registry, and its per-track flags gate input and drop echoes of values VR is
 * holding. Update redraws the message consoles and fades the traffic indicators.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using UnityEngine.UI;
using StudioX.Network;
using StudioX;
using StudioX.Utilities;
using StudioX.Profiles;
using System;
using System.Globalization;

/**
 * 
 * Serverlly interacts with the plugins
 * 
 * 
 */

public class HubPluginManager : StudioxNetworkBase
{
    /**
     * 
     * Dependent UI Components
     * 
     */

    [SerializeField]
    private Image pluginIndicator;

    /// <summary>
    /// The output IP and port fields only display the values OpenPorts opened with; the code writes
    /// them and never reads them back, so typing into them changes nothing.
    /// </summary>
    [SerializeField]
    private InputField pluginOutIP;

    [SerializeField]
    private InputField pluginOutPort;

    [SerializeField]
    private InputField pluginInPort;


     /// <summary>
     /// These show the waveform and FFT input ports; fftInPort is the only display field OpenPorts
     /// checks for null before writing, so the others must be assigned.
     /// </summary>
     [SerializeField]
    private InputField waveformInPort;

     [SerializeField]
    private InputField fftInPort;

    /// <summary>
    /// Carries messages for every uid other than "master" through SendMessageToPlugin, plus all
    /// pan, pan width, mute and solo messages sent on it directly; Start mirrors its traffic into
    /// the outbound console.
    /// </summary>
    [SerializeField]
    private OscOut pluginChannelOSCOut;


    /// <summary>
    /// Receives only messages addressed to "master"; Start maps no console to it, so master sends
    /// never show in the outbound display.
    /// </summary>
    [SerializeField]
    private OscOut pluginMasterOSCOut;

    /// <summary>
    /// All three inputs share ParseOSCIn, so any message type can arrive on any of them; each also
    /// feeds its own console.
    /// </summary>
    [SerializeField]
    private OscIn pluginOSCIn;

     [SerializeField]
    private OscIn waveformOSCIN;

     [SerializeField]
    private OscIn fftOscIn;

    /// <summary>
    /// Consoles and indicators are optional: Update and FlashIndicator skip any left unassigned.
    /// </summary>
    [SerializeField]
    private Text outConsole;

    [SerializeField]
    private Image outIndicator;

    [SerializeField]
    private Text inConsole;

    [SerializeField]
    private Image inIndicator;

     [SerializeField]
     private Text waveFormConsole;

     [SerializeField]
     private Image waveFormIndicator;

      [SerializeField]
      private Text fftConsole;

      [SerializeField]
      private Image fftIndicator;


     /**
      * 
      * Internal Used Variables
      * 
      */

    [SerializeField]
     private bool IgnoreMetering = false;

    [SerializeField]
    private bool IgnoreFFT = true;

    /// <summary>
    /// Only OpenPorts sets this true and only ClosePort sets it false; OnDisable copies it into
    /// reopenPortsOnEnable before closing.
    /// </summary>
    [SerializeField]
    private bool arePortsOpen = false;

    /// <summary>
    /// Starts false so that the first OnEnable, which Unity runs before Start, leaves the opening
    /// to Start and the ports are not opened twice.
    /// </summary>
    private bool reopenPortsOnEnable = false;

     [SerializeField]
    private int activePluginToolCountInVR = 0;

    /**
     * 
     * Local Plugin Caches
     * 
     */

    OscMessage inGainMessage = new OscMessage("/studiox/ingain");
    /// <summary>
    /// Each cached message keeps its address and is cleared and refilled on every send, so one
    /// object per address is reused instead of allocating per call.
    /// </summary>
    OscMessage volumeMessage = new OscMessage("/studiox/outgain");
    OscMessage panMessage = new OscMessage("/studiox/pan");
    OscMessage panWidthMessage = new OscMessage("/studiox/panwidth");
    OscMessage muteMessage = new OscMessage("/studiox/mute");
    OscMessage soloMessage = new OscMessage("/studiox/solo");
    OscMessage statusMessage = new OscMessage("/studiox/status");

    /// <summary>
    /// AllOut and PluginEqSuperMessage share this message and each clears it first, so it only ever
    /// holds the last bundle built.
    /// </summary>
    OscMessage superMessage = new OscMessage("/studiox/supermessage");
    OscMessage proxmityMessage = new OscMessage("/studiox/proximity");

    

    /**
     * 
     * Internal Used Variables
     * 
     */

    Dictionary<string, TrackInfo> TrackIDandInfo = new Dictionary<string, TrackInfo>();
    /// <summary>
    /// TrackIDandInfo above maps a track uid to its TrackInfo; only "trackname" messages add
    /// entries, only RemoveUnresponsivePlugins removes them, and "master" is never stored. This
    /// builder is reused by Update for all four consoles and cleared before each, so one console's
    /// text never leaks into the next.
    /// </summary>
    StringBuilder stringBuilder = new StringBuilder();

    /// <summary>
    /// Keyed by the third segment of an OSC address; it stays null until MapMethodDictionary runs
    /// in Start.
    /// </summary>
    Dictionary<string, System.Action<string, OscMessage>> MethodDictionary;
    /// <summary>
    /// Caps each console queue at 10 entries and sizes the matching arrays, which must be at least
    /// as long as the queue for Queue.CopyTo to fit.
    /// </summary>
    const int messageBufferCapacity = 10;

    /// <summary>
    /// Fixed arrays Update copies the queues into; slots beyond the queue's count stay null and
    /// print as blank lines.
    /// </summary>
    string[] outMessageBuffer = new string[messageBufferCapacity];
    string[] inMessageBuffer = new string[messageBufferCapacity];
    string[] waveFormMessageBuffer = new string[messageBufferCapacity];
    string[] fftMessageBuffer = new string[messageBufferCapacity];

    /// <summary>
    /// Hold the latest message strings per stream; the Display methods drop the oldest before
    /// adding once 10 are held, so the count never goes past capacity or drops below what it has
    /// reached.
    /// </summary>
    Queue<string> outBoundMessageStringQueue = new Queue<string>(messageBufferCapacity);
    Queue<string> inBoundMessageStringQueue = new Queue<string>(messageBufferCapacity);
    Queue<string> waveFormMessageStringQueue = new Queue<string>(messageBufferCapacity);
    Queue<string> fftMessageStringQueue = new Queue<string>(messageBufferCapacity);

    /// <summary>
    /// An indicator stays lit for at least 0.05 seconds after its last message: one received at
    /// 10.00 s keeps it lit until the first frame after 10.05 s.
    /// </summary>
    const float cutOffTime = 0.05f;
    /// <summary>
    /// Set only by ParseOSCIn after a dispatched message; Update turns the plugin indicator neutral
    /// once 5 seconds pass without one.
    /// </summary>
    float lastTimeAValidMessageWasReceived;
    float lastTimeInboundFlashed;
    float lastTimeOutBoundFlashed;
    float lastTimeFFTFlashed;
    float lastTimeWaveFormFlashed;




    /// <summary>
    /// Monobehaviour Functions
    /// </summary>



    private void Start()
    {
        // The dispatch table must exist before any port opens, since ParseOSCIn reads it for every
        // incoming message.
        MapMethodDictionary();
        MapOSCin();

        // Only the channel output is mirrored to the outbound console; each input gets both the
        // parser from MapOSCin and its own console display.
        pluginChannelOSCOut.MapAnyMessage(DisplayOutgoingMessages);
        pluginOSCIn.MapAnyMessage(DisplayIncomingMessage);
        waveformOSCIN.MapAnyMessage(DisplayWaveFormMessage);
        fftOscIn.MapAnyMessage(DisplayFFtMessage);

        // Ports open here on the first run; after a disable, OnEnable reopens them if they were
        // open.
        OpenPorts();

    }


    private void Update()
    {
        // Each console block copies its queue into the fixed array and prints from the last slot
        // down, so the newest line is on top once the queue is full. With three messages A, B and
        // C, slots 3 to 9 are null and print as seven blank lines, followed by C, B, A.
        if (outConsole)
        {
            stringBuilder.Clear();

            outBoundMessageStringQueue.CopyTo(outMessageBuffer, 0);

            for (int i = outMessageBuffer.Length - 1; i >= 0; i--)
            {
                stringBuilder.AppendLine(outMessageBuffer[i]);
            }

            outConsole.text = stringBuilder.ToString();
        }

        if (inConsole)
        {
            stringBuilder.Clear();

            inBoundMessageStringQueue.CopyTo(inMessageBuffer, 0);

            for (int i = inMessageBuffer.Length - 1; i >= 0; i--)
            {
                stringBuilder.AppendLine(inMessageBuffer[i]);
            }

            inConsole.text = stringBuilder.ToString();
        }

        if (waveFormConsole)
        {
            stringBuilder.Clear();

            waveFormMessageStringQueue.CopyTo(waveFormMessageBuffer, 0);

            for (int i = waveFormMessageBuffer.Length - 1; i >= 0; i--)
            {
                stringBuilder.AppendLine(waveFormMessageBuffer[i]);
            }

            waveFormConsole.text = stringBuilder.ToString();
        }

        if (fftConsole)
        {
            stringBuilder.Clear();

            fftMessageStringQueue.CopyTo(fftMessageBuffer, 0);

            for (int i = fftMessageBuffer.Length - 1; i >= 0; i--)
            {
                stringBuilder.AppendLine(fftMessageBuffer[i]);
            }

            fftConsole.text = stringBuilder.ToString();
        }



        // The plugin indicator stays positive while valid messages keep arriving and returns to
        // neutral 5 seconds after the last one, which also replaces the negative colour ClosePort
        // set.
        if (Time.time - lastTimeAValidMessageWasReceived > 5)
        {
            TogglePluginIndicator(DefaultSettings.IndicatorNeturalColor);
        }

        // Each traffic indicator goes grey once cutOffTime has passed since its last flash;
        // FlashIndicator lights it again on the next message.
        if(inIndicator != null && Time.time - lastTimeInboundFlashed > cutOffTime)
        {
            inIndicator.color =  Color.grey;
        }

        if(outIndicator != null && Time.time - lastTimeOutBoundFlashed > cutOffTime)
        {
            outIndicator.color = Color.grey;
        }

        if (fftIndicator != null && Time.time - lastTimeFFTFlashed > cutOffTime)
        {
            fftIndicator.color = Color.grey;
        }

        if (waveFormIndicator != null && Time.time - lastTimeWaveFormFlashed > cutOffTime)
        {
            waveFormIndicator.color = Color.grey;
        }
    }


    private void OnEnable()
    {
        // Subscribing on every enable and unsubscribing on every disable keeps the hub events
        // attached only while this component is enabled.
        SubscribeToPlayerEvents();

        // Ports that OnDisable closed are opened again; the first enable leaves them to Start.
        if (reopenPortsOnEnable)
        {
            OpenPorts();
        }
    }


    private void OnDisable()
    {
        // Unsubscribing first stops hub events from reaching the send methods before the outputs
        // close.
        UnSubscribeFromPlayerEvents();

        // Ports closed by the port toggle stay closed when this object is enabled again.
        reopenPortsOnEnable = arePortsOpen;
        // ClosePort clears arePortsOpen, which is why the flag is copied before this call.
        ClosePort();
    }

    /// <summary>
    /// Message Handling Logic
    /// </summary>

     private void ClosePort()
    {
        
        // Closes both outputs and all three inputs, then shows the negative colour on the plugin
        // indicator.
        pluginChannelOSCOut.Close();

        pluginMasterOSCOut.Close();

        pluginOSCIn.Close();

        waveformOSCIN.Close();

        fftOscIn.Close();


        TogglePluginIndicator(DefaultSettings.IndicatorNegativeColor);

        arePortsOpen = false;
    }

    /// <summary>
    /// A toggle that is on closes the ports and one that is off opens them.
    /// </summary>
    public void TogglePort(Toggle ToggleButton)
    {
        if(ToggleButton.isOn)
        {
           
            ClosePort();
        }
        else
        {
            OpenPorts();
        }
    }


    private void DisplayOutgoingMessages(OscMessage message)
    {
        // The queue is trimmed before adding, so it never holds more than 10; the indicator is lit
        // and its time stamped so Update knows when to grey it. The three other Display methods do
        // the same for their own stream.
        if (outBoundMessageStringQueue.Count >= messageBufferCapacity)
        {
            
            outBoundMessageStringQueue.Dequeue();
        }

        outBoundMessageStringQueue.Enqueue(message.ToString());

        FlashIndicator(outIndicator);

        lastTimeOutBoundFlashed = Time.time;
      
    }

    private void DisplayIncomingMessage(OscMessage message)
    {
        if (inBoundMessageStringQueue.Count >= messageBufferCapacity)
        {
           
            inBoundMessageStringQueue.Dequeue();
        }

        inBoundMessageStringQueue.Enqueue(message.ToString());

        FlashIndicator(inIndicator);

        lastTimeInboundFlashed = Time.time;
      
    }

     private void DisplayWaveFormMessage(OscMessage message)
    {
        if (waveFormMessageStringQueue.Count >= messageBufferCapacity)
        {
           
            waveFormMessageStringQueue.Dequeue();
        }

        waveFormMessageStringQueue.Enqueue(message.ToString());

        FlashIndicator(waveFormIndicator);

        lastTimeWaveFormFlashed = Time.time;
      
    }

     private void DisplayFFtMessage(OscMessage message)
    {
        if (fftMessageStringQueue.Count >= messageBufferCapacity)
        {
           
            fftMessageStringQueue.Dequeue();
        }

        fftMessageStringQueue.Enqueue(message.ToString());

        FlashIndicator(fftIndicator);

        lastTimeFFTFlashed = Time.time;
      
    }

    /// <summary>
    /// Unassigned indicators are skipped; the time stamp that later greys the indicator is set by
    /// the caller, not here.
    /// </summary>
    private void FlashIndicator(Image indicator)
    {
        if (indicator != null)
        {
            indicator.color = DefaultSettings.IndicatorPositiveColor;
        } 
    }



    // daw calls

    private void OpenPorts()
    {
        // Both outputs target this machine's own address, channel traffic on 7001 and master
        // traffic on 7002. The inputs listen on 7000 for plugin messages, 14000 for waveform and
        // 14001 for FFT.
        pluginChannelOSCOut.Open(7001, OscIn.localIpAddress);

        // The display fields are written with the same numbers passed to Open, so a port change
        // has to be made in both places.
        pluginOutIP.text = OscIn.localIpAddress;

        pluginOutPort.text = "7001";

        pluginMasterOSCOut.Open(7002, OscIn.localIpAddress);

        pluginOSCIn.Open(7000, "");

        pluginInPort.text = "7000";

         waveformOSCIN.Open(14000, "");

        waveformInPort.text = "14000";
   
         fftOscIn.Open(14001, "");

         if (fftInPort)
         {
             fftInPort.text = "14001";
         }

        // OnDisable reads the flag to know whether OnEnable should open the ports again.
        arePortsOpen = true;
    }

    /// <summary>
    /// All three inputs route to one parser and the input a message came in on is not passed on, so
    /// handlers are chosen by address alone.
    /// </summary>
    private void MapOSCin()
    {
        pluginOSCIn.MapAnyMessage(ParseOSCIn);

        waveformOSCIN.MapAnyMessage(ParseOSCIn);

        fftOscIn.MapAnyMessage(ParseOSCIn);
    }



    /// <summary>
    /// Keys must match the third address segment exactly, case included, so "/studiox/eqQ" selects
    /// "eqQ" and "/studiox/eqq" selects nothing. Several keys can share a handler, as "waveform"
    /// and "waveformStereo" both reach OnMetering. A type missing from this table is dropped by
    /// ParseOSCIn without refreshing the plugin indicator.
    /// </summary>
    private void MapMethodDictionary()
    {
       

        MethodDictionary = new Dictionary<string, System.Action<string, OscMessage>>()
        {
            { "ingain",         (uid, incomingMessage) => OnInGainChange(uid,incomingMessage) },
            { "outgain",        (uid, incomingMessage) => OnVolChange(uid,incomingMessage) },
            { "pan",            (uid, incomingMessage) => OnPanChange(uid,incomingMessage) },
            { "panwidth",       (uid, incomingMessage) => OnPanWidthChange(uid,incomingMessage) },
            { "mute",           (uid, incomingMessage) => OnMute(uid,incomingMessage) },
            { "solo",           (uid, incomingMessage) => OnSolo(uid,incomingMessage) },
            { "trackname",      (uid, incomingMessage) => RegisterChannelPluginIDandName(uid,incomingMessage) },

            { "waveformStereo", (uid, incomingMessage) => OnMetering(uid,incomingMessage) },
            { "waveform",       (uid, incomingMessage) => OnMetering(uid,incomingMessage) },
            { "fft",            (uid, incomingMessage) => OnFFT(uid,incomingMessage) },
            { "timecode",       (uid, incomingMessage) => TimeCode(uid,incomingMessage) },
            { "barsbeats",      (uid, incomingMessage) => BarsBeats(uid,incomingMessage) },
            { "trackcolour",    (uid, incomingMessage) => PluginColor(uid,incomingMessage) },

            { "proximity",      (uid, incomingMessage) => PluginProximity(uid,incomingMessage) },

            { "eqon",           (uid, incomingMessage) => PluginEQOn(uid,incomingMessage) },
            { "eqbandon",       (uid, incomingMessage) => PluginEQBandOn(uid,incomingMessage) },
            { "eqfreq",         (uid, incomingMessage) => PluginEQFreq(uid,incomingMessage) },
            { "eqQ",            (uid, incomingMessage) => PluginEQQ(uid,incomingMessage) },
            { "eqgain",         (uid, incomingMessage) => PluginEQGain(uid,incomingMessage) },
            { "eqslope",        (uid, incomingMessage) => PluginEQSlope(uid,incomingMessage) },
            { "eqshape",        (uid, incomingMessage) => PluginEQShape(uid,incomingMessage) },
             { "eqstatus",        (uid, incomingMessage) => PluginEQStatus(uid,incomingMessage) },

            { "compressoron",       (uid, incomingMessage) => OnPluginCompressorOn(uid,incomingMessage) },
            { "threshold",          (uid, incomingMessage) => OnPluginCompressorThreshold(uid,incomingMessage) },
            { "ratio",              (uid, incomingMessage) => OnPluginCompressorRatio(uid,incomingMessage) },
            { "knee",               (uid, incomingMessage) => OnPluginCompressorKnee(uid,incomingMessage) },
            { "attack",             (uid, incomingMessage) => OnPluginCompressorAttack(uid,incomingMessage) },
            { "release",            (uid, incomingMessage) => OnPluginCompressorRelease(uid,incomingMessage) },
            { "compressormix",      (uid, incomingMessage) => OnPluginCompressorMix(uid,incomingMessage) },
            { "compressormakeup",   (uid, incomingMessage) => OnPluginCompressorMakeUp(uid,incomingMessage) },
            { "compressormojo",     (uid, incomingMessage) => OnPluginCompressorMojo(uid,incomingMessage) },
            { "compressorcrush",    (uid, incomingMessage) => OnPluginCompressorCrush(uid,incomingMessage) },
            { "compressortype",     (uid, incomingMessage) => OnPluginCompressorType(uid,incomingMessage) },
            { "compressorarch",     (uid, incomingMessage) => OnPluginCompressorArch(uid,incomingMessage) },
            { "compressorlink",     (uid, incomingMessage) => OnPluginCompressorLink(uid,incomingMessage) },
            { "compressorgainred",     (uid, incomingMessage) => OnPluginCompressorGainRed(uid,incomingMessage) },
            { "compressorstatus",     (uid, incomingMessage) => OnPluginCompressorStatus(uid,incomingMessage) },
            { "compressorautomakeup",(uid, incomingMessage) => OnPluginCompressorAutoMakeup(uid,incomingMessage) },

            {"fftmag",(uid, incomingMessage) => OnFFTmag(uid,incomingMessage) },
            {"fftphase",(uid, incomingMessage) => OnFFTphase(uid,incomingMessage) },
        };

    }

    /// <summary>
    /// While on, OnMetering returns before any parsing, for master and tracks alike.
    /// </summary>
    public void ToggleIgnoreMetering(Toggle toggle)
    {
        IgnoreMetering = toggle.isOn;
    }

    public void ToggleIgnoreFFT(Toggle toggle)
    {
        IgnoreFFT = toggle.isOn;
    }

    OscMessage PluginFFTBinMessage = new OscMessage("/studiox/fftbin");
    /// <summary>
    /// Sends the uid and bin as its two arguments; the uid also picks the output port in
    /// SendMessageToPlugin.
    /// </summary>
    private void ChangePluginFFTbin(string uid, int bin)
    {
        PluginFFTBinMessage.Clear();
        PluginFFTBinMessage.Add(uid);
        PluginFFTBinMessage.Add(bin);

        SendMessageToPlugin(uid, PluginFFTBinMessage);
    }

    OscMessage PluginFFTOnMessage = new OscMessage("/studiox/ffton");
    /// <summary>
    /// The flag goes out as an int through ConvertBoolToInt, after the uid.
    /// </summary>
    private void ToggleFFT(string uid, bool onOff)
    {
        PluginFFTOnMessage.Clear();
        PluginFFTOnMessage.Add(uid);
        PluginFFTOnMessage.Add(ConvertBoolToInt(onOff));
        SendMessageToPlugin(uid, PluginFFTOnMessage);
    }

    /// <summary>
    /// Starts the staggered shutdown and returns at once; the per-track messages go out over later
    /// frames.
    /// </summary>
    private void TurnOffAllFFT()
    {
        StartCoroutine(DelayedFFTOffMessage());
    }

    /// <summary>
    /// One 0.1-second WaitForSeconds is reused for every step. With five tracks, master and the
    /// first track go out at once and the fifth about 0.4 seconds later.
    /// </summary>
    WaitForSeconds waitTimer = new WaitForSeconds(0.1f);
    private IEnumerator DelayedFFTOffMessage()
    {
        // Master is never in TrackIDandInfo, so it is switched off separately, before the tracks.
        ToggleFFT("master", false);

        // Every track is sent its own FFT-off message 0.1 seconds apart, so a large session does
        // not send all of them in the same frame. A copy is enumerated across the yields, since
        // tracks can be added or removed while this runs.
        foreach (var kvp in new List<KeyValuePair<string, TrackInfo>>(TrackIDandInfo))
        {
            ToggleFFT(kvp.Key, false);

            yield return waitTimer;
        }
    }


    //Compressor Core Calls

    OscMessage PluginCompressorOnMessage = new OscMessage("/studiox/compressoron");
    /// <summary>
    /// Every compressor sender puts the uid first, then either a touch flag and a normalized value,
    /// an on/off flag as an int, or an int passed through unchanged.
    /// </summary>
    private void PluginCompressorOn(string uid, bool onOff)
    {
        PluginCompressorOnMessage.Clear();
        PluginCompressorOnMessage.Add(uid);
        PluginCompressorOnMessage.Add(ConvertBoolToInt(onOff));
        SendMessageToPlugin(uid, PluginCompressorOnMessage);
    }


    OscMessage PluginCompressorThresholdMessage = new OscMessage("/studiox/threshold");
    /// <summary>
    /// The touch flag goes to the plugin as is; unlike VolumeOut these senders do not call
    /// SetTouchState, so compressor edits leave the track's echo flag untouched.
    /// </summary>
    private void PluginCompressorThreshold(string uid, int touchFlag, float normalizedValue)
    {
        PluginCompressorThresholdMessage.Clear();
        PluginCompressorThresholdMessage.Add(uid);
        PluginCompressorThresholdMessage.Add(touchFlag);
        PluginCompressorThresholdMessage.Add(normalizedValue);
        SendMessageToPlugin(uid, PluginCompressorThresholdMessage);

    }

    OscMessage PluginCompressorRatioMessage = new OscMessage("/studiox/ratio");
    private void PluginCompressorRatio(string uid, int touchFlag, float normalizedValue)
    {
        PluginCompressorRatioMessage.Clear();
        PluginCompressorRatioMessage.Add(uid);
        PluginCompressorRatioMessage.Add(touchFlag);
        PluginCompressorRatioMessage.Add(normalizedValue);
        SendMessageToPlugin(uid, PluginCompressorRatioMessage);

    }

    OscMessage PluginCompressorKneeMessage = new OscMessage("/studiox/knee");
    private void PluginCompressorKnee(string uid, int touchFlag, float normalizedValue)
    {
        PluginCompressorKneeMessage.Clear();
        PluginCompressorKneeMessage.Add(uid);
        PluginCompressorKneeMessage.Add(touchFlag);
        PluginCompressorKneeMessage.Add(normalizedValue);
        SendMessageToPlugin(uid, PluginCompressorKneeMessage);

    }

    OscMessage PluginCompressorAttackMessage = new OscMessage("/studiox/attack");
    private void PluginCompressorAttack(string uid, int touchFlag, float normalizedValue)
    {
        PluginCompressorAttackMessage.Clear();
        PluginCompressorAttackMessage.Add(uid);
        PluginCompressorAttackMessage.Add(touchFlag);
        PluginCompressorAttackMessage.Add(normalizedValue);
        SendMessageToPlugin(uid, PluginCompressorAttackMessage);

    }


    OscMessage PluginCompressorReleaseMessage = new OscMessage("/studiox/release");
    private void PluginCompressorRelease(string uid, int touchFlag, float normalizedValue)
    {
        PluginCompressorReleaseMessage.Clear();
        PluginCompressorReleaseMessage.Add(uid);
        PluginCompressorReleaseMessage.Add(touchFlag);
        PluginCompressorReleaseMessage.Add(normalizedValue);
        SendMessageToPlugin(uid, PluginCompressorReleaseMessage);

    }

    OscMessage PluginCompressorMixMessage = new OscMessage("/studiox/compressormix");
    private void PluginCompressorMix(string uid, int touchFlag, float normalizedValue)
    {
        PluginCompressorMixMessage.Clear();
        PluginCompressorMixMessage.Add(uid);
        PluginCompressorMixMessage.Add(touchFlag);
        PluginCompressorMixMessage.Add(normalizedValue);
        SendMessageToPlugin(uid, PluginCompressorMixMessage);
    }

    OscMessage PluginCompressorMakeUpMessage = new OscMessage("/studiox/compressormakeup");
    private void PluginCompressorMakeUp(string uid, int touchFlag, float normalizedValue)
    {
        PluginCompressorMakeUpMessage.Clear();
        PluginCompressorMakeUpMessage.Add(uid);
        PluginCompressorMakeUpMessage.Add(touchFlag);
        PluginCompressorMakeUpMessage.Add(normalizedValue);
        SendMessageToPlugin(uid, PluginCompressorMakeUpMessage);
    }

    OscMessage PluginCompressorMojoMessage = new OscMessage("/studiox/compressormojo");
    private void PluginCompressorMojo(string uid, bool onOff)
    {
        PluginCompressorMojoMessage.Clear();
        PluginCompressorMojoMessage.Add(uid);
        PluginCompressorMojoMessage.Add(ConvertBoolToInt(onOff));
        SendMessageToPlugin(uid, PluginCompressorMojoMessage);
    }


    OscMessage PluginCompressorCrushMessage = new OscMessage("/studiox/compressorcrush");
    private void PluginCompressorCrush(string uid, bool onOff)
    {
        PluginCompressorCrushMessage.Clear();
        PluginCompressorCrushMessage.Add(uid);
        PluginCompressorCrushMessage.Add(ConvertBoolToInt(onOff));
        SendMessageToPlugin(uid, PluginCompressorCrushMessage);
    }

    OscMessage PluginCompressorTypeMessage = new OscMessage("/studiox/compressortype");
    /// <summary>
    /// The type and architecture ints are passed through unchanged after the uid.
    /// </summary>
    private void PluginCompressorType(string uid, int compressorTypeEnum)
    {
        PluginCompressorTypeMessage.Clear();
        PluginCompressorTypeMessage.Add(uid);
        PluginCompressorTypeMessage.Add(compressorTypeEnum);
        SendMessageToPlugin(uid, PluginCompressorTypeMessage);
    }

    OscMessage PluginCompressorArchMessage = new OscMessage("/studiox/compressorarch");
    private void PluginCompressorArch(string uid, int archTypeEnum)
    {
        PluginCompressorArchMessage.Clear();
        PluginCompressorArchMessage.Add(uid);
        PluginCompressorArchMessage.Add(archTypeEnum);
        SendMessageToPlugin(uid, PluginCompressorArchMessage);
    }


    OscMessage PluginCompressorLinkMessage = new OscMessage("/studiox/compressorlink");
    private void PluginCompressorLink(string uid, bool onOff)
    {
        PluginCompressorLinkMessage.Clear();
        PluginCompressorLinkMessage.Add(uid);
        PluginCompressorLinkMessage.Add(ConvertBoolToInt(onOff));
        SendMessageToPlugin(uid, PluginCompressorLinkMessage);
    }


    OscMessage PluginCompressorAutoMakeUpMessage = new OscMessage("/studiox/compressorautomakeup");
    private void PluginCompressorAutoMakeUp(string uid, bool onOff)
    {
        PluginCompressorAutoMakeUpMessage.Clear();
        PluginCompressorAutoMakeUpMessage.Add(uid);
        PluginCompressorAutoMakeUpMessage.Add(ConvertBoolToInt(onOff));
        SendMessageToPlugin(uid, PluginCompressorAutoMakeUpMessage);
    }

    OscMessage EqOnMessage = new OscMessage("/studiox/eqon");
    public void PluginEqOn(string uid, bool onOff)
    {
        EqOnMessage.Clear();
        EqOnMessage.Add(uid);
        EqOnMessage.Add(ConvertBoolToInt(onOff));
        SendMessageToPlugin(uid, EqOnMessage);
    }

    OscMessage EqBandOnMessage = new OscMessage("/studiox/eqbandon");
    /// <summary>
    /// Argument order is uid, band index, then the on/off flag as an int.
    /// </summary>
    public void PluginEqBandOn(string uid, int eqIndex, bool onOff)
    {
        EqBandOnMessage.Clear();
        EqBandOnMessage.Add(uid);
        EqBandOnMessage.Add(eqIndex);
        EqBandOnMessage.Add(ConvertBoolToInt(onOff));
        SendMessageToPlugin(uid, EqBandOnMessage);
    }


    OscMessage EqGainMessage = new OscMessage("/studiox/eqgain");
    OscMessage EqFreqMessage = new OscMessage("/studiox/eqfreq");
    OscMessage EqQMessage = new OscMessage("/studiox/eqQ");
    OscMessage EqSlopeMessage = new OscMessage("/studiox/eqslope");

    /// <summary>
    /// The parameters list eqIndex before touchState, but the message carries touchState first,
    /// giving uid, touch, band, value; Q, gain and slope use the same layout.
    /// </summary>
    public void PluginEqFreq(string uid , int eqIndex, int touchState, float normalizedValue)
    {
        EqFreqMessage.Clear();
        EqFreqMessage.Add(uid);
        EqFreqMessage.Add(touchState);
        EqFreqMessage.Add(eqIndex);
        EqFreqMessage.Add(normalizedValue);
        SendMessageToPlugin(uid, EqFreqMessage);
    }

    public void PluginEqQ(string uid , int eqIndex, int touchState, float normalizedValue)
    {
        EqQMessage.Clear();
        EqQMessage.Add(uid);
        EqQMessage.Add(touchState);
        EqQMessage.Add(eqIndex);
        EqQMessage.Add(normalizedValue);
        SendMessageToPlugin(uid, EqQMessage);
    }

    public void PluginEqGain(string uid , int eqIndex, int touchState, float normalizedValue)
    {
        EqGainMessage.Clear();
        EqGainMessage.Add(uid);
        EqGainMessage.Add(touchState);
        EqGainMessage.Add(eqIndex);
        EqGainMessage.Add(normalizedValue);
        SendMessageToPlugin(uid, EqGainMessage);
    }

    public void PluginEqSlope(string uid, int eqIndex, int touchState, float normalizedValue)
    {
        EqSlopeMessage.Clear();
        EqSlopeMessage.Add(uid);
        EqSlopeMessage.Add(touchState);
        EqSlopeMessage.Add(eqIndex);
        EqSlopeMessage.Add(normalizedValue);
        SendMessageToPlugin(uid, EqSlopeMessage);
    }

    OscMessage EqShapeMessage = new OscMessage("/studiox/eqshape");
    /// <summary>
    /// Carries no touch state: uid, band index, then the shape int.
    /// </summary>
    public void PluginEqShape(string uid, int eqIndex, int shapeEnum)
    {
        EqShapeMessage.Clear();
        EqShapeMessage.Add(uid);
        EqShapeMessage.Add(eqIndex);
        EqShapeMessage.Add(shapeEnum);
        SendMessageToPlugin(uid, EqShapeMessage);
    }


    /// <summary>
    /// Packs slope or gain, frequency and Q for one band into one message, each as name, touch,
    /// band, value after the uid. Bands 0 and 9 send "eqslope" and all others "eqgain". Band 3 with
    /// touch 1, gain 0.5, freq 0.2 and Q 0.7 gives uid, "eqgain", 1, 3, 0.5, "eqfreq", 1, 3, 0.2,
    /// "eqQ", 1, 3, 0.7.
    /// </summary>
    public void PluginEqSuperMessage(string uid, int eqIndex, int touchState, float gainOrSlopeValue, float freqValue, float qValue)
    {
        superMessage.Clear();
        superMessage.Add(uid);

        if(eqIndex == 0 || eqIndex == 9)
        {
            superMessage.Add("eqslope");
            superMessage.Add(touchState);
            superMessage.Add(eqIndex);
            superMessage.Add(gainOrSlopeValue);

        }
        else
        {
            superMessage.Add("eqgain");
            superMessage.Add(touchState);
            superMessage.Add(eqIndex);
            superMessage.Add(gainOrSlopeValue);
        }


        superMessage.Add("eqfreq");
        superMessage.Add(touchState);
        superMessage.Add(eqIndex);
        superMessage.Add(freqValue);
        superMessage.Add("eqQ");
        superMessage.Add(touchState);
        superMessage.Add(eqIndex);
        superMessage.Add(qValue);
        SendMessageToPlugin(uid, superMessage);
    }

    private void PlayerToggledPlugins(string uid, bool onOff)
    {
        // Master has no registry entry, so for it the only effect is a status request when the
        // tool opens.
        if(uid == "master")
        {
            if (onOff)   // will only register on opening the tool so we can update UI
            {
                GetStatus(uid);
            }

            return;
           
        }
        
       
        // Unregistered tracks are ignored; the flag set below is what lets ParseOSCIn pass that
        // track's messages, other than "trackname", on to the handlers.
        if(!TrackIDandInfo.ContainsKey(uid))
        {
            return;
        }

        TrackIDandInfo[uid].isVRpluginActived = onOff;

        if (onOff)   // will only register on opening the tool so we can update UI
        {
            GetStatus(uid);
        }
    }


    /// <summary>
    /// NetworkBase Calls
    /// </summary>


    private void ProximityOut(string uid, int touchState, float normalizedValue)
    {
        // Like the volume and input gain senders, this records the touch state after sending, so
        // the plugin's echoes of this track's values are dropped while the control is held.
        proxmityMessage.Clear();
        proxmityMessage.Add(uid);
        proxmityMessage.Add(touchState);
        proxmityMessage.Add(normalizedValue);
        SendMessageToPlugin(uid, proxmityMessage);
        SetTouchState(uid, touchState);
    }

    /// <summary>
    /// Each bundle entry adds three arguments after the uid: address, touch state and value, so two
    /// entries give seven arguments. Only the first entry's touch state sets the track's echo flag,
    /// which means the bundle needs at least one entry.
    /// </summary>
    private void AllOut(string uid, PluginMessageBundle[] messageBundle)
    {
        superMessage.Clear();

        superMessage.Add(uid);

        for (int i = 0; i < messageBundle.Length;i++)
        {
            superMessage.Add(messageBundle[i].pluginMessageAddress);
            superMessage.Add(messageBundle[i].touchState);
            superMessage.Add(messageBundle[i].normalizedValue);
        }
       
        SendMessageToPlugin(uid, superMessage);

        SetTouchState(uid, messageBundle[0].touchState);
    }
    
    /// <summary>
    /// A "master" uid goes to the master output, and SetTouchState then does nothing because master
    /// has no registry entry.
    /// </summary>
    private void VolumeOut(string uid, int touchState, float normalizedValue)
    {
        volumeMessage.Clear();
        volumeMessage.Add(uid);
        volumeMessage.Add(touchState);
        volumeMessage.Add(normalizedValue);
        SendMessageToPlugin(uid, volumeMessage);
        SetTouchState(uid, touchState);
    }

    private void PluginInGainChange(string uid, int touchState, float normalizedValue)
    {
        inGainMessage.Clear();
        inGainMessage.Add(uid);
        inGainMessage.Add(touchState);
        inGainMessage.Add(normalizedValue);
        SendMessageToPlugin(uid, inGainMessage);
        SetTouchState(uid, touchState);
    }

    /// <summary>
    /// Sent on the channel output directly, so even a "master" uid goes to the channel port; pan
    /// width, mute and solo do the same.
    /// </summary>
    private void PanOut(string uid, int touchState, float normalizedValue)
    {
        panMessage.Clear();
        panMessage.Add(uid);
        panMessage.Add(touchState);
        panMessage.Add(normalizedValue);
        pluginChannelOSCOut.Send(panMessage);

        SetTouchState(uid, touchState);
    }

    private void PanWidthOut(string uid, int touchState, float normalizedValue)
    {
        panWidthMessage.Clear();
        panWidthMessage.Add(uid);
        panWidthMessage.Add(touchState);
        panWidthMessage.Add(normalizedValue);
        pluginChannelOSCOut.Send(panWidthMessage);

        SetTouchState(uid, touchState);
    }

    /// <summary>
    /// No touch state is recorded for mute or solo, and the inbound OnMute and OnSolo apply no echo
    /// filter either.
    /// </summary>
    private void DoMute(string uid, bool onOff)
    {
        muteMessage.Clear();
        muteMessage.Add(uid);
        muteMessage.Add(ConvertBoolToInt(onOff));
        pluginChannelOSCOut.Send(muteMessage);
    }

    private void DoSolo(string uid, bool onOff)
    {
        soloMessage.Clear();
        soloMessage.Add(uid);
        soloMessage.Add(ConvertBoolToInt(onOff));
        pluginChannelOSCOut.Send(soloMessage);
    }

    /// <summary>
    /// Sends the uid with a fixed 1; it runs for the hub's status event and when
    /// PlayerToggledPlugins opens a tool.
    /// </summary>
    private void GetStatus(string uid)
    {
        statusMessage.Clear();
        statusMessage.Add(uid);
        statusMessage.Add(1);
        SendMessageToPlugin(uid, statusMessage);
    }

    /// <summary>
    /// The uid string alone picks the output: exactly "master" goes to the master port, and any
    /// other value, unregistered ones included, goes to the channel port.
    /// </summary>
    private void SendMessageToPlugin(string uid, OscMessage message)
    {
        if(uid == "master")
        {
            pluginMasterOSCOut.Send(message);
        }
        else
        {
            pluginChannelOSCOut.Send(message);
        }
    }


    /// <summary>
    /// 
    /// OSC in Core Handling
    /// 
    /// </summary>

    private void ParseOSCIn(OscMessage incomingMessage)
    {
        // Splitting "/studiox/ingain" on '/' gives "", "studiox" and "ingain", so the type sits at
        // index 2; "/studiox" alone yields two parts and is rejected. The text of the second
        // segment is not checked.
        string[] adressString = incomingMessage.address.Split('/');
        
        if(adressString.Length < 3)
        {
            Debug.LogError("OSC url format needs to be 2 part, /studiox/action ");
            return;
        }

        string messageType = adressString[2];
        // Every incoming message carries the uid as argument 0; the handlers read their values
        // from index 1 on.
        string uid = GetStringValue(0, incomingMessage);

        if (messageType != "trackname" && uid != "master")  //registration will happen at the beginning or if the VR tool is out
        {
            // Track messages pass only once the track is registered and its VR tool is active;
            // "trackname" always passes so a new track can register, and master always passes.
            if (!TrackIDandInfo.ContainsKey(uid) || !TrackIDandInfo[uid].isVRpluginActived)
            {
                return;
            }
        }
         

        // The plugin indicator and the 5-second timer refresh only for a known type and only after
        // its handler returns, so a handler that throws leaves them unchanged.
        if (MethodDictionary.ContainsKey(messageType))
        {
            MethodDictionary[messageType].Invoke(uid, incomingMessage);

            lastTimeAValidMessageWasReceived = Time.time;
            TogglePluginIndicator(DefaultSettings.IndicatorPositiveColor);
        }
    }



    private void TogglePluginIndicator(Color color)
    {
        if (pluginIndicator != null)
        {
            pluginIndicator.color = color; 
        }
    }




   /// <summary>
   /// FFT magnitude and phase arrive as a single string at index 1 and are passed on without
   /// parsing.
   /// </summary>
   private void OnFFTmag(string uid, OscMessage incomingMessage)
   {
       string answer = GetStringValue(1, incomingMessage);

       HubOutbound_S.Instance.InvokeOnPluginFFTmagEvent(uid, answer);
   }

   private void OnFFTphase(string uid, OscMessage incomingMessage)
   {
       string answer = GetStringValue(1, incomingMessage);

       HubOutbound_S.Instance.InvokeOnPluginFFTphaseEvent(uid, answer);
   }



   /// <summary>
   /// Compressor replies read their value at index 1 and raise the matching hub event; unlike
   /// volume or pan they are not filtered by the touch state.
   /// </summary>
   public void OnPluginCompressorOn(string uid, OscMessage incomingMessage)
   {
       bool answerBool = ConvertIntToBool(GetIntValue(1, incomingMessage));

       HubOutbound_S.Instance.InvokeOnPluginCompressorOnEvt(uid, answerBool);
   }

   public void OnPluginCompressorThreshold(string uid, OscMessage incomingMessage)
   {
       float answerFloat = GetFloatValue(1, incomingMessage);

       HubOutbound_S.Instance.InvokeOnPluginCompressorThreshold(uid, answerFloat);
   }

   public void OnPluginCompressorRatio(string uid, OscMessage incomingMessage)
   {
       float answerFloat = GetFloatValue(1, incomingMessage);

       HubOutbound_S.Instance.InvokeOnPluginCompressorRatio(uid, answerFloat);
   }

   public void OnPluginCompressorKnee(string uid, OscMessage incomingMessage)
   {
       float answerFloat = GetFloatValue(1, incomingMessage);

       HubOutbound_S.Instance.InvokeOnPluginCompressorKnee(uid, answerFloat);
   }

   public void OnPluginCompressorAttack(string uid, OscMessage incomingMessage)
   {
       float answerFloat = GetFloatValue(1, incomingMessage);

       HubOutbound_S.Instance.InvokeOnPluginCompressorAttack(uid, answerFloat);
   }

   public void OnPluginCompressorRelease(string uid, OscMessage incomingMessage)
   {
       float answerFloat = GetFloatValue(1, incomingMessage);

       HubOutbound_S.Instance.InvokeOnPluginCompressorRelease(uid, answerFloat);
   }

   public void OnPluginCompressorMix(string uid, OscMessage incomingMessage)
   {
       float answerFloat = GetFloatValue(1, incomingMessage);

       HubOutbound_S.Instance.InvokeOnPluginCompressorMix(uid, answerFloat);
   }

   public void OnPluginCompressorMakeUp(string uid, OscMessage incomingMessage)
   {
       float answerFloat = GetFloatValue(1, incomingMessage);

       HubOutbound_S.Instance.InvokeOnPluginCompressorMakeUp(uid, answerFloat);
   }

   public void OnPluginCompressorMojo(string uid, OscMessage incomingMessage)
   {
       bool answerBool = ConvertIntToBool(GetIntValue(1, incomingMessage));

       HubOutbound_S.Instance.InvokeOnPluginCompressorMojo(uid, answerBool);
   }

   public void OnPluginCompressorCrush(string uid, OscMessage incomingMessage)
   {
       bool answerBool = ConvertIntToBool(GetIntValue(1, incomingMessage));

       HubOutbound_S.Instance.InvokeOnPluginCompressorCrush(uid, answerBool);
   }

   public void OnPluginCompressorType(string uid, OscMessage incomingMessage)
   {
       int answer = GetIntValue(1, incomingMessage);

       HubOutbound_S.Instance.InvokeOnPluginCompressorType(uid, answer);
   }

   public void OnPluginCompressorArch(string uid, OscMessage incomingMessage)
   {
       int answer = GetIntValue(1, incomingMessage);

       HubOutbound_S.Instance.InvokeOnPluginCompressorArch(uid, answer);
   }

   public void OnPluginCompressorLink(string uid, OscMessage incomingMessage)
   {
       bool answerBool = ConvertIntToBool(GetIntValue(1, incomingMessage));

       HubOutbound_S.Instance.InvokeOnPluginCompressorLink(uid, answerBool);
   }

   /// <summary>
   /// Gain reduction and status are forwarded as the raw string at index 1.
   /// </summary>
   public void OnPluginCompressorGainRed(string uid, OscMessage incomingMessage)
   {
       string answer = GetStringValue(1, incomingMessage);

       HubOutbound_S.Instance.InvokeOnPluginCompressorGainRed(uid, answer);
   }

   public void OnPluginCompressorStatus(string uid, OscMessage incomingMessage)
   {
       string answer = GetStringValue(1, incomingMessage);

       HubOutbound_S.Instance.InvokeOnPluginCompressorStatusEvt(uid, answer);
   }

   public void OnPluginCompressorAutoMakeup(string uid, OscMessage incomingMessage)
   {
       bool answerBool = ConvertIntToBool(GetIntValue(1, incomingMessage));

       HubOutbound_S.Instance.InvokeOnPluginCompressorAutoMakeUpEvt(uid, answerBool);
   }

    /// <summary>
    /// An empty or null status string raises no event.
    /// </summary>
    private void PluginEQStatus(string uid, OscMessage incomingMessage)
   {
       string answer = GetStringValue(1, incomingMessage);

       if (string.IsNullOrEmpty(answer)) return;

       HubOutbound_S.Instance.InvokeOnPluginEqStatusEvent(uid, answer);
       
   }

    private void PluginEQOn(string uid, OscMessage incomingMessage)
    {
        bool answerBool = ConvertIntToBool(GetIntValue(1, incomingMessage));

        HubOutbound_S.Instance.InvokeOnPluginEqOnEvent(uid, answerBool);
    }

    /// <summary>
    /// Inbound band messages carry the band index at 1 and the value at 2, with no touch state
    /// between them, unlike the outbound layout.
    /// </summary>
    private void PluginEQBandOn(string uid, OscMessage incomingMessage)
    {
        int answerInt = GetIntValue(1, incomingMessage);
        bool answerBool = ConvertIntToBool(GetIntValue(2, incomingMessage));

        HubOutbound_S.Instance.InvokeOnPluginEqBandOnEvent(uid, answerInt, answerBool);
    }



    private void PluginEQFreq(string uid, OscMessage incomingMessage)
    {
        int answerInt = GetIntValue(1, incomingMessage);
        float answerFloat = GetFloatValue(2, incomingMessage);

        HubOutbound_S.Instance.InvokeOnPluginEqFreqEvent(uid, answerInt, answerFloat);
    }

     private void PluginEQQ(string uid, OscMessage incomingMessage)
    {
        int answerInt = GetIntValue(1, incomingMessage);
        float answerFloat = GetFloatValue(2, incomingMessage);

        HubOutbound_S.Instance.InvokeOnPluginEqQEvent(uid, answerInt, answerFloat);
    }

    private void PluginEQGain(string uid, OscMessage incomingMessage)
    {
        int answerInt = GetIntValue(1, incomingMessage);
        float answerFloat = GetFloatValue(2, incomingMessage);

        HubOutbound_S.Instance.InvokeOnPluginEqGainEvent(uid, answerInt, answerFloat);
    }

    private void PluginEQSlope(string uid, OscMessage incomingMessage)
    {
        int answerInt = GetIntValue(1, incomingMessage);
        float answerFloat = GetFloatValue(2, incomingMessage);

        HubOutbound_S.Instance.InvokeOnPluginEqSlopeEvent(uid, answerInt, answerFloat);
    }

   private void PluginEQShape(string uid, OscMessage incomingMessage)
    {
        int answerInt = GetIntValue(1, incomingMessage);
        int valueInt = GetIntValue(2, incomingMessage);

        HubOutbound_S.Instance.InvokeOnPluginEqShapeEvent(uid, answerInt, valueInt);
    }

    private void PluginProximity(string uid, OscMessage incomingMessage)
    {
        if (!TrackIDandInfo.ContainsKey(uid))  //ignoring tracks that are not VR registered before
        {
            return;
        }

        // The echo flag belongs to the track, not to one control: while VR holds any control of a
        // track, its proximity, pan, pan width, volume and input gain echoes are all dropped until
        // a release clears the flag.
        if (TrackIDandInfo[uid].isVRcontrolingThis) return; //ignoring feedback loop

        float answer = GetFloatValue(1, incomingMessage);

        HubOutbound_S.Instance.InvokeOnPluginProximity(uid, answer);
    }

     /// <summary>
     /// The uid is not passed on; time code and bars/beats events carry only the three ints read
     /// from indexes 1 to 3.
     /// </summary>
     private void TimeCode(string uid, OscMessage incomingMessage)
    {
        int hh = GetIntValue(1, incomingMessage);
        int mm = GetIntValue(2, incomingMessage);
        int ss = GetIntValue(3, incomingMessage);
        HubOutbound_S.Instance.InvokeOnPluginTimeCode(hh,mm, ss);
    }

    /// <summary>
    /// The colour arrives as one int and is passed on unchanged.
    /// </summary>
    private void PluginColor(string uid, OscMessage incomingMessage)
    {
        int rgbInt = GetIntValue(1, incomingMessage);
        HubOutbound_S.Instance.InvokeOnPluginColor(uid,rgbInt);
    }

    private void BarsBeats(string uid, OscMessage incomingMessage)
    {
        int bars = GetIntValue(1, incomingMessage);
        int beats = GetIntValue(2, incomingMessage);
        int ticks = GetIntValue(3, incomingMessage);

        HubOutbound_S.Instance.InvokeOnPluginBarsBeatsEvent(bars,beats,ticks);

    }
    private void OnInGainChange(string uid, OscMessage incomingMessage)
    {
        float answer = GetFloatValue(1, incomingMessage);

        // Master values skip the registry and echo checks, since master is never registered and so
        // never carries a touch flag.
        if(uid == "master")
        {
            HubOutbound_S.Instance.InvokeOnPluginInGainChange(uid, answer);
            
        }
        else
        {
             if (!TrackIDandInfo.ContainsKey(uid))  //ignoring tracks that are not VR registered before
             {
                 return;
             }

            if (TrackIDandInfo[uid].isVRcontrolingThis) return; //ignoring feedback loop
            HubOutbound_S.Instance.InvokeOnPluginInGainChange(uid, answer);
        }

        
    }

    private void OnVolChange(string uid, OscMessage incomingMessage)
    {
        float answer = GetFloatValue(1, incomingMessage);
        if(uid == "master")
        {
            HubOutbound_S.Instance.InvokeOnPluginVolumeChange(uid, answer);
            
        }
        else
        {
             if (!TrackIDandInfo.ContainsKey(uid))  //ignoring tracks that are not VR registered before
             {
                 return;
             }

            if (TrackIDandInfo[uid].isVRcontrolingThis) return; //ignoring feedback loop
            HubOutbound_S.Instance.InvokeOnPluginVolumeChange(uid, answer);
        }
    }

    private void OnPanWidthChange(string uid, OscMessage incomingMessage)
    {
        if (!TrackIDandInfo.ContainsKey(uid))  //ignoring tracks that are not VR registered before
        {
            return;
        }

        if (TrackIDandInfo[uid].isVRcontrolingThis) return; //ignoring feedback loop

        float answer = GetFloatValue(1, incomingMessage);
        HubOutbound_S.Instance.InvokeOnPluginPanWidth(uid, answer);
    }


    private void OnPanChange(string uid, OscMessage incomingMessage)
    {
        if (!TrackIDandInfo.ContainsKey(uid))  //ignoring tracks that are not VR registered before
        {
            return;
        }

        if (TrackIDandInfo[uid].isVRcontrolingThis) return; //ignoring feedback loop

        float answer = GetFloatValue(1, incomingMessage);
        HubOutbound_S.Instance.InvokeOnPluginPan(uid, answer);
    }

    private void OnMute(string uid, OscMessage incomingMessage)
    {
        bool answer = ConvertIntToBool(GetIntValue(1, incomingMessage));
        HubOutbound_S.Instance.InvokeOnPluginMute(uid, answer);
    }

    private void OnSolo(string uid, OscMessage incomingMessage)
    {
        bool answer = ConvertIntToBool(GetIntValue(1, incomingMessage));

        HubOutbound_S.Instance.InvokeOnPluginSolo(uid, answer);
    }

    private void OnMetering(string uid, OscMessage incomingMessage)
    {
        
        if (IgnoreMetering) return;
        
        // Master metering skips the registry checks; a track needs an entry with its VR tool
        // active, the same rule ParseOSCIn applies.
        if (uid != "master")
        {
            if (!TrackIDandInfo.ContainsKey(uid))  //ignoring metering from tracks that are not VR registed before
            {
                return;
            }

            if(!TrackIDandInfo[uid].isVRpluginActived)
            {
                return;
            }
        }
            
        // The value is a comma-separated string, "l,r" or "l,r,ls,rs". "0.5,0.25" gives l 0.5, r
        // 0.25 and both surround values 0.
        // The plugin writes a point for the decimals, so the values are read the same way under
        // every culture.
        string[] vuStringArray = GetStringValue(1, incomingMessage).Split(',');
        // At least two values are needed: with a single value, index 1 is out of range, and a
        // value that is not a number makes float.Parse throw.
        float l = float.Parse(vuStringArray[0], CultureInfo.InvariantCulture);
        float r = float.Parse(vuStringArray[1], CultureInfo.InvariantCulture);

        float ls = 0;
        float rs = 0;

        // With more than two values the surround values are read, and a missing right surround
        // value stays 0.
        if (vuStringArray.Length > 2)
        {
            ls = float.Parse(vuStringArray[2], CultureInfo.InvariantCulture);
            rs = vuStringArray.Length > 3 ? float.Parse(vuStringArray[3], CultureInfo.InvariantCulture) : 0;
        }

        HubOutbound_S.Instance.InvokeOnPluginMetering(uid, l, r, ls, rs);
    }

     private void OnFFT(string uid, OscMessage incomingMessage)
    {
    }


    /// <summary>
    /// Each "trackname" message acts as a heartbeat: argument 1 is the name, 2 the channel count,
    /// and 3 a version string handed to the compatibility check, which runs for master too. Master
    /// only raises a ping event and is never stored.
    /// </summary>
    private void RegisterChannelPluginIDandName(string uid, OscMessage incomingMessage)
    {
        string name = GetStringValue(1, incomingMessage);
        int channelCount = GetIntValue(2, incomingMessage);

        string version = GetStringValue(3, incomingMessage);
        CompatibilityChecker.Instance.CheckIfPluginIsCompatiable(version);

        if(uid == "master")

        {
             HubOutbound_S.Instance.InvokeOnPluginPingEvt(uid);
        }
        else
        {

            // A known track refreshes its name and last ping time but keeps the channel count it
            // first registered with.
            if (TrackIDandInfo.ContainsKey(uid))
            {
                TrackIDandInfo[uid].trackName = name;

                TrackIDandInfo[uid].lastPinTime = Time.time;
            }
            else
            {
                // New tracks store the current time as their last ping, so
                // RemoveUnresponsivePlugins keeps them for 5 seconds without another ping.
                TrackInfo pluginInfo = new TrackInfo(name, channelCount, Time.time);

                TrackIDandInfo.Add(uid, pluginInfo);
            }
        }

        
    }
      


    private void OnGetPluginDetail(string uid)
    {
        // Master is answered with the fixed name "Master" and 2 channels; a track uid that is not
        // registered gets no reply.
        if(uid != "master")
        {
            TrackInfo info = GetTrackInfo(uid);

            if (info == null) return;
            HubOutbound_S.Instance.InvokeOnPluginDetails(uid, info.trackName, info.channelCount );
        }
        else
        {
            HubOutbound_S.Instance.InvokeOnPluginDetails(uid, "Master", 2);
        }
        
       
    }


    private void GetPluginList()
    {
        // Pruning runs first, so the list only holds tracks heard from within the last 5 seconds.
        RemoveUnresponsivePlugins();
        HubOutbound_S.Instance.InvokeOnGetPluginList(SerializePluginList());
    }


    private void SetTouchState(string uid, int touchEnum)
    {
        // Only registered tracks get a flag, so master and unknown uids are ignored.
        if(TrackIDandInfo.ContainsKey(uid))
        {
            TrackIDandInfo[uid].isVRcontrolingThis =  TouchStateToBool(touchEnum);
        }
    }

    private bool TouchStateToBool(int touchEnum)
    {
        // touch and during count as held; release and any other value count as not held, so an int
        // outside the enum falls to default and releases the track.
        switch( (PluginTouchState) touchEnum)
        {
            case PluginTouchState.touch:
            return true;

            case PluginTouchState.release:

            return false;

            case PluginTouchState.during:
            return true;

            default:
            return false;
        }
    }

    private void RemoveUnresponsivePlugins()
    {

        // Keys are collected first and removed afterwards, since a Dictionary can't be changed
        // while it is being enumerated. A track last pinged at 20.0 s is removed by a request at
        // 25.5 s; one pinged at 21.0 s stays.
        List<string> tobeRemoved = new List<string>();
        foreach (var kvp in TrackIDandInfo)
        {
            if(Time.time - kvp.Value.lastPinTime > 5f)
            {
                tobeRemoved.Add(kvp.Key);
            }
        }

        foreach(string uid in tobeRemoved)
        {
            TrackIDandInfo.Remove(uid);
        }
    }

    private string SerializePluginList()
    {
        // Each uid is followed by a comma, so "a" and "b" give "a,b," and an empty registry gives
        // an empty string. This local builder hides the field that Update uses.
        StringBuilder stringBuilder = new StringBuilder();
        foreach (var kvp in TrackIDandInfo)
        {
            stringBuilder.Append(kvp.Key);
            stringBuilder.Append(",");
            
        }

        return stringBuilder.ToString();

    }

    private TrackInfo GetTrackInfo(string uid)
    {
        // Returns null for an unknown uid, which OnGetPluginDetail checks before reading the
        // entry.
        if (!TrackIDandInfo.ContainsKey(uid))
        {
            return null;
        }

        return TrackIDandInfo[uid];
    }

    private string ConvertChannelCountToText(int channelCount)
    {
        // 1 gives "Mono", 2 gives "Stereo", and any other count gives "-".
        if (channelCount == 1)
        {
            return "Mono";
        }

        if (channelCount == 2)
        {
            return "Stereo";
        }

        return "-";
    }

    /// <summary>
    /// Player Events
    /// </summary>


    private void SubscribeToPlayerEvents()
    {
        // Every handler added here is removed in UnSubscribeFromPlayerEvents; a new handler needs
        // its matching removal there, or it stays attached to the hub instance after disable.
        HubInbound_S.Instance.OnToolsBeingToggled += OnVRToolsBeingToggled;
        HubInbound_S.Instance.GetPluginDetailsEvt += OnGetPluginDetail;
        HubInbound_S.Instance.GetPluginListEvt += GetPluginList;

        HubInbound_S.Instance.PluginAllChangeEvt += AllOut;

        HubInbound_S.Instance.PluginVolumeChangeEvt += VolumeOut;
        HubInbound_S.Instance.PluginInGainChangeEvt += PluginInGainChange;

        HubInbound_S.Instance.PluginPanEvt += PanOut;
        HubInbound_S.Instance.PluginPanWidthEvt += PanWidthOut;
        HubInbound_S.Instance.PluginMuteEvt += DoMute;
        HubInbound_S.Instance.PluginSoloEvt += DoSolo;
        HubInbound_S.Instance.GetPluginStatusEvt += GetStatus;

        HubInbound_S.Instance.PluginProximityEvt += ProximityOut;
        HubInbound_S.Instance.TogglePluginEvt += PlayerToggledPlugins;


        //  EQ callls
        HubInbound_S.Instance.PluginEqOnEvt += PluginEqOn;
        HubInbound_S.Instance.PluginEqBandOnEvt += PluginEqBandOn;
        HubInbound_S.Instance.PluginEqFreqEvt += PluginEqFreq;
        HubInbound_S.Instance.PluginEqQEvt += PluginEqQ;
        HubInbound_S.Instance.PluginEqGainEvt += PluginEqGain;
        HubInbound_S.Instance.PluginEqSlopeEvt += PluginEqSlope;
        HubInbound_S.Instance.PluginEqShapeEvt += PluginEqShape;
        HubInbound_S.Instance.PluginEqSuperMessageEvt += PluginEqSuperMessage;

        // Compressor Calls
        HubInbound_S.Instance.PluginCompressorOnEvt += PluginCompressorOn;
        HubInbound_S.Instance.PluginCompressorThresholdEvt += PluginCompressorThreshold; 
        HubInbound_S.Instance.PluginCompressorRatioEvt += PluginCompressorRatio; 
        HubInbound_S.Instance.PluginCompressorKneeEvt += PluginCompressorKnee; 
        HubInbound_S.Instance.PluginCompressorAttackEvt += PluginCompressorAttack; 
        HubInbound_S.Instance.PluginCompressorReleaseEvt += PluginCompressorRelease; 
        HubInbound_S.Instance.PluginCompressorMixEvt += PluginCompressorMix; 
        HubInbound_S.Instance.PluginCompressorMakeUpEvt += PluginCompressorMakeUp; 
        HubInbound_S.Instance.PluginCompressorMojoEvt += PluginCompressorMojo ;
        HubInbound_S.Instance.PluginCompressorCrushEvt += PluginCompressorCrush ;
        HubInbound_S.Instance.PluginCompressorTypeEvt += PluginCompressorType ;
        HubInbound_S.Instance.PluginCompressorArchEvt += PluginCompressorArch;
        HubInbound_S.Instance.PluginCompressorLinkEvt += PluginCompressorLink;
        HubInbound_S.Instance.PluginCompressorAutoMakeUpEvt += PluginCompressorAutoMakeUp;


        // FFT callls

         HubInbound_S.Instance.ChangePluginFFTbinEvt += ChangePluginFFTbin;
         HubInbound_S.Instance.TogglePluginFFTEvt += ToggleFFT;
         HubInbound_S.Instance.TurnOffAllFFTEvt += TurnOffAllFFT;
    }

    private void UnSubscribeFromPlayerEvents()
    {
         HubInbound_S.Instance.OnToolsBeingToggled -= OnVRToolsBeingToggled;
        HubInbound_S.Instance.GetPluginDetailsEvt -= OnGetPluginDetail;
        HubInbound_S.Instance.GetPluginListEvt -= GetPluginList;

        
         HubInbound_S.Instance.PluginAllChangeEvt -= AllOut;
        HubInbound_S.Instance.PluginVolumeChangeEvt -= VolumeOut;
        HubInbound_S.Instance.PluginInGainChangeEvt -= PluginInGainChange;
        HubInbound_S.Instance.PluginPanEvt -= PanOut;
        HubInbound_S.Instance.PluginPanWidthEvt -= PanWidthOut;
        HubInbound_S.Instance.PluginMuteEvt -= DoMute;
        HubInbound_S.Instance.PluginSoloEvt -= DoSolo;

        HubInbound_S.Instance.GetPluginStatusEvt -= GetStatus;
        HubInbound_S.Instance.PluginProximityEvt -= ProximityOut;
        HubInbound_S.Instance.TogglePluginEvt -= PlayerToggledPlugins;

         //  EQ callls
        HubInbound_S.Instance.PluginEqOnEvt -= PluginEqOn;
        HubInbound_S.Instance.PluginEqBandOnEvt -= PluginEqBandOn;
        HubInbound_S.Instance.PluginEqFreqEvt -= PluginEqFreq;
        HubInbound_S.Instance.PluginEqQEvt -= PluginEqQ;
        HubInbound_S.Instance.PluginEqGainEvt -= PluginEqGain;
        HubInbound_S.Instance.PluginEqSlopeEvt -= PluginEqSlope;
        HubInbound_S.Instance.PluginEqShapeEvt -= PluginEqShape;
        HubInbound_S.Instance.PluginEqSuperMessageEvt -= PluginEqSuperMessage;


        // Compressor Calls
        HubInbound_S.Instance.PluginCompressorOnEvt -= PluginCompressorOn;
        HubInbound_S.Instance.PluginCompressorThresholdEvt -= PluginCompressorThreshold; 
        HubInbound_S.Instance.PluginCompressorRatioEvt -= PluginCompressorRatio; 
        HubInbound_S.Instance.PluginCompressorKneeEvt -= PluginCompressorKnee; 
        HubInbound_S.Instance.PluginCompressorAttackEvt -= PluginCompressorAttack; 
        HubInbound_S.Instance.PluginCompressorReleaseEvt -= PluginCompressorRelease; 
        HubInbound_S.Instance.PluginCompressorMixEvt -= PluginCompressorMix; 
        HubInbound_S.Instance.PluginCompressorMakeUpEvt -= PluginCompressorMakeUp; 
        HubInbound_S.Instance.PluginCompressorMojoEvt -= PluginCompressorMojo;
        HubInbound_S.Instance.PluginCompressorCrushEvt -= PluginCompressorCrush ;
        HubInbound_S.Instance.PluginCompressorTypeEvt -= PluginCompressorType ;
        HubInbound_S.Instance.PluginCompressorArchEvt -= PluginCompressorArch;
        HubInbound_S.Instance.PluginCompressorLinkEvt -= PluginCompressorLink;
        HubInbound_S.Instance.PluginCompressorAutoMakeUpEvt -= PluginCompressorAutoMakeUp;

          //  FFT calls

         HubInbound_S.Instance.ChangePluginFFTbinEvt -= ChangePluginFFTbin;
         HubInbound_S.Instance.TogglePluginFFTEvt -= ToggleFFT;
         HubInbound_S.Instance.TurnOffAllFFTEvt -= TurnOffAllFFT;
    }

    /// <summary>
    /// 
    /// Listens to the HUB event to shut down FFT in the plugins when the spectralizer is toggled off.
    /// 
    /// </summary>
    private void OnVRToolsBeingToggled(InteractableType key, bool onOff)
    {
        

        // Only closing the spectralizer acts here: it starts the staggered FFT shutdown for master
        // and every registered track. Other tools and opening are ignored.
        if(key == InteractableType.spectralizer)
        {
            if(!onOff)
            {
                
                StartCoroutine(DelayedFFTOffMessage());

                ToggleFFT("master", false);
            }
        }
    }
}
