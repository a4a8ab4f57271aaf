/*
 * Three fixed indicator colours, each taken once from the engine's green, red or yellow.
 */
using UnityEngine;

namespace StudioX.Profiles
{
    public static class DefaultSettings
    {
        public static readonly Color IndicatorPositiveColor = Color.green;
        public static readonly Color IndicatorNegativeColor = Color.red;
        public static readonly Color IndicatorNeturalColor = Color.yellow;
    }
}
