using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using StudioX;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The hub's ports are fixed, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the hub's scene as the start does, plays the plugins over UDP, and records what the hub
/// sends to 7001 and 7002 and what HubOutbound_S raises for the VR side.
/// </summary>
public abstract class HubTest : IDisposable
{
    protected readonly HubScene scene = new HubScene();
    protected readonly HubInbound_S vr = HubInbound_S.Instance;
    protected readonly List<string> toChannel = new List<string>();
    protected readonly List<string> toMaster = new List<string>();
    protected readonly StringWriter log = new StringWriter();

    // Each raised event as its name and arguments, "OnPluginPan t1 0.5".
    private readonly List<string> forwarded = new List<string>();
    private readonly List<KeyValuePair<EventInfo, Delegate>> recorders = new List<KeyValuePair<EventInfo, Delegate>>();
    private readonly TextWriter console = Console.Error;
    private readonly OscOut plugin = new OscOut();
    private readonly OscIn channelPort = new OscIn();
    private readonly OscIn masterPort = new OscIn();
    private int arrived;

    protected HubTest()
    {
        Console.SetError(log);

        foreach (EventInfo outbound in typeof(HubOutbound_S).GetEvents())
        {
            ParameterExpression[] parameters = outbound.EventHandlerType.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
            Expression record = Expression.Call(Expression.Constant(this), typeof(HubTest).GetMethod(nameof(Record)), Expression.Constant(outbound.Name),
                Expression.NewArrayInit(typeof(object), parameters.Select(p => Expression.Convert(p, typeof(object)))));
            Delegate recorder = Expression.Lambda(outbound.EventHandlerType, record, parameters).Compile();
            outbound.AddEventHandler(HubOutbound_S.Instance, recorder);
            recorders.Add(new KeyValuePair<EventInfo, Delegate>(outbound, recorder));
        }

        Listen(channelPort, 7001, toChannel);
        Listen(masterPort, 7002, toMaster);

        foreach (string input in new[] { "pluginOSCIn", "waveformOSCIN", "fftOscIn" })
        {
            ((OscIn)scene.fields[input]).MapAnyMessage(message => arrived++);
        }

        // The first frame starts the hub, which opens its ports.
        scene.loop.Step(0);
    }

    public void Record(string name, object[] arguments)
    {
        forwarded.Add(name + " " + string.Join(" ", arguments.Select(a => Convert.ToString(a, CultureInfo.InvariantCulture))));
    }

    private void Listen(OscIn port, int number, List<string> messages)
    {
        scene.loop.Add(port);
        scene.loop.Enable(port);
        port.Open(number, "");
        port.MapAnyMessage(message => messages.Add(message.ToString()));
    }

    /// <summary>
    /// Sends one message as a plugin would and runs frames until the hub has received it.
    /// </summary>
    protected void Play(int port, string address, params object[] arguments)
    {
        OscMessage message = new OscMessage(address);
        foreach (object argument in arguments)
        {
            if (argument is int)
            {
                message.Add((int)argument);
            }
            else if (argument is float)
            {
                message.Add((float)argument);
            }
            else
            {
                message.Add((string)argument);
            }
        }

        int before = arrived;
        plugin.Open(port, "127.0.0.1");
        plugin.Send(message);
        plugin.Close();
        WaitFor(() => arrived > before);
    }

    protected void Register(string uid)
    {
        Play(7000, "/studiox/trackname", uid, "Track " + uid, 2, "1.0.0");
    }

    protected void OpenTool(string uid)
    {
        Register(uid);
        vr.TogglePluginEvt(uid, true);
        AssertSent(toChannel, "/studiox/status " + uid + " 1");
    }

    // Runs frames, without moving time on, until the condition holds or two seconds pass.
    protected void WaitFor(Func<bool> condition)
    {
        Stopwatch waited = Stopwatch.StartNew();
        scene.loop.Step(0);
        while (!condition() && waited.ElapsedMilliseconds < 2000)
        {
            Thread.Sleep(1);
            scene.loop.Step(0);
        }

        Assert.True(condition(), "timed out");
    }

    /// <summary>
    /// Checks what the hub sent to that port since the last check.
    /// </summary>
    protected void AssertSent(List<string> port, params string[] expected)
    {
        WaitFor(() => port.Count >= expected.Length);
        Assert.Equal(expected, port);
        port.Clear();
    }

    protected void AssertForwarded(params string[] expected)
    {
        Assert.Equal(expected, forwarded);
        forwarded.Clear();
    }

    protected string Text(string field)
    {
        return ((Text)scene.fields[field]).text;
    }

    protected Color Colour(string field)
    {
        return ((Image)scene.fields[field]).color;
    }

    protected static bool InPortsFree()
    {
        try
        {
            foreach (int port in new[] { 7000, 14000, 14001 })
            {
                new UdpClient(port).Dispose();
            }

            return true;
        }
        catch (SocketException)
        {
            return false;
        }
    }

    public void Dispose()
    {
        scene.loop.Disable(scene.hub);
        channelPort.Close();
        masterPort.Close();

        foreach (KeyValuePair<EventInfo, Delegate> recorder in recorders)
        {
            recorder.Key.RemoveEventHandler(HubOutbound_S.Instance, recorder.Value);
        }

        Console.SetError(console);
    }
}
