/*
 * Base for track props: Start destroys one with nothing within 10 units below it, and Update
 * destroys it once it falls behind the camera's z while waitToDestroy holds.
 */
using UnityEngine;

public class PRProp : MonoBehaviour
{

	public enum PropKind
	{
		mushroom,
		wood,
        bamboo,
		cactus,
		stump,
		stone,
		hill,
		horstone
	}

    public PropKind propKind;
    public int hitHealthValue;
	protected PRPlayer playerS;
	public bool CanHit = true;
	protected bool waitToDestroy = true;


	protected virtual void Start()
	{
        if (!Physics.Raycast(transform.position, Vector3.down, 10f))
        {
            Destroy(gameObject);
        }
	}

    protected virtual void Update()
    {
        if (waitToDestroy)
        {
            if (transform.position.z < PRCamera.curCamPosZ)
            {
                Destroy(gameObject);
            }
        }
    }

    public void DisableHit()
	{
		CanHit = false;
        collider.enabled = false;
	}

    /// <summary>
    /// Called by name as the iTween completion target that PRPlayer.HandMushroom sets on the
    /// mushroom.
    /// </summary>
    private void MushroomFinishFly()
    {
        playerS.AddMushroomCount();
        Destroy(gameObject);
    }
}
