/*
 * Connects the game to the RenbeTro tracking client. Its callbacks store the latest indicator
 * buffer and the first tracked body, and forward gesture ids to Calrevia. OnGUI then converts the
 * buffer into TASilhouetteData pixels in gray or video form, switches the indicator format when
 * the shared mode changes, and hands body data to Calrevia. Awake picks a fullscreen resolution,
 * Start needs an object tagged Calrevia, and connectService registers this listener.
 */
using UnityEngine;
using System.Collections;
using IxraVia;

public class TAWindowService : MonoBehaviour, IRenbeTroListener
{
	private RenbeTro renbeTroClient;
	
	private bool indicatorEnabled = false;
	
	private float delayCounter = 0;
	
	private byte[] indicatorBuffer;
		
	private Calrevia calreviaS;
	
	private MobiBody bodydata;
	private bool hasUpdateTracker = false;

	private TASilhouetteData silhouetteDataS;
	private TASilhouetteData.silhouetteType curSilhouetteType;

	public int trackServiceStartResult = -1;
	
	// Use this for initialization
	void Awake ()
	{
			renbeTroClient = RenbeTro.GetInstance();
			ResetResolution();
	}

	/// <summary>
	/// Takes the first listed resolution within 0.01 of 16:9. For example, 1366x768 gives 1.7786
	/// against 1.7778 and is accepted.
	/// </summary>
	private void ResetResolution()
	{
		Resolution [] resolutions = Screen.resolutions;
		
		bool isSameRatio = false;
		
		for (int i = 0; i < resolutions.Length; i++)
		{
			float curRatio = resolutions[i].width * 1f / resolutions[i].height;
			float origRatio = 16f / 9;
			if (Mathf.Abs(curRatio - origRatio) < 0.01f)
			{
				isSameRatio = true;
				Screen.SetResolution (resolutions[i].width,resolutions[i].height,true);
				break;
			}
		}
		
		if (!isSameRatio)
		{
			// not found, so use the largest resolution
			Screen.SetResolution (resolutions[resolutions.Length - 1].width,
			                      resolutions[resolutions.Length - 1].height,
			                      true);
		}
	}
	
	private void Start()
	{
		silhouetteDataS = TASilhouetteData.getInstance();
		curSilhouetteType = silhouetteDataS.curSilhouetteType;
		
		calreviaS = GameObject.FindGameObjectWithTag("Calrevia").GetComponent<Calrevia>();
	}
	
	/// <summary>
	/// The listener is registered before connecting so callbacks reach this object.
	/// trackServiceStartResult stays -1 until this runs.
	/// </summary>
	public void connectService( string certifiKey, string serviceId ) {
		renbeTroClient = RenbeTro.GetInstance ();
		renbeTroClient.RegisterListener(this);

        trackServiceStartResult = renbeTroClient.ConnectService(certifiKey,
                                                              "YOUR_APP_ID",
                                                              "dancemania",
                                                              serviceId);
        

        Debug.Log(trackServiceStartResult+ "  trackServiceStartResult");
	}
	
	public void startHeart()
	{
		renbeTroClient.StartHEART();
	}

	public int openCamera( int index = 0)
	{
		return renbeTroClient.OpenCamera(index);
	}

	public void stopHeart()
	{
		renbeTroClient.StopHEART();
	}
	public void closeCamera()
	{
		renbeTroClient.CloseCamera();
	}

	
	// Indicator MODE_GRAY_MASK = 0; MODE_COLOR_MASK = 1; Set before indicator start
	public void enableIndicator()
	{
		renbeTroClient.EnableIndicatorReceiver (true);
		// The last argument is the mode index; 1 equals TYPE_VIDEO, the 4-bytes-per-pixel form.
		renbeTroClient.SetIndicatorFormat (TAGlobal.g_SilhouetteWidth, TAGlobal.g_SilhouetteHeight, 1);
	}
	
	public SFXCameraInfo2[] getCameraList()
	{
		return renbeTroClient.GetCameraList ();
	}

	public void getCameraResolution()
	{
		// w and h go in as the configured size and are passed by reference so the client can
		// replace them. The ratio is configured over returned, so 640 over 320 gives 2.
		int w = TAGlobal.g_CameraResolutionWidth;
		int h = TAGlobal.g_CameraResolutionHeight;
		renbeTroClient.GetCameraConfig (ref w, ref h);

		TAGlobal.g_CameraRatio_X = TAGlobal.g_CameraResolutionWidth * 1f / w;
		TAGlobal.g_CameraRatio_Y = TAGlobal.g_CameraResolutionHeight * 1f / h;
	}

	private IEnumerator startMultiScreenServer()
	{
		yield return new WaitForSeconds(4f);
	}
	
	// Update is called once per frame
	void Update ()
	{

	}
	
	/// <summary>
	/// Runs on every OnGUI, so setSilhouetteType takes effect on the next GUI pass. Meanwhile
	/// OnIndicatorUpdate drops buffers still sized for the old mode.
	/// </summary>
	private void setIndicatorType()
	{
		// change Indicator Format
		if (curSilhouetteType != silhouetteDataS.curSilhouetteType)
		{
			curSilhouetteType = silhouetteDataS.curSilhouetteType;
			this.indicatorEnabled = renbeTroClient.EnableIndicatorReceiver(true);
			renbeTroClient.SetIndicatorFormat(TAGlobal.g_SilhouetteWidth, TAGlobal.g_SilhouetteHeight, (int)curSilhouetteType);
		}
	}
	
	public void registerGesture(MobiMonitorEvent gesID, string gesParam, int bodySide)
	{
		if( renbeTroClient != null )
		{
			//Register LayerGesture Event
			renbeTroClient.EnableGestureLayer (true);
			renbeTroClient.RegisterGesture (gesID, gesParam, bodySide);
		}
	}
	
	private void OnGUI()
	{
		
		if (!indicatorEnabled)
		{
			// fix init action defect
			delayCounter += Time.deltaTime;
			// Until some EnableIndicatorReceiver call returns true, this retries each time
			// deltaTime adds up to 4. Each retry sets video format and registers four gesture
			// events.
			if (delayCounter >= 4f)
			{
				delayCounter = 0;
				indicatorEnabled = renbeTroClient.EnableIndicatorReceiver(true);
				renbeTroClient.SetIndicatorFormat(TAGlobal.g_SilhouetteWidth, TAGlobal.g_SilhouetteHeight, 1);
				
				renbeTroClient.EnableGestureLayer(true);
				//Register LayerGesture Event
				renbeTroClient.RegisterGesture(MobiMonitorEvent.MOBIMON_EVT_ATT_MOVE, string.Empty, 0);
				renbeTroClient.RegisterGesture(MobiMonitorEvent.MOBIMON_EVT_RAISE, string.Empty, 0);
				renbeTroClient.RegisterGesture(MobiMonitorEvent.MOBIMON_EVT_ATT_CLOSE, string.Empty, 0);
				renbeTroClient.RegisterGesture(MobiMonitorEvent.MOBIMON_EVT_ATT_DEPART, string.Empty, 0);
			}
		}
		
		// Each converter clears the buffer after use, so further OnGUI calls without a new
		// callback convert nothing.
		if (silhouetteDataS.curSilhouetteType == TASilhouetteData.silhouetteType.TYPE_GRAY)
		{
			processIndicatorDataGray();
		}
		else if (silhouetteDataS.curSilhouetteType == TASilhouetteData.silhouetteType.TYPE_VIDEO)
		{
			processIndicatorDataVideo();
		}
		
		setIndicatorType();
		
		if (hasUpdateTracker)
		{
			hasUpdateTracker = false;
			
			calreviaS.setBodyData(bodydata);
		}
		
	}
	
	private void processIndicatorDataGray()
	{
		// The callback thread may replace the buffer meanwhile, so one buffer is read throughout;
		// one left from the other mode does not fit this one and is skipped.
		byte[] indicatorBuffer = this.indicatorBuffer;
		if (indicatorBuffer == null || indicatorBuffer.Length != TAGlobal.g_SilhouetteHeight * TAGlobal.g_SilhouetteWidth)
			return;
		for (int i = TAGlobal.g_SilhouetteHeight - 1; i >=0 ; --i)
				{
						for (int j = TAGlobal.g_SilhouetteWidth - 1; j >=0 ; --j)
						{
							// Rows are flipped: source row i is written to row height - 1 - i.
							int indicatorIndex = (TAGlobal.g_SilhouetteHeight - 1 - i) * TAGlobal.g_SilhouetteWidth + j;
							// A zero byte becomes a fully transparent pixel, and any other value a
							// fixed colour at alpha 170.
							if (indicatorBuffer[i * TAGlobal.g_SilhouetteWidth + j] == 0)
							{
								silhouetteDataS.silhouette[indicatorIndex] = new Color32(255,255,0,0);
							}
							else
							{
								silhouetteDataS.silhouette[indicatorIndex] = new Color32(157, 122, 178, 170);
							}
						}
				}
		
		// Clearing marks the buffer as consumed so the same frame is not converted twice; a newer
		// one is kept.
		System.Threading.Interlocked.CompareExchange(ref this.indicatorBuffer, null, indicatorBuffer);
	}
	
	private void processIndicatorDataVideo()
	{
		byte[] indicatorBuffer = this.indicatorBuffer;
		if (indicatorBuffer == null || indicatorBuffer.Length != TAGlobal.g_SilhouetteHeight * TAGlobal.g_SilhouetteWidth * 4)
			return;
		
		for (int i = TAGlobal.g_SilhouetteHeight - 1; i >=0 ; --i)
		{
			// Each pixel is 4 bytes. Byte 0 is the alpha when cutting back, otherwise alpha is
			// 255, and bytes 1 to 3 are red, green and blue. Pixel j = 2 reads rowBase + 8 to 11.
			int rowBase = TAGlobal.g_SilhouetteWidth * i * 4;
			for (int j = TAGlobal.g_SilhouetteWidth - 1; j >=0 ; --j)
			{
				byte alphaV;
				if (silhouetteDataS.isCuttingBack)
				{
				    alphaV = indicatorBuffer[rowBase + j*4];
				}
				else
				{
				    alphaV = 255;
				}
				
				silhouetteDataS.silhouette[(TAGlobal.g_SilhouetteHeight - 1 - i) * TAGlobal.g_SilhouetteWidth + j] =
					new Color32(indicatorBuffer[rowBase + j*4+1], indicatorBuffer[rowBase + j*4+2], indicatorBuffer[rowBase + j*4+3], alphaV);
			}
		}
		
		checkTooClose();
		System.Threading.Interlocked.CompareExchange(ref this.indicatorBuffer, null, indicatorBuffer);
	}
	
	private void checkTooClose()
	{
		// Counts pixels with a nonzero first byte across the first three buffer rows. A count of
		// 11 sets Calrevia.positionTooClose, while 10 clears it.
		int count = 0;
		for (int i = 0; i < 3; i++)
		{
			int rowBase = TAGlobal.g_SilhouetteWidth * i * 4;
			for (int j = 0; j < TAGlobal.g_SilhouetteWidth; j++)
			{
				// alpha>0 not initial value
				if (indicatorBuffer[rowBase + j * 4] != 0)
				{
					count++;
				}
			}
		}

		if (count > 10)
		{
			Calrevia.positionTooClose = true;
		}
		else
		{
			Calrevia.positionTooClose = false;
		}
	}
	
	public void OnIndicatorUpdate(byte[] indicatorBuffer, int size, int w, int h, int mode)
	{
		// Drops buffers that do not fit the current mode: 1 byte per pixel for gray, 4 for video.
		// It then publishes the reference for OnGUI and sets the flag that lets TASilhouette draw.
		if (silhouetteDataS.curSilhouetteType == TASilhouetteData.silhouetteType.TYPE_GRAY)
		{
			if (size != TAGlobal.g_SilhouetteHeight * TAGlobal.g_SilhouetteWidth)
				return;
		}
		else if (silhouetteDataS.curSilhouetteType == TASilhouetteData.silhouetteType.TYPE_VIDEO)
		{
			if (size != TAGlobal.g_SilhouetteHeight * TAGlobal.g_SilhouetteWidth * 4)
				return;
		}
		
		TAGlobal.hasReceiveSilhoute = true;
		this.indicatorBuffer = indicatorBuffer;
	}

	
	void OnDestroy()
	{
		if( renbeTroClient != null )
		{
		renbeTroClient.StopHEART ();
		renbeTroClient.DisconnectService ();
		renbeTroClient.CloseCamera ();
		}
		
	}


	#region IRenbeTroListener implementation
	public void OnTrackerUpdate (int bodyNumber, MobiBody[] bodyArr, MobiGesture[] gestureArr)
	{
		// Only the first body is kept, but every gesture code goes to Calrevia straight from the
		// callback.
		if (bodyNumber > 0)
		{
		bodydata = bodyArr[0];	
			hasUpdateTracker = true;
			for (int i = 0; i < gestureArr.Length; i++)
			{
				calreviaS.setGestureId(gestureArr[i].gestureCode);
			}
		}
		
	}
	
	public void OnGestureLayerUpdate (NewLayerGesture[] gestureEventArr, int bodyNumber)
	{
		if (bodyNumber > 0)
		{
			// Only the first event entry is read, and its first gesIDNum ids are forwarded.
			if(gestureEventArr[0].gesIDNum > 0)
			{
				for( int i = 0; i < gestureEventArr[0].gesIDNum; i ++){
					int id = (int)gestureEventArr[0].gesID[i];
					calreviaS.setGestureId(id);
				}
			}
		}
		
	}
	
	public void OnCameraUpdate (byte[] d1, int d2, int d3, int d4, int d5)
	{
	}
	
	public void OnIxraViaError (int code)
	{
	}
	#endregion
}
