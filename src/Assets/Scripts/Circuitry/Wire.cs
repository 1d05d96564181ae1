/*
 * A link that carries input 0 until it is cut. Cut returns false when cutting is not allowed or
 * the wire is already cut. A cut is never undone.
 */
using UnityEngine;

public class Wire : DirectLinkBase
{
	[SerializeField] private bool _Cutable = true;

	public bool Cutable { get { return _Cutable; } set { _Cutable = value; } }
	public bool IsCut { get; private set; }

	public bool Cut()
	{
		if (!_Cutable || IsCut)
			return false;

		IsCut = true;
		return true;
	}

	internal override void ComputeOutput()
	{
		OutputState = !IsCut && GetInput(0);
	}
}
