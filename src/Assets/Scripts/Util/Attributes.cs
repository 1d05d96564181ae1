/*
 * Empty marker PropertyAttribute types for tagging serialized fields.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute { } // ReadOnlyAttribute

public class CompactAttribute : PropertyAttribute {}
