/*
 * Reads per-vertex sway flags from a mesh into a SwayControl. CalculateBoundsAndSwaying walks
 * every vertex of the MeshFilter's shared mesh, grows a box around them, and turns each of eight
 * channels (uv x/y, uv2 x/y, colour r/g/b/a) into one SwayType bit, set when the channel is at
 * least 0.5. ApplyWeather ORs weather bits into every stored flag. Each entry point creates the
 * SwayControl first if it is missing.
 */
using System;
using UnityEngine;

public class Coconut : MonoBehaviour
{
    public Bounds bounds;

    public SwayControl swayControl;
    
    public void Awake()
    {
        if (swayControl == null)
            swayControl = new SwayControl();
    }

    public void ApplyWeather(WeatherType weather)
    {
        if (swayControl == null)
            swayControl = new SwayControl();
        swayControl.ApplyWeather(weather);
    }

    public void CalculateBoundsAndSwaying()
    {
        // Initialize

        if (swayControl == null)
            swayControl = new SwayControl();

        // uv, uv2 and colors must each hold one entry per vertex for the indexing below.
        var mesh = GetComponent<MeshFilter>().sharedMesh;

        // A mesh with no vertices leaves an empty box at the origin.
        bounds = new Bounds();

        // Caclulate
        swayControl.swayTypes = new SwayType[mesh.vertexCount];
        for (int i = 0; i < mesh.vertexCount; i++)
        {
            // Bounds

            // The first vertex starts the bounds, so they hold the vertices alone.
            if (i == 0)
                bounds = new Bounds(mesh.vertices[i], Vector3.zero);
            bounds.Encapsulate(mesh.vertices[i]);

            // Sway type

            Vector2 uv1 = mesh.uv[i];
            Vector2 uv2 = mesh.uv2[i];
            Color color = mesh.colors[i];

            SwayType swayType = SwayType.None;

            // For example, uv (0.7,0.2), uv2 (0,0) and colour (1,0,0,1) give East|Up|Strong =
            // 1+16+128 = 145.
            if (uv1.x >= 0.5f)
                swayType |= SwayType.East;

            if (uv1.y >= 0.5f)
                swayType |= SwayType.West;

            if (uv2.x >= 0.5f)
                swayType |= SwayType.North;

            if (uv2.y >= 0.5f)
                swayType |= SwayType.South;

            if (color.r >= 0.5f)
                swayType |= SwayType.Up;

            if (color.g >= 0.5f)
                swayType |= SwayType.Down;

            if (color.b >= 0.5f)
                swayType |= SwayType.Weak;

            if (color.a >= 0.5f)
                swayType |= SwayType.Strong;

            swayControl.swayTypes[i] = swayType;
        }
    }

    public class SwayControl
    {
        [HideInInspector]
        public SwayType[] swayTypes;
        public SwayControl parentSway;

        public void ApplyWeather(WeatherType weather)
        {
            // swayTypes must already be filled by CalculateBoundsAndSwaying.
            for (int i = 0; i < swayTypes.Length; i++)
            {
                // Weather values 1..32 line up with East..Down, so weather sets only direction
                // bits and never Weak or Strong.
                swayTypes[i] |= (SwayType)weather;
            }
        }
    }

    [Flags]
    public enum WeatherType
    {
        None = 0,
        Breeze = 1,
        Wind = 2,
        Storm = 4,
        Rain = 8,
        Snow = 16,
        Hail = 32
    }

    /// <summary>
    /// Eight single-bit flags, so every combination fits in 0..255.
    /// </summary>
    [Flags]
    public enum SwayType
    {
        None = 0,
        East = 1,
        West = 2,

        North = 4,
        South = 8,

        Up = 16,
        Down = 32,

        Weak = 64,
        Strong = 128
    }
}
