/*
 * Hill obstacle; rightHill makes PRPlayer push the runner toward negative x.
 */
using UnityEngine;

public class PRPropHill : PRProp
{
    public bool rightHill;

	protected override void Start ()
	{
        base.Start();
	}
	
	protected override void Update ()
	{
		base.Update();
	}
}
