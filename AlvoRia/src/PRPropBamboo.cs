/*
 * Bamboo pickup that lifts itself when no ground lies directly below, then hands itself to the
 * player on trigger entry.
 */
using UnityEngine;

public class PRPropBamboo : PRProp
{
    protected override void Start()
    {
        if (!Physics.Raycast(transform.position, Vector3.down, 10f))
        {
            RaycastHit hit;

            if (Physics.Raycast(transform.position + Vector3.back * 1.9f, Vector3.down, out hit, 10f, 9))
            {
                // Lift is 0.5 * (z gap to the hit object - 1) / 1.9; a gap of 2.9 gives 0.5 and a
                // gap of 1 gives 0. With neither probe hitting, it rises 0.5.
                transform.Translate(0f, (0.5f * (Mathf.Abs(transform.position.z - hit.transform.position.z) - 1f) / 1.9f), 0f, Space.World);
            }
            else if (Physics.Raycast(transform.position + Vector3.forward * 1.9f, Vector3.down, out hit, 10f, 9))
            {
                transform.Translate(0f, (0.5f * (Mathf.Abs(hit.transform.position.z - transform.position.z) - 1f) / 1.9f), 0f, Space.World);
            }
            else
            {
                transform.Translate(0f, 0.5f, 0f, Space.World);
            }
        }
    }


	protected override void Update ()
	{
		base.Update();
	}

	void OnTriggerEnter(Collider other) 
	{
		if (!CanHit)
		{
			return;
		}

		if (other.tag == "Player")
		{
			playerS = other.GetComponent<PRPlayer>();

            playerS.HandBamboo(gameObject);
            Destroy(gameObject);
            DisableHit();

            playerS.AddBambooCount();
		}
	}
}
