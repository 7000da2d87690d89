/*
 * Stone prop that drifts sideways and drops once the ground under it is gone. Start removes it if
 * either side lacks ground and picks a random direction; Update checks for ground each second for
 * five seconds, then moves, spins and bounces it between x of -0.7 and 0.7.
 */
using UnityEngine;

public class PRPropHorStone : PRProp {

	public Transform graphicTrans;
	private float startTime;
	private float delTime;
	private float downSpeed;
	private float stoneMoveX = 0.2f;

	protected override void Start () {
		//脚下没东西
		if(!Physics.Raycast(transform.position+new Vector3(0,0,0.3f), Vector3.down,10)
			|| !Physics.Raycast(transform.position+new Vector3(0,0,-0.3f), Vector3.down,10))
		{
			Destroy(this.gameObject);
		}
		
		startTime = Time.time;	
		transform.Translate(0,0.4924423f,0);

		// Random.Range(0, 2) gives 0 or 1, so the factor is -1 or 1 and the speed becomes -0.2 or
		// 0.2.
		stoneMoveX = stoneMoveX * (Random.Range(0, 2) *2 -1);
	}

	protected override void Update () {
		base.Update();
		if(Time.time - startTime < 5.0f)
		{
			delTime += Time.smoothDeltaTime;
			if(delTime > 1.0f)
			{
				delTime = 0.0f;
				
				if(!Physics.Raycast(transform.position, Vector3.down,10))
				{
					// With startTime at -5, Time.time minus startTime is never below 5 again, so
					// ground checks stop and the stone falls at 4 units per second.
					startTime = -5.0f;
					downSpeed = 4.0f;
				}
			}
		}
		
		graphicTrans.Rotate(0,0,-Mathf.Sign(stoneMoveX) * 50.0f * Time.smoothDeltaTime);
		
		transform.Translate(stoneMoveX * Time.smoothDeltaTime, -downSpeed*Time.smoothDeltaTime, 0f);
		if(transform.position.y < -0.40)
		{
			Destroy(this.gameObject);
		}
		
		if(transform.position.x >= 0.7f){
			stoneMoveX = -Mathf.Abs(stoneMoveX);
		}else if(transform.position.x <= -0.7f){
			stoneMoveX = Mathf.Abs(stoneMoveX);
		}
	}
}
