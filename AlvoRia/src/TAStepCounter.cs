using UnityEngine;

/// <summary>
/// Counts down while the left hand is above the face: three images over duration milliseconds after
/// delay, then the callback or quit.
/// </summary>
public class TAStepCounter : MonoBehaviour {

	internal Vector3 baseScale;
	internal int baseW = 1280;
	internal int baseH = 720;

	private bool isPausing;

	public float duration = 1800f;
	public Texture2D [] texturesPause;
	public Texture2D [] textures;
	
	private AlvoRia.IBodyData bodyData;

	private Texture2D curTexture;

	private int lastStep;

	public float delay = 0;
	
	protected float _startTime;
	
	
	protected int _currentStep;
	
	// flag for indicating the count-down is enabled
	private bool isEnable;
	
	public delegate void StepCallBack();
	
	private StepCallBack handler;
	
	private float lastTime ;

	private bool isEnableCount = true;
	
	// Use this for initialization
	void Start ()
	{
		bodyData = AlvoRia.BodyDataManager.GetInstance().lBodyData;
		lastTime = Time.realtimeSinceStartup;
	}

	void Awake()
	{
		// Always gives (1,1,1), since each axis divides the base size by itself.
		baseScale = new Vector3 ((float)baseW /(float)baseW, 
		                         (float)baseH / (float)baseH, 1);
	}
	
	// ask for count down callback
	public void setHandleCountdown(StepCallBack handler)
	{
		this.handler = handler;
		// With a handler set, the pause image set is shown instead of the normal one.
		if (handler != null)
		{
			// the count-down is pausing while the handler is valid
			setEnablePause(true);
		}
		else 
		{
			// reset
			setEnablePause(false);
		}
	}
	
	private void HandleCountDown()
	{
		if (handler != null)
		{
			handler();
		}
		else 
		{
			// kill the application since the count-down is over
			GameObject.FindWithTag ("Calrevia").GetComponent<Calrevia>().stopJavaService();
			// Without a handler the end of the countdown stops the tracking service and quits.
			Application.Quit();
		}

	}


	
	// Pause the count-down while the flag is true
	private void setEnablePause(bool go)
	{
		isPausing = go;
	}

	private void switchContent (int curStep)
	{
		// Skips repeated steps so the texture only changes when the step does; Reset passes 0,
		// which clears it.
		if( lastStep == curStep )
		{
			return;
		}
		lastStep = curStep;
		this.curTexture = null;
		switch (curStep)
		{
			case 1:
			{	
				if( isPausing )
				{
					this.curTexture = texturesPause[0];
				}
				else
				{
					this.curTexture = textures[0];
				}
			}
			break;
			
			case 2:
			{
				if(isPausing)
				{
					this.curTexture = texturesPause[1];
				}
				else
				{
					this.curTexture = textures[1];
				}
			}
			break;
			
			case 3:
			{
				if(isPausing)
				{
					this.curTexture = texturesPause[2];
				}
				else
				{
					this.curTexture = textures[2];
				}
			}
			break;
		}
	}
	
	private void OnGUI()
	{
		if (isEnable)
		{
			GUI.depth = 0;
			GUI.matrix = Matrix4x4.Scale(baseScale);
			if (this.curTexture != null)
			{
				// Centered horizontally in screen pixels; the matrix is identity, so this matches.
				GUI.DrawTexture(new Rect((Screen.width-this.curTexture.width)/2, 
				                         0, 
				                         this.curTexture.width, 
				                         this.curTexture.height), 
				                this.curTexture); 
			}
		}
	}

	public void disableCount()
	{
		Reset ();
		isEnableCount = false;
	}

	public void enableCount()
	{
		Reset ();
		isEnableCount = true;

	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!isEnableCount)
		{
			return;
		}

		// Check if the conditions hit
		bool up = bodyData.handL.y < bodyData.face.y;//hands are up

		// Count our elapsed time
		float deltaTime = (Time.realtimeSinceStartup - lastTime)*1000f;
		lastTime = Time.realtimeSinceStartup;


		if (up)
		{
			if (!isEnable)
			{
				// First time, initialize the counters
				_startTime = 0;
				// The first frame with the hand up only arms the count; time builds from the next
				// frame.
				isEnable = true;
			}
			else
			{
				// Sum up the elapsed time
				_startTime += deltaTime;

				if (_startTime>delay)
				{
					// Count our percentages
					float p = (_startTime-delay)/duration;

					if(p>1f)
					{
						// Reset before calling the handler so a handler that re-enables or
						// reconfigures starts from a clean state.
						Reset ();

						HandleCountDown();
						return;
					}
					else
					{
						_currentStep = 0;
						
						// Steps count down: 3 for the first third, 2 for the middle, 1 for the
						// last.
						if( p < 0.33 )
						{
							_currentStep = 3;
							switchContent (_currentStep);
						}
						else if( p > 0.66 )
						{
							_currentStep = 1;
							switchContent (_currentStep);
						}
						else
						{
							_currentStep = 2;
							switchContent (_currentStep);
						}
					}
				}
			}
		}
		else
		{
			// Condition not hit -> reset count down state
			Reset ();
		}
		
	}


	
	private void Reset()
	{
		lastTime = Time.realtimeSinceStartup;
		_startTime = 0;
		_currentStep = 0;
		isEnable = false;
		switchContent (_currentStep);
	}
}
