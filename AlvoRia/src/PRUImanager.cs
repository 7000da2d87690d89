using UnityEngine;

/// <summary>
/// The game's HUD: the level countdown, lives, life tube, mushroom count and distance bar, and the
/// boards shown over the game.
/// </summary>
public class PRUImanager : MonoBehaviour {

	public TATKText timeText;
	public TATKText lifeCountText;
	public TATKText mushroomCountText;
	public tk2dSpriteAnimator lifeBar;
	// Frames of the life bar clip, frame 0 showing a full tube.
	public int lifeBarFrames = 11;

	public Transform distanceMark;
	public Vector3 distanceStartLocalPos;
	public Vector3 distanceEndLocalPos;

	// The HUD icons that collected items fly to, seen through the UI camera.
	public Camera uiCamera;
	public Transform mushroomIcon;
	public Transform clockIcon;

	public GameObject timeUpBoard;
	public GameObject countDownBoard;
	public GameObject winBoard;
	public GameObject addLifeBoard;

	float remainTime;
	bool isCounting = false;
	bool showDistance = false;
	float distanceStartZ;
	PRPlayer playerS;
	PRPlaformManager platformMg;

	// Use this for initialization
	void Start () {
		playerS = (PRPlayer)FindObjectOfType(typeof(PRPlayer));
		platformMg = (PRPlaformManager)FindObjectOfType(typeof(PRPlaformManager));
	}

	// Update is called once per frame
	void Update () {
		if(isCounting){
			// Scaled time, so a paused game stops the clock.
			remainTime -= Time.deltaTime;
			if(remainTime <= 0){
				remainTime = 0;
				isCounting = false;
				CreateBoard(timeUpBoard);
			}
			ShowTime();
		}

		if(showDistance){
			float progress = Mathf.Clamp01((playerS.transform.position.z - distanceStartZ) / platformMg.totalDistancePerScene[GameController.levelIndex]);
			distanceMark.localPosition = Vector3.Lerp(distanceStartLocalPos, distanceEndLocalPos, progress);
		}
	}

	void ShowTime(){
		timeText.setValueString(Mathf.CeilToInt(remainTime) + "");
	}

	public void SetInitTime(int time){
		remainTime = time;
		ShowTime();
	}

	public void StartCountTime(int time){
		SetInitTime(time);
		isCounting = true;
	}

	public void StopCountTime(){
		isCounting = false;
	}

	/// <summary>
	/// Goes on counting after a pause, unless the time has already run out.
	/// </summary>
	public void ResumeCountTime(){
		isCounting = remainTime > 0;
	}

	public void AddTime(int seconds){
		remainTime += seconds;
		ShowTime();
	}

	public void SetLife(int lifeCount, int lifeTube){
		SetPandaLifeTextUI(lifeCount);
		lifeBar.DefaultClipId = lifeBar.GetClipIdByName(lifeBarBg.lifeBarClipName);
		// A full tube of 100 shows the first frame, an empty one the last.
		lifeBar.SetFrame(Mathf.RoundToInt((100 - Mathf.Clamp(lifeTube, 0, 100)) * 0.01f * (lifeBarFrames - 1)));
	}

	public void SetPandaLifeTextUI(int lifeCount){
		lifeCountText.setValueString(lifeCount + "");
	}

	public void SetMushroomCountTextUI(int count){
		mushroomCountText.setValueString(count + "");
	}

	/// <summary>
	/// From now on the distance bar shows the player's way from startZ to the level's distance.
	/// </summary>
	public void ActiveDistanceBar(float startZ){
		distanceStartZ = startZ;
		showDistance = true;
	}

	public void ShowCountDownBoard(float delay){
		Invoke("CreateCountDownBoard", delay);
	}

	public void ShowWinBoard(float delay){
		Invoke("CreateWinBoard", delay);
	}

	public void ShowAddLifeBoard(){
		CreateBoard(addLifeBoard);
	}

	void CreateCountDownBoard(){
		CreateBoard(countDownBoard);
	}

	void CreateWinBoard(){
		CreateBoard(winBoard);
	}

	/// <summary>
	/// Boards sit in the HUD, at the place their prefab gives.
	/// </summary>
	void CreateBoard(GameObject board){
		GameObject go = Instantiate(board) as GameObject;
		go.transform.parent = transform;
		go.transform.localPosition = board.transform.localPosition;
		go.transform.localScale = board.transform.localScale;
	}

	public Vector2 GetMushroomScreenPos(){
		return uiCamera.WorldToScreenPoint(mushroomIcon.position);
	}

	public Vector2 GetClockScreenPos(){
		return uiCamera.WorldToScreenPoint(clockIcon.position);
	}
}
