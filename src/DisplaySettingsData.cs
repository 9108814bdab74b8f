/*
 * Serializable display options: which score events and debug lines to show, and switches for
 * shadows and particles.
 */
using System;

[Serializable]
public class DisplaySettingsData
{
    public string showScoresEvents = "ALL";
    public string showDebugLines = "NONE";
    public bool entityShadows = true;
    public bool tileShadows = true;
    public bool particles = true;
}
