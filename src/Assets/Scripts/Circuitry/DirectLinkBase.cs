/*
 * Copies input 0 to the output each beat and serves as the base for links.
 */
using UnityEngine;

public class DirectLinkBase : CircuitElement
{
	internal override void ComputeOutput()
	{
		OutputState = GetInput(0);
	}
}
