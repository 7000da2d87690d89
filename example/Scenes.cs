// The Player's scenes: the engine loaded the game's scenes from files that are not here, so each
// is made by a builder with only the objects, prefabs and inspector values its scripts look up,
// find or instantiate. Art, fonts and sounds are blank placeholders; values only a scene held
// (level times and distances, positions, the next scene's name) are plain working ones.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds each scene of the Player on demand: Register pairs five scene names with builder methods,
/// and Host runs a builder when its scene is loaded. Every builder first calls CalreviaUnity, which
/// prepares the body-data prefab with the Windows or Android service. It then creates cameras and
/// objects with Make and Add and sets the inspector values and references its scripts need. Only
/// after that does it call Fill, which keeps what is already set and gives each remaining empty
/// public field a generated placeholder. Tutorial states, roads, props, effects and boards come
/// from Host.Prefab and are handed to the scripts as prefabs. The windows flag picks the service,
/// the mirror button and the kind of payment coin.
/// </summary>
public static class Scenes
{
	public const string WINDOWS_FIRST = "setting";
	public const string ANDROID_FIRST = "home";

	/// <summary>
	/// Registers the scenes of the Windows build (the tracking service through TAWindowService) or
	/// of the Android build (the Java activity through TAAndroidService).
	/// </summary>
	public static void Register(bool windows)
	{
		// The two start-up scenes ignore the windows flag: Setting always builds the Windows
		// service and Home the Android one, so each fits only the build that starts with it.
		Host.RegisterScene(WINDOWS_FIRST, Setting);
		Host.RegisterScene(ANDROID_FIRST, Home);
		// The later scenes capture the flag in a lambda so that each rebuild picks the same
		// service as the first scene.
		Host.RegisterScene("CalibrationAndTutorial", () => CalibrationAndTutorial(windows));
		Host.RegisterScene("loading", () => Loading(windows));
		Host.RegisterScene("game", () => Game(windows));
	}

	#region helpers
	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			// Passing false keeps the local values rather than the world position, so the
			// localPosition set next is relative to the parent.
			go.transform.SetParent(parent, false);
		}
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static T Add<T>(string name, Transform parent = null) where T : Component
	{
		return Make(name, parent).AddComponent<T>();
	}

	static Texture2D Tex(string name, int width, int height)
	{
		Texture2D t = new Texture2D(width, height);
		t.name = name;
		return t;
	}

	static Texture2D[] Texs(string name, int width, int height)
	{
		// Index 0 holds the plain texture and index 1 the one suffixed _cn; each caller's array of
		// two follows that order.
		return new Texture2D[] { Tex(name, width, height), Tex(name + "_cn", width, height) };
	}

	static T Prefab<T>(string name) where T : Component
	{
		return Host.Prefab(name).AddComponent<T>();
	}

	static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>
	/// Gives every inspector field of the component that is still empty a blank placeholder: a
	/// child object carrying the component the field wants (and a renderer), a blank texture, a
	/// silent clip, a font or a style; arrays get four. Fields that name other scene objects or
	/// prefabs are set by the builders before.
	/// </summary>
	static T Fill<T>(T component, int depth = 0) where T : Component
	{
		// Only public instance fields are visited, so private serialized fields and statics never
		// receive placeholders.
		foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			// Fields marked HideInInspector would not have been set in a scene, so they are left
			// for the script to fill at run time.
			if (f.IsDefined(typeof(HideInInspector), true))
			{
				continue;
			}
			object value = f.GetValue(component);
			Type type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
			// A field is skipped when it already holds something: an array with at least one
			// element, or a non-array value that is not null and is not a destroyed Unity object
			// (the Unity bool operator reports those as false). Value types are boxed and never
			// null, so floats, ints and vectors are always kept; a null string reaches
			// Placeholder, gets null back and stays null.
			if (f.FieldType.IsArray && value != null && ((Array)value).Length > 0 || !f.FieldType.IsArray && value != null && !(value is UnityEngine.Object && !(UnityEngine.Object)value))
			{
				continue;
			}
			if (!f.FieldType.IsArray)
			{
				// Placeholder returns null for types it cannot make, and the field is then left
				// unset instead of being overwritten.
				object made = Placeholder(type, f.Name, component.transform, depth);
				if (made != null)
				{
					f.SetValue(component, made);
				}
				continue;
			}
			// Arrays get four elements, each named after the field plus its index, for example
			// "effects0" to "effects3".
			Array array = Array.CreateInstance(type, 4);
			for (int i = 0; i < array.Length; i++)
			{
				array.SetValue(Placeholder(type, f.Name + i, component.transform, depth), i);
			}
			// If the first element is null, the element type has no placeholder, so the field
			// keeps its old value instead of receiving an array of nulls.
			if (array.GetValue(0) != null)
			{
				f.SetValue(component, array);
			}
		}
		return component;
	}

	static object Placeholder(Type type, string name, Transform parent, int depth)
	{
		// Cases are checked in order, so Texture and Texture2D become 64 by 64 blank textures
		// before the general Component case is reached.
		if (type == typeof(Texture2D) || type == typeof(Texture))
		{
			return Tex(name, 64, 64);
		}
		if (type == typeof(AudioClip) || type == typeof(Font))
		{
			// AudioClip and Font are created through their parameterless constructors and named
			// after the field, so logs can tell them apart.
			UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(type);
			asset.name = name;
			return asset;
		}
		if (type == typeof(GUIStyle))
		{
			return new GUIStyle();
		}
		// A GameObject or Transform field gets a new child of the filled component, with a
		// MeshRenderer so that scripts asking for a renderer find one.
		if (type == typeof(GameObject) || type == typeof(Transform))
		{
			GameObject go = Make(name, parent);
			go.AddComponent<MeshRenderer>();
			return type == typeof(GameObject) ? (object)go : go.transform;
		}
		// The depth limit stops recursion: Fill at depth 0 makes child components filled at depth
		// 1, those make children filled at depth 2, and at depth 2 no further components are
		// created. Camera fields are never filled, so no extra camera appears in the scene.
		if (typeof(Component).IsAssignableFrom(type) && depth < 2 && type != typeof(Camera))
		{
			GameObject go = Make(name, parent);
			Component c = go.AddComponent(type);
			// A Renderer component already provides the renderer; any other component type gets a
			// MeshRenderer added beside it.
			if (!(c is Renderer))
			{
				go.AddComponent<MeshRenderer>();
			}
			return c is MonoBehaviour ? Fill(c, depth + 1) : c;
		}
		return null;
	}

	/// <summary>
	/// Effects that their script switches on.
	/// </summary>
	static void Inactive(GameObject[] effects)
	{
		// Each element must be non-null, so callers pass arrays that Fill has already populated.
		foreach (GameObject effect in effects)
		{
			effect.SetActive(false);
		}
	}

	static Camera MakeCamera(string name, string tag, bool orthographic)
	{
		Camera camera = Add<Camera>(name);
		camera.tag = tag;
		camera.orthographic = orthographic;
		return camera;
	}

	/// <summary>
	/// The object tagged Calrevia that receives the body data, made once by CalreviaUnity and kept
	/// across scenes.
	/// </summary>
	static void CalreviaUnity(bool windows)
	{
		// The prefab is tagged and given its body-data, gesture, smoothing and service components
		// before CalreviaUnity receives it.
		GameObject prefab = Host.Prefab("Calrevia");
		prefab.tag = "Calrevia";
		prefab.AddComponent<Calrevia>();
		prefab.AddComponent<TABodyData>();
		prefab.AddComponent<TAGestureInput>();
		prefab.AddComponent<TASmoothBodyData>();
		// Exactly one service is attached: TAWindowService for the tracking service on Windows,
		// TAAndroidService for the Java activity.
		if (windows)
		{
			prefab.AddComponent<TAWindowService>();
		}
		else
		{
			prefab.AddComponent<TAAndroidService>();
		}
		Add<CalreviaUnity>("CalreviaUnity").calreviaPrefab = prefab;
	}
	#endregion

	#region start-up screens
	/// <summary>
	/// The Windows build's first scene: the start-up checks.
	/// </summary>
	static void Setting()
	{
		// The start-up check scene is Windows-only, so it always asks for the Windows service.
		CalreviaUnity(true);
		MakeCamera("Main Camera", "MainCamera", false);
		GameObject go = Make("Setting");
		go.AddComponent<TALoadCofig>();
		go.AddComponent<TACheckSerialNum>();
		TASetting setting = go.AddComponent<TASetting>();
		// A Chinese system language selects the Chinese texts; every other language selects
		// English.
		setting.languageVersion = Application.systemLanguage == SystemLanguage.Chinese ? TASetting.settingLanguage.LANGUAGE_CN : TASetting.settingLanguage.LANGUAGE_EN;
		setting.nextScene = "CalibrationAndTutorial";
		setting.backGround = Tex("setting_bg", 1280, 720);
		setting.backTop = Tex("back_top", 700, 60);
		setting.backClip = Tex("back_clip", 700, 10);
		setting.backBot = Tex("back_bot", 700, 60);
		setting.topTitle = Texs("top_title", 300, 50);
		setting.arrowLeftPos = new Vector2(380, 250);
		setting.arrowRightPos = new Vector2(860, 250);
		setting.topTitlePos = new Vector2(490, 120);
		setting.helpButtonPos = new Vector2(1040, 110);
		setting.helpButtonNormal = Texs("help_button", 120, 40);
		setting.cancleButtonPositoin = new Vector2(560, 500);
		setting.cancleButtonNormal = Texs("cancel_button", 160, 50);
		setting.webcamSelectTitle1Pos = new Vector2(400, 390);
		// The three checks sit 180 pixels apart on one row; CheckState derives their label and
		// subtitle positions from each x.
		setting.checkStates = new TACheckState[] {
			CheckState<TACheckInternet>("internet", 420),
			CheckState<TACheckLisence>("license", 600),
			CheckState<TACheckCamera>("camera", 780) };
		TACameraVideo video = Add<TACameraVideo>("video");
		video.videoPos = new Vector2(700, 400);
		video.frame = Tex("video_frame", 176, 136);
		setting.cameraVideoS = video;
		setting.comboBoxS = Add<ComboBoxTest>("cameras");
		Fill(setting);
	}

	static TACheckState CheckState<T>(string name, float x) where T : TACheckState
	{
		// Fill runs first; the positions set after it are value types that Fill would keep anyway.
		// With x = 420 the icon is at (420, 250), the label at (380, 310) and the subtitle at
		// (380, 200).
		T state = Fill(Add<T>(name));
		state.iconPos = new Vector2(x, 250);
		state.labelPos = new Vector2(x - 40, 310);
		state.subTitlePos = new Vector3(x - 40, 200, 0);
		return state;
	}

	/// <summary>
	/// The Android build's first scene: the home screen with the billing views.
	/// </summary>
	static void Home()
	{
		// Home is the Android build's first scene, so it always builds the Android service.
		CalreviaUnity(false);
		MakeCamera("Main Camera", "MainCamera", false);
		TSHome home = Add<TSHome>("Home");
		home.backGroundCn = Tex("home_cn", 1280, 720);
		home.backGroundEn = Tex("home_en", 1280, 720);
	}
	#endregion

	#region calibration and tutorial
	static void CalibrationAndTutorial(bool windows)
	{
		// The windows flag comes from the lambda in Register, so the service matches the build.
		CalreviaUnity(windows);
		MakeCamera("Main Camera", "MainCamera", false);
		GameObject root = Make("CalibrationAndTutorial");
		root.tag = "CTCalibrationAndTutorial";
		CTCalibrationAndTutorial ct = root.AddComponent<CTCalibrationAndTutorial>();
		ct.NextSceneName = "loading";
		// The calibration is built on its own object, not under root, with forGamePause false; the
		// tutorial gets a reference to it.
		ct.calibrationS = Calibration(Make("Calibration"), false);
		ct.tutotialS = Tutorial(root, ct.calibrationS);
		// CTBg is filled before the tk2dSprite is added, so the sprite is not created as a
		// placeholder child.
		Fill(Add<CTBg>("background")).gameObject.AddComponent<tk2dSprite>();
		// The mirror button calls the Android activity alone.
		if (!windows)
		{
			CTMirror mirror = Add<CTMirror>("mirror");
			mirror.buttonPos = new Vector2(1100, 620);
			mirror.buttonDefault = new Texture2D[] { Tex("mirror_button_cn", 150, 60), Tex("mirror_button", 150, 60) };
			Fill(mirror);
		}
	}

	/// <summary>
	/// The calibration: in the scene before the tutorial, or as the prefab of the game's pause
	/// overlay.
	/// </summary>
	static CTCalibration Calibration(GameObject go, bool forGamePause)
	{
		go.tag = "Calibration";
		go.AddComponent<TAPositionDetector>();
		go.AddComponent<CTTimeCount>();
		go.AddComponent<AudioSource>();
		CTCalibration calibration = go.AddComponent<CTCalibration>();
		calibration.forGamePause = forGamePause;
		GameObject silhouette = Make("silhouette", go.transform);
		silhouette.AddComponent<MeshRenderer>();
		silhouette.AddComponent<TASilhouette>();
		silhouette.SetActive(false);
		calibration.silhouette = silhouette;
		GameObject warningFrame = Make("warningFrame", go.transform);
		warningFrame.AddComponent<MeshRenderer>();
		warningFrame.AddComponent<tk2dSprite>();
		warningFrame.AddComponent<CTIndicatorWarning>();
		warningFrame.SetActive(false);
		calibration.warningFrame = warningFrame;
		calibration.indicatorPerson = Make("indicatorPerson", go.transform);
		calibration.indicatorPerson.AddComponent<tk2dSprite>();
		// The three sprite collections are set before Fill, so Fill sees a non-empty array and
		// does not replace it with four placeholders.
		calibration.bottomTextSpriteCollectionData = new tk2dSpriteCollectionData[3];
		for (int i = 0; i < 3; i++)
		{
			calibration.bottomTextSpriteCollectionData[i] = Add<tk2dSpriteCollectionData>("bottomTexts" + i, go.transform);
		}
		// Fill runs last so the silhouette, warning frame and indicator set above stay in place.
		return Fill(calibration);
	}

	static CTTutorial Tutorial(GameObject root, CTCalibration calibration)
	{
		GameObject go = Make("Tutorial");
		go.tag = "Tutorial";
		go.AddComponent<TAPositionDetector>();
		go.AddComponent<AudioSource>();
		CTTutorial tutorial = go.AddComponent<CTTutorial>();
		tutorial.calibrationAndTutorial = root;
		tutorial.CalibrationS = calibration;
		// statesParent is a child of the tutorial object that the state prefabs can be placed
		// under.
		tutorial.statesParent = Make("states", go.transform).transform;
		// Eight state prefabs in sequence; the two flags say whether the left and the right hand
		// point is shown in each state.
		tutorial.tutorialStatePrefs = new GameObject[] {
			State<CTTutorialStateActivation>(false, true),
			State<CTTutorialStateConfirm>(false, true),
			State<CTTutorialStateHandRWaveLeft>(false, true),
			State<CTTutorialStateHandlWaveRight>(true, false),
			State<CTTutorialStateHandRConfirm>(false, true),
			State<CTTutorialStateHandLQuit>(true, false),
			State<CTTutorialStateStay>(true, true),
			State<CTTutorialStateComplete>(false, false) };
		// The tutorial object starts inactive; the calibration set up above stays active.
		go.SetActive(false);
		return Fill(tutorial);
	}

	static GameObject State<T>(bool handL, bool handR) where T : CTTutorialState
	{
		// Each state prefab is named after its class, for example "CTTutorialStateStay".
		T state = Prefab<T>(typeof(T).Name);
		state.showHandPointL = handL;
		state.showHandPointR = handR;
		return Fill(state).gameObject;
	}
	#endregion

	static void Loading(bool windows)
	{
		CalreviaUnity(windows);
		MakeCamera("Main Camera", "MainCamera", false);
		PRLoading loading = Add<PRLoading>("Loading");
		loading.gapTime = 2f;
		// Both arrays hold one 854 by 480 background per level, in level order, the second for the
		// English texts.
		loading.loadingBg = new Texture[] { Tex("leve1loading", 854, 480), Tex("leve2loading", 854, 480), Tex("leve3loading", 854, 480), Tex("leve4loading", 854, 480) };
		loading.loadingEnBg = new Texture[] { Tex("level1_en", 854, 480), Tex("level2_en", 854, 480), Tex("level3_en", 854, 480), Tex("level4_en", 854, 480) };
		Fill(loading);
	}

	#region game

	static float[] PerLevel(float a, float b, float c, float d)
	{
		// The four values are indexed by level, from level 1 at index 0 to level 4 at index 3.
		return new float[] { a, b, c, d };
	}

	static void Game(bool windows)
	{
		CalreviaUnity(windows);
		Add<MeshRenderer>("blackmask").enabled = false;

		GameObject player = Make("Player");
		player.tag = "Player";
		// With center y 0.5 and height 1, the controller spans y 0 to 1 above the player's origin,
		// which matches the road ground top at y 0.
		CharacterController cc = player.AddComponent<CharacterController>();
		cc.center = new Vector3(0, 0.5f, 0);
		cc.height = 1;
		cc.radius = 0.25f;
		// The box collider has the controller's size but is disabled, so only the
		// CharacterController collides while the box is available to the script.
		Box(player, new Vector3(0, 0.5f, 0), new Vector3(0.5f, 1, 0.5f), false).enabled = false;
		player.AddComponent<Rigidbody>().isKinematic = true;
		player.AddComponent<Animation>();
		PRPlayer playerS = player.AddComponent<PRPlayer>();
		playerS.dirTrans = Make("playerDir").transform;
		playerS.gravity = 1.5f;
		// The player can move between x -1.5 and 1.5 on every level, which covers the prop lanes
		// at -1.2, 0 and 1.2.
		playerS.leftPosClamp = PerLevel(-1.5f, -1.5f, -1.5f, -1.5f);
		playerS.rightPosClamp = PerLevel(1.5f, 1.5f, 1.5f, 1.5f);
		playerS.speedUpRate = PerLevel(1, 1.2f, 1.4f, 1.5f);
		playerS.speedUpDis = PerLevel(0, 100, 100, 100);
		playerS.addLifeEffect = Prefab<Transform>("addLifeEffect").gameObject;
		finalEffect final = Fill(Prefab<finalEffect>("addFinalEffect"));
		final.gapTime = 0.5f;
		// Fill has just filled final.Effects, so every element is a real object that can be
		// switched off here.
		Inactive(final.Effects);
		playerS.addFinalEffect = final.gameObject;
		playerS.addSecond = Prefab<Transform>("addSecond").gameObject;
		playerS.tipGos = new GameObject[] { Prefab<PRTip>("tip1").gameObject, Prefab<PRTip>("tip2").gameObject, Prefab<PRTip>("tip3").gameObject };
		playerS.phizGos = new GameObject[] { Prefab<PRPhiz>("phiz1").gameObject, Prefab<PRPhiz>("phiz2").gameObject };
		Fill(playerS);
		// These effects exist only after Fill(playerS) creates them, so this step must come after
		// that call.
		playerS.guardEffect.SetActive(false);
		playerS.speedEffect.SetActive(false);

		Camera main = MakeCamera("Main Camera", "MainCamera", false);
		// The camera starts 3 behind and 1.5 above the player, matching disToPanda and height.
		main.transform.position = new Vector3(0, 1.5f, -3);
		PRCamera camera = main.gameObject.AddComponent<PRCamera>();
		camera.disToPanda = 3;
		camera.height = 1.5f;

		PRPlaformManager platform = Add<PRPlaformManager>("Platform");
		platform.gameObject.AddComponent<PRLoadProp>();
		platform.playerTrans = player.transform;
		platform.propsPosX = new float[] { -1.2f, 0, 1.2f };
		platform.singleRoadLength = PerLevel(10, 10, 10, 10);
		platform.totalDistancePerScene = PerLevel(300, 350, 400, 450);
		platform.createBambooDis = PerLevel(40, 40, 40, 40);
		platform.level1Road = new GameObject[] { Road("road1a", -2, 2), Road("road1b", -2, 2) };
		platform.level2Road = new GameObject[] { Road("road2a", -2, 2), Road("road2b", -2, 2) };
		// Levels 3 and 4 combine a full road, a left half, a right half and a gap; roadEmpty has
		// no ground because its left and right are equal.
		platform.level34Road = new GameObject[] { Road("road", -2, 2), Road("roadLeft", -2, 0), Road("roadRight", 0, 2), Road("roadEmpty", 0, 0) };
		platform.mountains = new GameObject[] { Host.Prefab("mountain1"), Host.Prefab("mountain2") };
		platform.props = new GameObject[] {
			Prop<PRPropMushroom>(PRProp.PropKind.mushroom, 0, true),
			Prop<PRPropBamboo>(PRProp.PropKind.bamboo, 0, true),
			Prop<PRPropWood>(PRProp.PropKind.wood, 25, false),
			Prop<PRPropStone>(PRProp.PropKind.stone, 35, false),
			Prop<PRPropStump>(PRProp.PropKind.stump, 25, false),
			Prop<PRPropHill>(PRProp.PropKind.hill, 35, false),
			Prop<PRPropHill>(PRProp.PropKind.hill, 35, false),
			Prop<PRPropHorStone>(PRProp.PropKind.horstone, 35, false) };
		// Index 6 is the second hill prop, so the two hills in the list differ only by this flag.
		platform.props[6].GetComponent<PRPropHill>().rightHill = true;
		platform.cactusProps = new GameObject[] { Prop<PRPropCactus>(PRProp.PropKind.cactus, 35, false) };
		// Tutorial props use the collectable kinds mushroom and bamboo, with no health loss and
		// trigger boxes.
		platform.tutorialProps = new GameObject[] { Prop<PRTutorialProp>(PRProp.PropKind.mushroom, 0, true), Prop<PRTutorialProp>(PRProp.PropKind.bamboo, 0, true) };
		platform.finsihDoor = Host.Prefab("finishDoor");

		Camera uiCamera = MakeCamera("UI Camera", "UICamera", true);
		PRUImanager ui = Add<PRUImanager>("UI", uiCamera.transform);
		// The UI sits one unit in front of the orthographic UI camera, so the text and icon
		// positions below are in its view.
		ui.transform.localPosition = new Vector3(0, 0, 1);
		ui.uiCamera = uiCamera;
		ui.timeText = Text("time", ui.transform, 0, 4);
		ui.lifeCountText = Text("lives", ui.transform, -7, 4);
		ui.mushroomCountText = Text("mushrooms", ui.transform, 7, 4);
		GameObject lifeBar = Make("lifeBar", ui.transform, -6, 3.5f);
		ui.lifeBar = lifeBar.AddComponent<tk2dSpriteAnimator>();
		lifeBar.AddComponent<lifeBarBg>();
		ui.distanceStartLocalPos = new Vector3(-3, -4, 0);
		ui.distanceEndLocalPos = new Vector3(3, -4, 0);
		ui.mushroomIcon = Make("mushroomIcon", ui.transform, 6, 4).transform;
		ui.clockIcon = Make("clockIcon", ui.transform, -1, 4).transform;
		// Boards start at zero scale, which keeps them invisible until a script scales them up.
		ui.timeUpBoard = Board<TimeUpBoard>("timeUpBoard").gameObject;
		CountDownBoard countDown = Board<CountDownBoard>("countDownBoard");
		countDown.numTimetext = Text("count", countDown.transform, 0, 0);
		// The game-over board is reached only through the countdown board; it gets replay and exit
		// buttons.
		countDown.gameOverBoard = Buttons(Board<GameOverBoard>("gameOverBoard"), false).gameObject;
		ui.countDownBoard = countDown.gameObject;
		FinalScoreBoard win = Board<FinalScoreBoard>("winBoard");
		win.gameObject.AddComponent<tk2dSprite>();
		win.bambooNumtext = Text("bamboos", win.transform, 1, 0);
		win.mushroomNumtext = Text("mushrooms", win.transform, 1, -1);
		ui.winBoard = Buttons(win, true).gameObject;
		AddLifeBoard addLife = Prefab<AddLifeBoard>("addLifeBoard");
		addLife.startLocalPos = new Vector3(0, 6, 0);
		addLife.endLocalPos = new Vector3(0, 2, 0);
		// Fill creates the particles array first, and Inactive then switches off each of its four
		// placeholders.
		Inactive(Fill(addLife).particles);
		ui.addLifeBoard = addLife.gameObject;
		Fill(ui);

		PRKeyvalue keys = Add<PRKeyvalue>("Keyvalue");
		keys.gameObject.AddComponent<TAJumpDetector>();
		GameObject sound = Make("Sound");
		sound.AddComponent<AudioSource>();
		Fill(sound.AddComponent<PRSoundManager>());

		GameController game = Add<GameController>("GameController");
		// Less than a level's run at full speed (about 60 s), so the time runs out unless the player
		// takes bamboos (10 s each, one about every 40 of distance).
		game.timePerScene = new int[] { 45, 45, 45, 45 };
		// The coin asks the Android activity for its count.
		game.paymentCoin = windows ? Host.Prefab("paymentCoin") : Fill(Prefab<FlyCoin>("paymentCoin")).gameObject;
		// The pause overlay reuses the calibration builder on a prefab, with forGamePause true.
		game.calibrationPref = Calibration(Host.Prefab("Calibration"), true).gameObject;
	}

	/// <summary>
	/// A road segment of 10 along z, solid ground from left to right (no ground where they meet),
	/// with the places for mountains beside it.
	/// </summary>
	static GameObject Road(string name, float left, float right)
	{
		GameObject road = Host.Prefab(name);
		road.AddComponent<PRRoadFlag>();
		// Ground is made only when the span has width; roadEmpty (0, 0) gets none.
		if (right > left)
		{
			GameObject ground = Make("ground", road.transform);
			ground.tag = "ground";
			// For roadLeft (-2, 0) the box is centred at x -1 and is 2 wide, so it spans x -2 to
			// 0; y -0.5 with height 1 puts its top at y 0, and z 5 with depth 10 covers z 0 to 10.
			Box(ground, new Vector3((left + right) / 2, -0.5f, 5), new Vector3(right - left, 1, 10), false);
		}
		// Mountain places sit 4 to each side of the road centre, halfway along the segment.
		Make("leftMountainPos", road.transform, -4, 0, 5);
		Make("rightMountainPos", road.transform, 4, 0, 5);
		return road;
	}

	/// <summary>
	/// A prop: collectables are triggers, obstacles solid boxes that the player runs into.
	/// </summary>
	static GameObject Prop<T>(PRProp.PropKind kind, int hitHealth, bool collectable) where T : PRProp
	{
		// The prefab is named after the kind, so the two hill props share the name "hill".
		T prop = Prefab<T>(kind.ToString());
		prop.propKind = kind;
		prop.hitHealthValue = hitHealth;
		// Both boxes rise from y 0 to 0.6. Collectables are 0.5 by 0.5 triggers, obstacles 0.8
		// wide and 0.4 deep solid boxes.
		Box(prop.gameObject, new Vector3(0, 0.3f, 0), collectable ? new Vector3(0.5f, 0.6f, 0.5f) : new Vector3(0.8f, 0.6f, 0.4f), collectable);
		Fill(prop);
		// The generic T cannot be cast straight to PRPropMushroom, so the assignment below casts
		// through PRProp first.
		if (prop is PRPropMushroom)
		{
			((PRPropMushroom)(PRProp)prop).layerMask = 1;
		}
		return prop.gameObject;
	}

	static TATKText Text(string name, Transform parent, float x, float y)
	{
		TATKText text = Add<TATKText>(name, parent);
		text.transform.localPosition = new Vector3(x, y, 0);
		// Each digit is drawn with a copy of the num sprite; baseStr is the prefix of the sprite
		// names, and gapx spaces the digits 0.3 apart.
		text.baseStr = "num_";
		text.gapx = 0.3f;
		text.numSprite = Prefab<tk2dSprite>("num").gameObject;
		return text;
	}

	static T Board<T>(string name) where T : MonoBehaviour
	{
		T board = Prefab<T>(name);
		board.transform.localScale = Vector3.zero;
		return board;
	}

	/// <summary>
	/// The mouse version's buttons on a board: next (on the final score board) or replay, and exit.
	/// </summary>
	static T Buttons<T>(T board, bool next) where T : MonoBehaviour
	{
		// Both buttons sit 2 below the board's centre at x -1 and 1; as 1.5-wide boxes they leave
		// a 0.5 gap between them.
		GameObject first = Make(next ? "next" : "replay", board.transform, -1, -2);
		first.AddComponent<tk2dSprite>();
		Box(first, Vector3.zero, new Vector3(1.5f, 0.6f, 0.1f), true);
		// The cast to PRButton gives both branches of the conditional one type, so Fill is called
		// on PRButton.
		Fill(next ? (PRButton)first.AddComponent<PRNextButton>() : first.AddComponent<PRReplayButton>());
		GameObject exit = Make("exit", board.transform, 1, -2);
		exit.AddComponent<tk2dSprite>();
		Box(exit, Vector3.zero, new Vector3(1.5f, 0.6f, 0.1f), true);
		Fill(exit.AddComponent<PRExitButton>());
		return board;
	}
	#endregion
}
