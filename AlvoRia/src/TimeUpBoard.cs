using UnityEngine;



public class TimeUpBoard : PRBoard {

	GameController gameMg;
	// Use this for initialization
	void Start () {
		// Throws in Start if the scene has no GameController.
		gameMg = (GameController)FindObjectOfType (typeof(GameController));
		Init(0.5f,1.0f);
		Invoke ("Die", 0.5f);

		//Game Over

		gameMg.ChangeToFailure (1.5F);
	}
}
