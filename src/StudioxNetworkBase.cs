using UnityEngine;

namespace StudioX.Network
{
    /**
     * 
     * Shared reading of OSC arguments for the components that talk to the plugins
     * 
     */
    public class StudioxNetworkBase : MonoBehaviour
    {
        /// <summary>
        /// A missing argument, or one of another type, reads as "" or 0, so a short message never
        /// throws inside a handler.
        /// </summary>
        protected string GetStringValue(int index, OscMessage message)
        {
            string value = message.Get(index) as string;
            return value ?? "";
        }

        protected int GetIntValue(int index, OscMessage message)
        {
            object value = message.Get(index);
            return value is int ? (int)value : 0;
        }

        protected float GetFloatValue(int index, OscMessage message)
        {
            object value = message.Get(index);
            return value is float ? (float)value : 0;
        }

        protected bool ConvertIntToBool(int value)
        {
            return value != 0;
        }

        protected int ConvertBoolToInt(bool value)
        {
            return value ? 1 : 0;
        }
    }
}
