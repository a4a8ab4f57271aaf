using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/**
 * 
 * The hub's scene, loaded as the engine would load it: one HubPluginManager whose serialized UI and
 * OSC fields each hold a new component, and the scene's three UI toggles.
 * 
 */
public class HubScene
{
    public readonly FrameLoop loop = new FrameLoop();
    public readonly HubPluginManager hub = new HubPluginManager();

    /// <summary>
    /// The components in the hub's serialized fields, by field name.
    /// </summary>
    public readonly Dictionary<string, MonoBehaviour> fields = new Dictionary<string, MonoBehaviour>();

    // The toggles start as the hub's serialized flags do: ports open, metering on, FFT ignored.
    private readonly Dictionary<string, Toggle> toggles = new Dictionary<string, Toggle>()
    {
        { "port", new Toggle() },
        { "metering", new Toggle() },
        { "fft", new Toggle { isOn = true } },
    };

    public HubScene()
    {
        // Serialized fields are private, and the engine sets them past that, as done here.
        foreach (FieldInfo field in typeof(HubPluginManager).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
        {
            if (field.IsDefined(typeof(SerializeField)) && typeof(MonoBehaviour).IsAssignableFrom(field.FieldType))
            {
                MonoBehaviour component = (MonoBehaviour)Activator.CreateInstance(field.FieldType);
                field.SetValue(hub, component);
                fields.Add(field.Name, component);
                loop.Add(component);
                loop.Enable(component);
            }
        }

        loop.Add(hub);
        loop.Enable(hub);
    }

    /// <summary>
    /// Flips the toggle of that name, as a click would, and calls what the scene wires it to.
    /// </summary>
    public void Click(string toggleName)
    {
        Toggle toggle = toggles[toggleName];
        toggle.isOn = !toggle.isOn;

        if (toggleName == "port")
        {
            hub.TogglePort(toggle);
        }
        else if (toggleName == "metering")
        {
            hub.ToggleIgnoreMetering(toggle);
        }
        else
        {
            hub.ToggleIgnoreFFT(toggle);
        }
    }
}
