/*
 * Keeps a run of road segments ahead of the player and spawns obstacle groups on it. Start finds
 * the player and the PRLoadProp component, then Init lays sixteen segments for
 * GameController.levelIndex. Each Update appends one segment when the last is under roadDistance
 * ahead of the player, spawns props by platformState, and recycles at most one passed segment into
 * a per-prefab pool that CreateRoadInstance reuses before instantiating. platformState starts at
 * STATE_INIT, which spawns no props; STATE_CASUAL places a tutorial layout once and switches to
 * STATE_NORMAL, which spawns weighted random groups up to endPosZ and places the finish door.
 */
using UnityEngine;
using System;
using System.Collections;

public class PRPlaformManager : MonoBehaviour
{
    enum PlatformState
    {
        STATE_INIT,
        STATE_CASUAL,
        STATE_NORMAL,
        STATE_STOP,
    }

    private PlatformState platformState;

    public GameObject[] level1Road;
    public GameObject[] level2Road;
    public GameObject[] level34Road;
    public GameObject[] mountains;
    public GameObject[] props;
    public GameObject[] cactusProps;
    public GameObject[] tutorialProps;
    public GameObject finsihDoor;

    private PRLoadProp propLoaderS;
    private PRPlayer playerS;
    private GameObject[] road;
    private int roadIndex;
    public Transform playerTrans;
    private Transform lastRoadTrans;
    private float roadDistance;
    private int propIndex;
    private float lastBambooPos;
    public float[] propsPosX;
    /// <summary>
    /// Weights on a 0 to 99 roll, one per group index; Init replaces these defaults with the
    /// loader's table.
    /// </summary>
    public int[] PropGroupProbability = new int[] { 30, 30, 15, 15, 10 };
    private bool hasCreateFinishDoor;
    private float endPosZ;
    private float lastPropPosZ = 15f;
    /// <summary>
    /// These hold the last segment's z when a run of prefab 1 or 2 (half) or prefab 3 (empty) was
    /// chosen; the count flags hold how many segments of that run remain.
    /// </summary>
    private float halfRoadPosFlag;
    private float emptyRoadPosFlag;
    private int halfRoadCountFlag;
    private int emptyRoadCountFlag;
    private Vector3[] tutorialPropPos = new Vector3[6];
    private ArrayList platList = new ArrayList();
    public float[] singleRoadLength;
    public float[] totalDistancePerScene;
    public float[] createBambooDis;
    /// <summary>
    /// One pool per road prefab index for segments the camera has passed; reuse takes from the end
    /// of each list.
    /// </summary>
    private ArrayList[] tmpRoadList;
    private float lastPropGroupPosZ;
    private PropGroup propGroup;

	// Use this for initialization
	void Start () {
        playerS = (PRPlayer)FindObjectOfType(typeof(PRPlayer));
        propLoaderS = gameObject.GetComponent<PRLoadProp>();
        Init();
	}

    #region 初始化场景
    void Init() {
        PropGroupProbability = propLoaderS.groupProbability;

        GameObject[] tRoad=null;

        // Levels 0 and 1 start with their full prefab sequence, levels 2 and 3 with prefab 0
        // alone; tmpRoadList gets one pool per prefab in the level's array.
        switch (GameController.levelIndex)
        {
            case 0:
                tRoad = level1Road;
                road = level1Road;
                tmpRoadList = new ArrayList[level1Road.Length];
                break;
            case 1:
                tRoad = level2Road;
                road = level2Road;
                tmpRoadList = new ArrayList[level2Road.Length];
                break;
            case 2:
                tRoad = new GameObject[1];
                tRoad[0] = level34Road[0];
                road = level34Road;
                tmpRoadList = new ArrayList[level34Road.Length];
                break;
            case 3:
                tRoad = new GameObject[1];
                tRoad[0] = level34Road[0];
                road = level34Road;
                tmpRoadList = new ArrayList[level34Road.Length];
                break;
        }
        for (int i = 0;i < tmpRoadList.Length; i++)
        {
            tmpRoadList[i] = new ArrayList();
        }

        int index = 0;
        
        // Each of the initial 16 segments is flagged with its prefab's index, so it returns to the
        // pool of its own type.
        lastRoadTrans = CreateRoadInstance(index, tRoad[index], new Vector3(0, 0, 0), true);
        // With a segment length of 10 the sixteen segments sit at z 0, 10, ..., 150, and with
        // three prefabs their indices run 0, 1, 2, 0, ...
        for (int i = 1; i <= 15; ++i)
        {
            index++;
            if (index >= tRoad.Length)
                index = 0;
            lastRoadTrans = CreateRoadInstance(index, tRoad[index], lastRoadTrans.position + new Vector3(0, 0, singleRoadLength[GameController.levelIndex]), true);
        }
        roadDistance = 50;
    }

    public void ChangeStateToCasual() {
        platformState = PlatformState.STATE_CASUAL;
    }

    /// <summary>
    /// With posZ 50 from the tutorial, the first group starts at 70 and a scene distance of 500
    /// puts the end at 550.
    /// </summary>
    public void ChangeStateToNormal(float posZ) {
        platformState = PlatformState.STATE_NORMAL;
        lastPropGroupPosZ = posZ + 20;
        endPosZ = posZ + totalDistancePerScene[GameController.levelIndex];
        
    }

    public void ChangeStateToStop() {
        platformState = PlatformState.STATE_STOP;
    }
    #endregion

    void Update() {
        if (lastRoadTrans.position.z - playerTrans.position.z < roadDistance) {
            CreateLevelPlatform();
        }

        switch (platformState) {
            case PlatformState.STATE_CASUAL:
                CreatePropsCasual();
                break;
            case PlatformState.STATE_NORMAL:
                CreatePropsFromXML();
                // The door is placed once, at endPosZ, as soon as the road has been built out to
                // that z.
                if (!hasCreateFinishDoor) {
                    if (lastRoadTrans.position.z >= endPosZ) {
                        hasCreateFinishDoor = true;
                        Instantiate(finsihDoor, new Vector3(0, 0, endPosZ), Quaternion.identity);
                    }
                }
                break;
        }
        CleanPlatform();
    }

    #region 创建关卡道路
    private void CreateLevelPlatform()
    {
        // Levels 0 and 1 cycle their prefabs in order; in this branch only level 0 asks for
        // mountains.
        if (GameController.levelIndex == 0 || GameController.levelIndex == 1)
        {
            bool createMountains = GameController.levelIndex == 0;
            lastRoadTrans = CreateRoadInstance(roadIndex, road[roadIndex], lastRoadTrans.position + new Vector3(0, 0, singleRoadLength[GameController.levelIndex]), createMountains);
            roadIndex++;
            if (roadIndex >= road.Length)
            {
                roadIndex = 0;
            }
        }
        else {
            // On level 3, once the last segment is 100 or more past the previous run's start, a
            // prefab 3 run begins: a roll of 0 to 99 gives 1 segment 60% of the time, 2 at 30%, 3
            // at 10%. The count drops in this same call, so a run of 2 means this segment and the
            // next.
            if (GameController.levelIndex == 3)
            {
                if (lastRoadTrans.position.z - emptyRoadPosFlag >= 100)
                {
                    emptyRoadPosFlag = lastRoadTrans.position.z;
                    roadIndex = 3;
                    int randomCount = UnityEngine.Random.Range(0, 100);
                    if (randomCount < 60)
                    {
                        emptyRoadCountFlag = 1;
                    }
                    else if (randomCount >= 60 && randomCount < 90)
                    {
                        emptyRoadCountFlag = 2;
                    }
                    else
                    {
                        emptyRoadCountFlag = 3;
                    }
                }
            }

            if (emptyRoadCountFlag > 0)
            {
                emptyRoadCountFlag--;
            }
            else
            {
                // Every 50 units a run of prefab 1 or 2 (Range excludes 3) is picked with the same
                // 60/30/10 lengths; when its count is spent, segments return to prefab 0. Level 2
                // has only this variation.
                if (lastRoadTrans.position.z - halfRoadPosFlag >= 50)
                {
                    halfRoadPosFlag = lastRoadTrans.position.z;
                    roadIndex = UnityEngine.Random.Range(1, 3);
                    int randomCount = UnityEngine.Random.Range(0, 100);
                    if (randomCount < 60)
                    {
                        halfRoadCountFlag = 1;
                    }
                    else if (randomCount >= 60 && randomCount < 90)
                    {
                        halfRoadCountFlag = 2;
                    }
                    else
                    {
                        halfRoadCountFlag = 3;
                    }
                }
                if (halfRoadCountFlag > 0)
                {
                    halfRoadCountFlag--;
                }
                else
                {
                    roadIndex = 0;
                }
            }


            // Within 10 of totalDistancePerScene, and everywhere beyond since the difference goes
            // negative, only prefab 0 is placed.
            if (totalDistancePerScene[GameController.levelIndex] - lastRoadTrans.position.z < 10)
            {
                roadIndex = 0;
            }

            lastRoadTrans = CreateRoadInstance(roadIndex, road[roadIndex], lastRoadTrans.position + new Vector3(0, 0, singleRoadLength[GameController.levelIndex]), true);
        }
    }

    /// <summary>
    /// Reuses a pooled segment of type flag if one exists, moving it to pos; otherwise instantiates
    /// and stores flag in PRRoadFlag so CleanPlatform returns it to the right pool. Mountains go
    /// only on new instances; reused ones keep those already parented under them.
    /// </summary>
    private Transform CreateRoadInstance(int flag, GameObject road, Vector3 pos, Boolean createMountains = false) {
        GameObject roadInstance;
        if (tmpRoadList[flag].Count > 0)
        {
            roadInstance = (GameObject)tmpRoadList[flag][tmpRoadList[flag].Count-1];
            roadInstance.transform.position = pos;
            tmpRoadList[flag].RemoveAt(tmpRoadList[flag].Count - 1);
            platList.Add(roadInstance);
            roadInstance.GetComponent<PRRoadFlag>().test = "platList";
        }
        else
        {
            roadInstance = Instantiate(road, pos, Quaternion.identity) as GameObject;
            roadInstance.GetComponent<PRRoadFlag>().typeFlag = flag;
            if (createMountains)
            {
                Transform leftMountainPos = roadInstance.transform.FindChild("leftMountainPos");
                Transform rightMountainPos = roadInstance.transform.FindChild("rightMountainPos");

                if (leftMountainPos != null)
                {
                    CreateMountainsInstance(leftMountainPos);
                }
                if (rightMountainPos != null)
                {
                    CreateMountainsInstance(rightMountainPos, true);
                }
            }
            platList.Add(roadInstance);
            roadInstance.GetComponent<PRRoadFlag>().test = "platList";
        }

        return roadInstance.transform;
    }

    /// <summary>
    /// Zeroing local rotation makes the mountain take its socket's orientation; reversal negates x
    /// scale to mirror the right side.
    /// </summary>
    private void CreateMountainsInstance(Transform posTrans, Boolean reversal = false) {
        GameObject mountainsInstance = Instantiate(mountains[UnityEngine.Random.Range(0, mountains.Length)], posTrans.position, Quaternion.identity) as GameObject;
        mountainsInstance.transform.parent = posTrans;
        mountainsInstance.transform.localEulerAngles = Vector3.zero;

        if (reversal == true)
        {
            mountainsInstance.transform.localScale = new Vector3(-1 * mountainsInstance.transform.localScale.x, mountainsInstance.transform.localScale.y, mountainsInstance.transform.localScale.z);
        }
    }
    #endregion

    #region 创建道具
    private void CreatePropsCasual()
    {
        // Five tutorialProps[0] go in one random lane at z 30 to 33.2 in 0.8 steps, and one
        // tutorialProps[1] at z 50 in a separately chosen lane; the switch to STATE_NORMAL at the
        // end keeps this from repeating.
        int ran = UnityEngine.Random.Range(0, 3);
        for (int i = 0; i < 6; ++i)
        {
            if (i == 5 )
            {
                tutorialPropPos[i] = new Vector3(propsPosX[UnityEngine.Random.Range(0, 3)], 0, 50);
                Instantiate(tutorialProps[1], tutorialPropPos[i], Quaternion.identity);
            }
            else
            {
                tutorialPropPos[i] = new Vector3(propsPosX[ran], 0, 30 + i * 0.8f);
                Instantiate(tutorialProps[0], tutorialPropPos[i], Quaternion.identity);
            }

        }
        lastBambooPos = 50 + createBambooDis[GameController.levelIndex];
        playerS.SetAutoPos(tutorialPropPos);
        ChangeStateToNormal(tutorialPropPos[tutorialPropPos.Length - 1].z);
    }

    private void CreatePropsFromXML()
    {
        // A group is placed only while more than 16 units remain before endPosZ and its start is
        // under 20 ahead of the player, at most one per frame.
        if (endPosZ - lastPropGroupPosZ > 16)
        {
            if (lastPropGroupPosZ - playerTrans.position.z < 20)
            {
                // With weights 30, 30, 15, 15, 10, a rate of 65 falls in the cumulative range 60
                // to 74 and picks group 2; if the weights total under 100, a higher rate leaves
                // group 0.
                int rate = UnityEngine.Random.Range(0, 100);
                float sum = 0;
                int groupIndex = 0;
                for (int i = 0; i < PropGroupProbability.Length; i++)
                {
                    if (rate >= sum && rate < sum + PropGroupProbability[i])
                    {
                        groupIndex = i;
                    }
                    sum += PropGroupProbability[i];
                }
                propGroup = (PropGroup)propLoaderS.propInfoList[groupIndex][UnityEngine.Random.Range(0, propLoaderS.propInfoList[groupIndex].Count)];
                float newPosZ = lastPropGroupPosZ;
                int propGroupContentCount = propGroup.contentList.Count;
                int posIndex=0;
                for (int j = 0; j < propGroupContentCount; j++)
                {
                    // An unknown name keeps the previous propIndex, a field that can carry over
                    // from an earlier group.
                    switch ((string)propGroup.contentList[j])
                    {
                        case "mushroom":
                            propIndex = 0;
                            break;
                        case "bamboo":
                            propIndex = 1;
                            break;
                        case "wood":
                            propIndex = 2;
                            break;
                        case "stone":
                            propIndex = 3;
                            break;
                        case "stump":
                            propIndex = 4;
                            break;
                        case "hill":
                            propIndex = 5;
                            break;
                        case "horstone":
                            propIndex = 6;
                            break;
                        case "cactus":
                            propIndex = 7;
                            break;
                    }

                    switch (propGroup.posList[j]) {
                        case "left":
                            posIndex = 0;
                            break;
                        case "middle":
                            posIndex = 1;
                            break;
                        case "right":
                            posIndex = 2;
                            break;
                    }
                    // Stumps are forced into the middle lane and hills into a random outer lane, 0
                    // or 2.
                    if (propIndex == 4) {
                        posIndex = 1;
                    } else if (propIndex == 5) {
                        posIndex = UnityEngine.Random.Range(0,2)*2;
                    }
                    for (int k = 0; k < propGroup.countList[j]; k++)
                    {
                        GameObject tprop;
                        float posY = 0;
                        if (propIndex == 7)
                        {
                            tprop = cactusProps[UnityEngine.Random.Range(0, cactusProps.Length)];
                        }
                        else
                        {
                            // A hill in the right lane uses props[6] and a horstone props[7].
                            if (propIndex == 5 && posIndex==2 ||propIndex==6 ) {
                                tprop = props[propIndex + 1];
                            }
                            else {
                                tprop = props[propIndex];
                            }
                            
                        }
                        // Each time the player passes lastBambooPos, one props[1] goes just before
                        // this prop in the same lane and the threshold moves on by
                        // createBambooDis.
                        if (playerS.transform.position.z > lastBambooPos)
                        {
                            lastBambooPos += createBambooDis[GameController.levelIndex];
                            Instantiate(props[1], new Vector3(propsPosX[posIndex], posY, newPosZ), Quaternion.identity);
                            newPosZ += UnityEngine.Random.Range(0.2f, 0.5f) + 0.2f;
                        }
                        GameObject tempObj = Instantiate(tprop, new Vector3(propsPosX[posIndex], posY, newPosZ), Quaternion.identity) as GameObject;
                        // Large props take a 4-unit slot: a wood piece placed at 70 is moved to
                        // 72, and the next item starts at 74 plus a 0.4 to 0.7 gap.
                        if (propIndex == 2 || propIndex == 4 || propIndex == 5 || propIndex == 6 || propIndex == 7)
                        {
                            tempObj.transform.Translate(0, 0, 2, Space.World);
                            newPosZ+=4;
                        }
                        if (propIndex == 2) {
                            tempObj.transform.Rotate(0, UnityEngine.Random.Range(-50, 50) + 180 * UnityEngine.Random.Range(0, 2), 0, Space.World);
                        }
                        newPosZ += UnityEngine.Random.Range(0.2f, 0.5f) + 0.2f;
                    }
                }
                lastPropGroupPosZ = newPosZ + 2;
           }
        }
    }

    #endregion

    #region 回收物件
    /// <summary>
    /// Segments are appended in rising z, so checking the first is enough; it stays where it is in
    /// the scene until CreateRoadInstance moves it forward again.
    /// </summary>
    private void CleanPlatform() {
        if (platList.Count > 0)
        {
            Transform p = ((GameObject)platList[0]).transform;
            if (p.position.z < PRCamera.curCamPosZ)
            {
                int typeFlag = p.GetComponent<PRRoadFlag>().typeFlag;
                tmpRoadList[typeFlag].Add(platList[0]);
                p.GetComponent<PRRoadFlag>().test = "tmpRoadList";
                platList.RemoveAt(0);
            }
        }
    }
    #endregion
}
