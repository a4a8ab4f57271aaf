/*
 * Drives the hub through its outer surfaces, one behaviour per test. Plugin traffic is played over
 * UDP into 7000, 14000 and 14001, and VR requests are raised on HubInbound_S. Results are read
 * back from what lands on 7001 and 7002, the events recorded off HubOutbound_S, the scene's texts
 * and colours, and the captured error log. Every test starts after the base constructor's first
 * frame, so the hub's ports are already open. Time moves only through scene.loop.Step with an
 * explicit delta, and AssertSent and AssertForwarded clear what they check, so a later check sees
 * only what followed the earlier one.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using StudioX;
using StudioX.Profiles;
using StudioX.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// xunit builds a new instance for each test, so every test gets its own scene, recorders and
/// listening ports.
/// </summary>
public class HubTests : HubTest
{
    [Fact]
    public void Link_OpensFivePortsShowsThemAndThePortToggleClosesAndReopens()
    {
        Assert.Equal(new[] { "7001", "127.0.0.1", "7000", "14000", "14001" },
            new[] { "pluginOutPort", "pluginOutIP", "pluginInPort", "waveformInPort", "fftInPort" }.Select(f => ((InputField)scene.fields[f]).text));
        // InPortsFree binds the three input ports itself, so it is false while the hub holds any
        // of them.
        Assert.False(InPortsFree());
        vr.GetPluginStatusEvt("t1");
        vr.GetPluginStatusEvt("master");
        // Each status request answers on its own port, which shows that both outgoing links work.
        AssertSent(toChannel, "/studiox/status t1 1");
        AssertSent(toMaster, "/studiox/status master 1");

        // The port toggle releases all three input ports at once.
        scene.Click("port");
        Assert.True(InPortsFree());

        scene.Click("port");
        // Play returns only after fftOscIn has counted a message; its WaitFor would time out if
        // the second click had not reopened 14001.
        Play(14001, "/studiox/fftmag", "master", "1");
    }

    [Fact]
    public void Link_DisablingTheHubClosesItsPortsAndEnablingReopensThem()
    {
        Assert.False(InPortsFree());
        // Disabling the hub releases the ports with no frame stepped, and re-enabling takes them
        // back just as directly.
        scene.loop.Disable(scene.hub);
        Assert.True(InPortsFree());

        scene.loop.Enable(scene.hub);
        Assert.False(InPortsFree());
        vr.GetPluginStatusEvt("t1");
        AssertSent(toChannel, "/studiox/status t1 1");
    }

    [Fact]
    public void Consoles_ShowTheTenNewestNewestFirstAndTheirIndicatorsFlash()
    {
        // Twelve unknown messages go to 7000. The console keeps ten, so t0 and t1 are gone.
        for (int i = 0; i < 12; i++)
        {
            Play(7000, "/studiox/nosuch", "t" + i);
        }

        // Range(2, 10) gives t2 to t11; reversed, t11 comes first, and each line ends in a
        // newline.
        Assert.Equal(string.Concat(Enumerable.Range(2, 10).Reverse().Select(i => "/studiox/nosuch t" + i + Environment.NewLine)), Text("inConsole"));

        vr.GetPluginStatusEvt("t1");
        Play(14000, "/studiox/waveform", "master", "0.5,0.5");
        Play(14001, "/studiox/fftmag", "master", "1,2");
        // Each console is checked only for the line it ends with, and a newline is required before
        // that line.
        Assert.EndsWith(Environment.NewLine + "/studiox/status t1 1" + Environment.NewLine, Text("outConsole"));
        Assert.EndsWith(Environment.NewLine + "/studiox/waveform master 0.5,0.5" + Environment.NewLine, Text("waveFormConsole"));
        Assert.EndsWith(Environment.NewLine + "/studiox/fftmag master 1,2" + Environment.NewLine, Text("fftConsole"));

        string[] indicators = { "outIndicator", "inIndicator", "waveFormIndicator", "fftIndicator" };
        // All four indicators turn positive on the traffic just sent, and a single 0.06-second
        // frame returns them to grey.
        Assert.All(indicators, i => Assert.Equal(DefaultSettings.IndicatorPositiveColor, Colour(i)));
        scene.loop.Step(0.06f);
        Assert.All(indicators, i => Assert.Equal(Color.grey, Colour(i)));
    }

    [Fact]
    public void PluginIndicator_PositiveOnAMessageNeutralAfterFiveSecondsNegativeOnClose()
    {
        // The timecode from master lights the plugin indicator; no registration is needed.
        Play(7000, "/studiox/timecode", "master", 0, 0, 1);
        Assert.Equal(DefaultSettings.IndicatorPositiveColor, Colour("pluginIndicator"));
        // After 4.9 seconds it is still positive and after 5.1 it is neutral, so the limit lies
        // between the two.
        scene.loop.Step(4.9f);
        Assert.Equal(DefaultSettings.IndicatorPositiveColor, Colour("pluginIndicator"));
        scene.loop.Step(0.2f);
        Assert.Equal(DefaultSettings.IndicatorNeturalColor, Colour("pluginIndicator"));

        // Closing the ports turns the indicator negative.
        scene.Click("port");
        Assert.Equal(DefaultSettings.IndicatorNegativeColor, Colour("pluginIndicator"));
    }

    [Fact]
    public void Rules_AShortAddressIsLoggedAndDroppedAnUnknownActionLeavesTheIndicator()
    {
        // Stepping past five seconds first makes the indicator neutral. Its colour afterwards
        // shows that neither message relit it.
        scene.loop.Step(5.1f);
        // An address with only one segment is logged as a URL format error and dropped.
        Play(7000, "/studiox", "master", 1);
        Play(7000, "/studiox/nosuch", "master", 1);

        Assert.Contains("Error: OSC url format", log.ToString());
        Assert.Equal(DefaultSettings.IndicatorNeturalColor, Colour("pluginIndicator"));
        // With no arguments, this asserts that neither message raised any event.
        AssertForwarded();
    }

    [Fact]
    public void Registration_RegistersATrackAndMasterPingsThroughTheVersionCheck()
    {
        // A track registers under its uid with its name, channel count and plugin version.
        Play(7000, "/studiox/trackname", "t1", "Vocals", 2, "1.0.0");
        // A master trackname is answered with a ping rather than a list entry. Its major version 2
        // differs from the checker's 1.0.0, which logs the warning.
        Play(7000, "/studiox/trackname", "master", "Master", 2, "2.0.0");
        vr.GetPluginListEvt();

        // The list is answered without a frame being stepped, as the uids each followed by a
        // comma.
        AssertForwarded("OnPluginPingEvt master", "OnGetPluginList t1,");
        Assert.Contains("Warning: Plugin version 2.0.0", log.ToString());
    }

    [Fact]
    public void Registration_AgainRefreshesTheNameAndTimeButKeepsTheChannelCount()
    {
        // Registering t1 again four seconds later renames it and resets its age. It survives eight
        // seconds in all, past the five-second limit, yet it keeps the first channel count of 2
        // rather than the new 1.
        Play(7000, "/studiox/trackname", "t1", "Vocals", 2, "1.0.0");
        scene.loop.Step(4);
        Play(7000, "/studiox/trackname", "t1", "Lead", 1, "1.0.0");
        scene.loop.Step(4);
        vr.GetPluginListEvt();
        vr.GetPluginDetailsEvt("t1");

        AssertForwarded("OnGetPluginList t1,", "OnPluginDetails t1 Lead 2");
    }

    [Fact]
    public void ListAndDetails_DropTracksSilentForOverFiveSecondsAndAnswerByUid()
    {
        // When the list is asked for, t1 is 5.5 seconds old and t2 is 2.5, so only t2 is listed
        // and t1's details request raises nothing.
        Register("t1");
        scene.loop.Step(3);
        Register("t2");
        scene.loop.Step(2.5f);
        vr.GetPluginListEvt();
        vr.GetPluginDetailsEvt("t2");
        // Master answers as Master with 2 channels, although it never registered in this test.
        vr.GetPluginDetailsEvt("master");
        vr.GetPluginDetailsEvt("t1");

        AssertForwarded("OnGetPluginList t2,", "OnPluginDetails t2 Track t2 2", "OnPluginDetails master Master 2");
    }

    [Fact]
    public void TrackTool_OpeningAsksForStatusAndLetsTheTrackThroughClosingStopsIt()
    {
        // The first eqon arrives before the tool is open and is dropped. Opening sends a status
        // request and lets the second through. After closing, the third is dropped again, so one
        // event is recorded.
        Register("t1");
        Play(7000, "/studiox/eqon", "t1", 1);
        vr.TogglePluginEvt("t1", true);
        AssertSent(toChannel, "/studiox/status t1 1");
        Play(7000, "/studiox/eqon", "t1", 1);
        vr.TogglePluginEvt("t1", false);
        Play(7000, "/studiox/eqon", "t1", 0);

        AssertForwarded("OnPluginEqOnEvent t1 True");
    }

    [Fact]
    public void InboundFilter_DropsUnregisteredTracksAndPassesTracknameAndMaster()
    {
        // t9 is opened before it has registered, so its solo is dropped and no status request goes
        // to 7001. Master needs no registration, and opening it sends its status request to 7002.
        vr.TogglePluginEvt("t9", true);
        vr.TogglePluginEvt("master", true);
        Play(7000, "/studiox/solo", "t9", 1);
        Play(7000, "/studiox/solo", "master", 1);
        // The trackname message passes the filter even for an unregistered uid; otherwise no track
        // could ever register.
        Register("t9");
        vr.GetPluginListEvt();

        AssertForwarded("OnPluginSolo master True", "OnGetPluginList t9,");
        AssertSent(toMaster, "/studiox/status master 1");
        Assert.Empty(toChannel);
    }

    [Fact]
    public void MixerControl_SendsEachControlToTheTrack()
    {
        // Each VR control becomes one message on 7001, in call order, as uid, touch state and
        // value. Volume is sent as outgain, and the booleans become 1 and 0.
        vr.PluginVolumeChangeEvt("t1", 0, 0.5f);
        vr.PluginInGainChangeEvt("t1", 1, 0.25f);
        vr.PluginPanEvt("t1", 2, 0.75f);
        vr.PluginPanWidthEvt("t1", 0, 1);
        vr.PluginProximityEvt("t1", 1, 0);
        vr.PluginMuteEvt("t1", true);
        vr.PluginSoloEvt("t1", false);
        vr.GetPluginStatusEvt("t1");
        // The bundle is flattened into one supermessage of address, touch state and value triples,
        // in array order.
        vr.PluginAllChangeEvt("t1", new[]
        {
            new PluginMessageBundle { pluginMessageAddress = "outgain", touchState = 0, normalizedValue = 0.5f },
            new PluginMessageBundle { pluginMessageAddress = "pan", touchState = 2, normalizedValue = 0.25f },
        });

        AssertSent(toChannel, "/studiox/outgain t1 0 0.5", "/studiox/ingain t1 1 0.25", "/studiox/pan t1 2 0.75", "/studiox/panwidth t1 0 1",
            "/studiox/proximity t1 1 0", "/studiox/mute t1 1", "/studiox/solo t1 0", "/studiox/status t1 1", "/studiox/supermessage t1 outgain 0 0.5 pan 2 0.25");
        Assert.Empty(toMaster);
    }

    [Fact]
    public void Routing_MasterGoesTo7002ButPanWidthMuteAndSoloTo7001()
    {
        // For master, only outgain and ingain go to 7002. Pan, panwidth, mute and solo still go to
        // 7001.
        vr.PluginVolumeChangeEvt("master", 0, 0.5f);
        vr.PluginInGainChangeEvt("master", 0, 0.5f);
        vr.PluginPanEvt("master", 0, 0.5f);
        vr.PluginPanWidthEvt("master", 0, 0.5f);
        vr.PluginMuteEvt("master", true);
        vr.PluginSoloEvt("master", true);

        AssertSent(toMaster, "/studiox/outgain master 0 0.5", "/studiox/ingain master 0 0.5");
        AssertSent(toChannel, "/studiox/pan master 0 0.5", "/studiox/panwidth master 0 0.5", "/studiox/mute master 1", "/studiox/solo master 1");
    }

    [Fact]
    public void MixerFeedback_IsForwarded()
    {
        // With t1 open, each feedback message raises its matching event. Outgain raises the volume
        // event, 1 and 0 arrive as True and False, and trackcolour keeps its integer.
        OpenTool("t1");
        Play(7000, "/studiox/ingain", "t1", 0.1f);
        Play(7000, "/studiox/outgain", "t1", 0.2f);
        Play(7000, "/studiox/pan", "t1", 0.3f);
        Play(7000, "/studiox/panwidth", "t1", 0.4f);
        Play(7000, "/studiox/proximity", "t1", 0.5f);
        Play(7000, "/studiox/mute", "t1", 1);
        Play(7000, "/studiox/solo", "t1", 0);
        Play(7000, "/studiox/trackcolour", "t1", 255);

        AssertForwarded("OnPluginInGainChange t1 0.1", "OnPluginVolumeChange t1 0.2", "OnPluginPan t1 0.3", "OnPluginPanWidth t1 0.4",
            "OnPluginProximity t1 0.5", "OnPluginMute t1 True", "OnPluginSolo t1 False", "OnPluginColor t1 255");
    }

    [Fact]
    public void FeedbackSuppression_DropsEchoesWhileVRHoldsTheControl()
    {
        OpenTool("t1");
        // After this touch on t1, all five echoes at 0.1 are dropped but mute passes. The
        // expectations fit a single state per track, set by whichever control VR used last.
        vr.PluginVolumeChangeEvt("t1", (int)PluginTouchState.touch, 0.5f);
        foreach (string action in new[] { "ingain", "outgain", "pan", "panwidth", "proximity" })
        {
            Play(7000, "/studiox/" + action, "t1", 0.1f);
        }

        Play(7000, "/studiox/mute", "t1", 1);
        // Release lets pan 0.2 through, during keeps proximity 0.3 dropped, and the unnamed state
        // 7 lets ingain 0.4 through.
        vr.PluginPanEvt("t1", (int)PluginTouchState.release, 0.5f);
        Play(7000, "/studiox/pan", "t1", 0.2f);
        vr.PluginProximityEvt("t1", (int)PluginTouchState.during, 0.5f);
        Play(7000, "/studiox/proximity", "t1", 0.3f);
        vr.PluginInGainChangeEvt("t1", 7, 0.5f);
        Play(7000, "/studiox/ingain", "t1", 0.4f);
        // Master's outgain and ingain echoes are both forwarded after this touch on master's
        // volume.
        vr.PluginVolumeChangeEvt("master", (int)PluginTouchState.touch, 0.5f);
        Play(7000, "/studiox/outgain", "master", 0.5f);
        Play(7000, "/studiox/ingain", "master", 0.6f);

        AssertForwarded("OnPluginMute t1 True", "OnPluginPan t1 0.2", "OnPluginInGainChange t1 0.4", "OnPluginVolumeChange master 0.5", "OnPluginInGainChange master 0.6");
    }

    [Fact]
    public void Metering_IsForwardedForMasterAndOpenTracksUntilIgnored()
    {
        // t1 is opened while t2 is only registered, so t2's waveform is dropped and master's
        // passes without being opened.
        OpenTool("t1");
        Register("t2");
        // The plugin always writes a point, whatever this machine's culture.
        CultureInfo culture = CultureInfo.CurrentCulture;
        // Under de-DE a comma is the decimal separator, so values read with the current culture
        // would come out wrong.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Play(14000, "/studiox/waveform", "master", "0.5,0.25");
            Play(14000, "/studiox/waveformStereo", "t1", "0.1,0.2,0.3,0.4");
            Play(14000, "/studiox/waveform", "t2", "0.1,0.2");
            Play(14000, "/studiox/waveform", "master", "0.5,0.25,0.1");
        }
        finally
        {
            // The culture is restored even when a Play fails its wait, so later code on this
            // thread parses as before.
            CultureInfo.CurrentCulture = culture;
        }

        // After the metering toggle is clicked, master's next waveform is not forwarded.
        scene.Click("metering");
        Play(14000, "/studiox/waveform", "master", "0.5,0.25");

        // Every metering event carries four values, padded with zeros: 0.5,0.25 becomes 0.5 0.25 0
        // 0, and the three-value string gains one zero.
        AssertForwarded("OnPluginMetering master 0.5 0.25 0 0", "OnPluginMetering t1 0.1 0.2 0.3 0.4", "OnPluginMetering master 0.5 0.25 0.1 0");
    }

    [Fact]
    public void Transport_IsForwarded()
    {
        // Transport events carry only the three integers, without the uid.
        Play(7000, "/studiox/timecode", "master", 1, 2, 3);
        Play(7000, "/studiox/barsbeats", "master", 4, 1, 960);

        AssertForwarded("OnPluginTimeCode 1 2 3", "OnPluginBarsBeatsEvent 4 1 960");
    }

    [Fact]
    public void EqControl_SendsTouchStateBeforeBandAndNamesTheSuperMessagesFirstGroupByBand()
    {
        // Freq, Q and gain take the band before the touch state but send touch then band, so band
        // 3 with touch 0 becomes 0 3.
        vr.PluginEqOnEvt("t1", true);
        vr.PluginEqBandOnEvt("t1", 3, false);
        vr.PluginEqFreqEvt("t1", 3, 0, 0.1f);
        vr.PluginEqQEvt("t1", 3, 1, 0.2f);
        vr.PluginEqGainEvt("t1", 3, 2, 0.3f);
        vr.PluginEqSlopeEvt("t1", 0, 0, 0.4f);
        vr.PluginEqShapeEvt("t1", 3, 2);
        // Band 9 with touch 0 starts with eqslope, and band 3 with touch 2 starts with eqgain.
        // Every group repeats the touch state then the band, and the three floats fill the groups
        // in order.
        vr.PluginEqSuperMessageEvt("t1", 9, 0, 0.5f, 0.6f, 0.7f);
        vr.PluginEqSuperMessageEvt("t1", 3, 2, 0.5f, 0.6f, 0.7f);

        AssertSent(toChannel, "/studiox/eqon t1 1", "/studiox/eqbandon t1 3 0", "/studiox/eqfreq t1 0 3 0.1", "/studiox/eqQ t1 1 3 0.2",
            "/studiox/eqgain t1 2 3 0.3", "/studiox/eqslope t1 0 0 0.4", "/studiox/eqshape t1 3 2",
            "/studiox/supermessage t1 eqslope 0 9 0.5 eqfreq 0 9 0.6 eqQ 0 9 0.7", "/studiox/supermessage t1 eqgain 2 3 0.5 eqfreq 2 3 0.6 eqQ 2 3 0.7");
    }

    [Fact]
    public void EqFeedback_IsForwardedAndAnEmptyStatusDropped()
    {
        // Master's EQ feedback is forwarded without any tool being opened.
        Play(7000, "/studiox/eqon", "master", 1);
        Play(7000, "/studiox/eqbandon", "master", 3, 1);
        Play(7000, "/studiox/eqfreq", "master", 3, 0.1f);
        Play(7000, "/studiox/eqQ", "master", 3, 0.2f);
        Play(7000, "/studiox/eqgain", "master", 3, 0.3f);
        Play(7000, "/studiox/eqslope", "master", 0, 0.4f);
        Play(7000, "/studiox/eqshape", "master", 3, 2);
        Play(7000, "/studiox/eqstatus", "master", "ok");
        // The empty status is dropped, while "ok" is forwarded.
        Play(7000, "/studiox/eqstatus", "master", "");

        AssertForwarded("OnPluginEqOnEvent master True", "OnPluginEqBandOnEvent master 3 True", "OnPluginEqFreqEvent master 3 0.1", "OnPluginEqQEvent master 3 0.2",
            "OnPluginEqGainEvent master 3 0.3", "OnPluginEqSlopeEvent master 0 0.4", "OnPluginEqShapeEvent master 3 2", "OnPluginEqStatusEvent master ok");
    }

    [Fact]
    public void CompressorControl_SendsEachControl()
    {
        // Booleans are sent as 1 or 0. Threshold through makeup carry the touch state before the
        // value, while type and arch send their integer alone.
        vr.PluginCompressorOnEvt("t1", true);
        vr.PluginCompressorThresholdEvt("t1", 0, 0.1f);
        vr.PluginCompressorRatioEvt("t1", 1, 0.2f);
        vr.PluginCompressorKneeEvt("t1", 2, 0.3f);
        vr.PluginCompressorAttackEvt("t1", 0, 0.4f);
        vr.PluginCompressorReleaseEvt("t1", 0, 0.5f);
        vr.PluginCompressorMixEvt("t1", 0, 0.6f);
        vr.PluginCompressorMakeUpEvt("t1", 0, 0.7f);
        vr.PluginCompressorMojoEvt("t1", true);
        vr.PluginCompressorCrushEvt("t1", false);
        vr.PluginCompressorTypeEvt("t1", 2);
        vr.PluginCompressorArchEvt("t1", 1);
        vr.PluginCompressorLinkEvt("t1", true);
        vr.PluginCompressorAutoMakeUpEvt("t1", false);

        AssertSent(toChannel, "/studiox/compressoron t1 1", "/studiox/threshold t1 0 0.1", "/studiox/ratio t1 1 0.2", "/studiox/knee t1 2 0.3",
            "/studiox/attack t1 0 0.4", "/studiox/release t1 0 0.5", "/studiox/compressormix t1 0 0.6", "/studiox/compressormakeup t1 0 0.7",
            "/studiox/compressormojo t1 1", "/studiox/compressorcrush t1 0", "/studiox/compressortype t1 2", "/studiox/compressorarch t1 1",
            "/studiox/compressorlink t1 1", "/studiox/compressorautomakeup t1 0");
    }

    [Fact]
    public void CompressorFeedback_IsForwarded()
    {
        // Master's compressor feedback passes with no tool open. Gain reduction arrives as the
        // string -3.5 and is forwarded as -3.5.
        Play(7000, "/studiox/compressoron", "master", 1);
        Play(7000, "/studiox/threshold", "master", 0.1f);
        Play(7000, "/studiox/ratio", "master", 0.2f);
        Play(7000, "/studiox/knee", "master", 0.3f);
        Play(7000, "/studiox/attack", "master", 0.4f);
        Play(7000, "/studiox/release", "master", 0.5f);
        Play(7000, "/studiox/compressormix", "master", 0.6f);
        Play(7000, "/studiox/compressormakeup", "master", 0.7f);
        Play(7000, "/studiox/compressormojo", "master", 1);
        Play(7000, "/studiox/compressorcrush", "master", 0);
        Play(7000, "/studiox/compressortype", "master", 2);
        Play(7000, "/studiox/compressorarch", "master", 1);
        Play(7000, "/studiox/compressorlink", "master", 1);
        Play(7000, "/studiox/compressorgainred", "master", "-3.5");
        Play(7000, "/studiox/compressorstatus", "master", "ok");
        Play(7000, "/studiox/compressorautomakeup", "master", 0);

        AssertForwarded("OnPluginCompressorOnEvt master True", "OnPluginCompressorThreshold master 0.1", "OnPluginCompressorRatio master 0.2",
            "OnPluginCompressorKnee master 0.3", "OnPluginCompressorAttack master 0.4", "OnPluginCompressorRelease master 0.5",
            "OnPluginCompressorMix master 0.6", "OnPluginCompressorMakeUp master 0.7", "OnPluginCompressorMojo master True",
            "OnPluginCompressorCrush master False", "OnPluginCompressorType master 2", "OnPluginCompressorArch master 1",
            "OnPluginCompressorLink master True", "OnPluginCompressorGainRed master -3.5", "OnPluginCompressorStatusEvt master ok",
            "OnPluginCompressorAutoMakeUpEvt master False");
    }

    [Fact]
    public void FFT_TurningAllOffSendsMasterFirstThenOneTrackEachTenthOfASecond()
    {
        Register("t1");
        Register("t2");
        // The fftbin goes to 7001 for a track, and ffton goes to 7002 for master.
        vr.ChangePluginFFTbinEvt("t1", 3);
        vr.TogglePluginFFTEvt("master", true);
        AssertSent(toChannel, "/studiox/fftbin t1 3");
        AssertSent(toMaster, "/studiox/ffton master 1");

        // The off messages for master and for t1 arrive with no time moved. At 0.09 seconds
        // nothing more has come, and at 0.11 t2's arrives, so the spacing lies between the two.
        vr.TurnOffAllFFTEvt();
        AssertSent(toMaster, "/studiox/ffton master 0");
        AssertSent(toChannel, "/studiox/ffton t1 0");
        scene.loop.Step(0.09f);
        Assert.Empty(toChannel);
        scene.loop.Step(0.02f);
        AssertSent(toChannel, "/studiox/ffton t2 0");

        // FFT data from master is still forwarded, as the raw comma-separated strings.
        Play(14001, "/studiox/fftmag", "master", "1,2");
        Play(14001, "/studiox/fftphase", "master", "3,4");
        AssertForwarded("OnPluginFFTmagEvent master 1,2", "OnPluginFFTphaseEvent master 3,4");

        scene.Click("fft");
        // IgnoreFFT is private, so it is read by reflection; after the click it holds false.
        Assert.False((bool)typeof(HubPluginManager).GetField("IgnoreFFT", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(scene.hub));
    }

    [Fact]
    public void Spectralizer_ClosingTurnsFFTOffAndMasterAtOnceOpeningDoesNothing()
    {
        Register("t1");
        // Opening the spectralizer sends nothing, even after 0.2 seconds of frames.
        vr.OnToolsBeingToggled(InteractableType.spectralizer, true);
        scene.loop.Step(0.2f);
        Assert.Empty(toMaster);
        Assert.Empty(toChannel);

        // Closing sends master's off twice to 7002 and t1's off to 7001, all with no time moved,
        // unlike the staggered turn-off-all.
        vr.OnToolsBeingToggled(InteractableType.spectralizer, false);
        AssertSent(toMaster, "/studiox/ffton master 0", "/studiox/ffton master 0");
        AssertSent(toChannel, "/studiox/ffton t1 0");
    }

    [Fact]
    public void Compatibility_SameMajorVersionPassesAnotherOrAnUnparsedOneWarns()
    {
        // Versions are compared with 1.0.0 by major number: 1.7.3 passes without logging, 2.0.0
        // fails and logs both versions, and a string with no number fails.
        Assert.True(CompatibilityChecker.Instance.CheckIfPluginIsCompatiable("1.7.3"));
        Assert.Equal("", log.ToString());
        Assert.False(CompatibilityChecker.Instance.CheckIfPluginIsCompatiable("2.0.0"));
        Assert.Contains("Warning: Plugin version 2.0.0 is not compatible with version 1.0.0", log.ToString());
        Assert.False(CompatibilityChecker.Instance.CheckIfPluginIsCompatiable("beta"));
    }
}
