/*
 * Serializable settings for generating a wire's tube meshes; the cutting code reads Diameter,
 * InnerDiameter and NumDivisions.
 */
using UnityEngine;

[System.Serializable]
public class WireGenerationParameters
{
    public float Diameter = 0.012f;
    public float Altitude = 0.0002f;
    public float EndingsRadius = 0.015f;
    public Material InnerMaterial;

    public float InnerDiameter = 0.01f;
    public float InnerVisibleLength = 0.02f;

    public int NumDivisions = 15;
    public float ColliderGrowth = 1.2f;
    public float MaxSegmentLength = 0.05f;

    public bool GenerateWithTangents;

    /// <summary>
    /// An inner tube is produced only when InnerDiameter is positive.
    /// </summary>
    public bool GenerateInnerTube
    {
        get { return InnerDiameter > 0; }
    }
}
