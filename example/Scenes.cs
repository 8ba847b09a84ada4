/*
 * Builds each of the three scenes in code and drives them with text commands. Start registers one
 * builder per scene name with Engine and loads the intro. Run splits a line into a command and an
 * optional argument, then holds a steering input, presses a key or calls a public handler through
 * reflection, steps frames and answers with Status. Engine's Wake returns at once while a builder
 * runs, so the objects made here only get Awake after the whole builder has returned, and Awake
 * and Start see every field the builder set.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Object = UnityEngine.Object;

// Lays out the three scenes in code, as the engine's scene files would, and plays the commands.
// Art and sound are blank placeholders; prefabs are kept under an inactive holder.
public static class Scenes
{
	/// <summary>
	/// The entry at index i is the high score that unlocks the i-th value of csCharacter.StoneType,
	/// since MakePlayers keeps the enum's order. For example, a high score of 30 unlocks indices 0
	/// and 1 and leaves the rest blocked.
	/// </summary>
	public static readonly int[] _playersScores = { 0, 20, 50, 100 };
	/// <summary>
	/// Indexed like csShop's items. For example, buying item 1 with 12 coins costs 10 and leaves 2.
	/// </summary>
	public static readonly int[] _itemsPrices = { 5, 10, 15 };

	// Registers the builders and loads the intro
	public static string Start()
	{
		// A name registered twice keeps its first place in Engine's scene list, and only its
		// builder is replaced.
		Engine.RegisterScene(csApplication._sceneIntro, BuildIntro);
		Engine.RegisterScene(csApplication._sceneMenu, BuildMenu);
		Engine.RegisterScene(csApplication._sceneGame, BuildGame);
		SceneManager.LoadScene(csApplication._sceneIntro);
		// The step is what runs the pending load and the intro's builder, so Status would show an
		// empty world without it.
		Engine.Step();
		return Status();
	}

	// wait S, left S, right S, key NAME, or a button's handler with its argument
	public static string Run(string _line)
	{
		// At most two parts, so the argument may hold spaces. "left 1.5" gives "left" and "1.5",
		// and a blank line gives no words at all.
		string[] _words = _line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
		string _argument = _words.Length > 1 ? _words[1] : null;
		if (_words.Length == 0) return Status();
		// A bad number or a handler's fault is told, and the game goes on
		try
		{
			// A wait with no argument makes float.Parse throw, and the catch below reports it.
			if (_words[0] == "wait")
			{
				Wait(_argument);
			}
			else if (_words[0] == "left" || _words[0] == "right")
			{
				// Outside the game scene, or with no GUI, there is no input to hold, so the
				// command only waits.
				csInput _input = csGUI._gui ? _words[0] == "left" ? csGUI._gui._panelInputRotateLeft : csGUI._gui._panelInputRotateRight : null;
				// The input stays down for every frame that Wait steps, and csPlayer's Update
				// rotates the head in each of those frames.
				if (_input) _input.OnPointerDown();
				Wait(_argument);
				if (_input) _input.OnPointerUp();
			}
			else if (_words[0] == "key")
			{
				// Engine clears the pressed set at the end of each Step, so the key counts for
				// exactly one frame.
				Engine.Press(_argument);
				Engine.Step();
			}
			else if (Call(_words[0], _argument))
			{
				// One frame lets the handler's effects show in Status, such as a requested scene
				// load or the Start of new objects.
				Engine.Step();
			}
			else
			{
				return "unknown command: " + _line;
			}
		}
		catch (Exception _exception)
		{
			// Reflection wraps a handler's exception in an outer one, so the inner message is the
			// handler's own.
			return "error: " + (_exception.InnerException ?? _exception).Message;
		}
		return Status();
	}

	private static void Wait(string _seconds)
	{
		// The frame count is the seconds divided by 0.02, rounded. "wait 1" steps 50 frames, while
		// "wait 0.01" gives 0.5, which rounds to even 0 and steps none. A negative time steps
		// nothing.
		for (int i = (int)Math.Round(float.Parse(_seconds, CultureInfo.InvariantCulture) / Engine._frameTime); i > 0 && !Engine.QuitRequested; i--) Engine.Step();
	}

	// The public method of that name on the scene's buttons controller, shop, players controller or application
	private static bool Call(string _name, string _argument)
	{
		// The order decides ties: a name declared on both the buttons controller and the
		// application goes to the buttons controller.
		MonoBehaviour[] _targets = { Object.FindObjectOfType<csButtonsController>(), Object.FindObjectOfType<csShop>(), Object.FindObjectOfType<csPlayersController>(), Object.FindObjectOfType<csApplication>() };
		// Unity's bool conversion drops targets that are missing or destroyed.
		foreach (MonoBehaviour _target in _targets.Where(_t => _t))
		{
			// Only methods declared on the class itself are matched, by name and by parameter
			// count: none without an argument and one with it. Among overloads, the first one
			// found wins.
			MethodInfo _method = _target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
				.FirstOrDefault(_m => _m.Name == _name && _m.GetParameters().Length == (_argument == null ? 0 : 1));
			if (_method == null) continue;
			_method.Invoke(_target, _method.GetParameters().Select(_p => Argument(_p.ParameterType, _argument)).ToArray());
			return true;
		}
		return false;
	}

	// A number, a text, or the object of that name (or its component) in the scene
	private static object Argument(Type _type, string _argument)
	{
		// A text that is not a number throws here, and Run reports the error.
		if (_type == typeof(int)) return int.Parse(_argument);
		if (_type == typeof(string)) return _argument;
		// Includes inactive objects, so a hidden panel can still be passed.
		GameObject _object = Object.FindObjectsOfType<GameObject>(true).FirstOrDefault(_o => _o.name == _argument);
		// An unknown name passes null to the handler.
		if (_type == typeof(GameObject) || _object == null) return _object;
		// The component type is only known at run time, so the generic GetComponent is closed over
		// it through reflection.
		return typeof(GameObject).GetMethod("GetComponent").MakeGenericMethod(_type).Invoke(_object, null);
	}

	// Scene, panel on top, time scale, the player's head and the texts on active objects
	public static string Status()
	{
		GameObject _panel = csGUI._gui ? csGUI._gui.GetCurrentPanel() : null;
		csHead _head = csPlayer._player ? csPlayer._player._head : null;
		// The invariant culture keeps a time scale of one half printed as 0.5 on every locale.
		// Only texts on active objects are listed.
		return string.Format(CultureInfo.InvariantCulture, "{0} | panel {1} | time scale {2} | {3} | {4}",
			SceneManager.GetActiveScene().name, _panel ? _panel.name : "-", Time.timeScale,
			_head ? "head " + _head.transform.position + (_head._alive ? " alive" : " dead") : "no head",
			string.Join(" ", Object.FindObjectsOfType<Text>().Select(_t => _t.gameObject.name + "=\"" + _t.text + "\"")));
	}

	private static GameObject Make(string _name, GameObject _parent = null, bool _active = true)
	{
		GameObject _object = new GameObject(_name);
		// The parent is set before SetActive, so a child made under the inactive prefab holder is
		// inactive in the hierarchy from the start.
		if (_parent != null) _object.transform.parent = _parent.transform;
		_object.SetActive(_active);
		return _object;
	}

	private static T Make<T>(string _name, GameObject _parent = null, bool _active = true) where T : Component
	{
		return Make(_name, _parent, _active).AddComponent<T>();
	}

	private static Text MakeText(string _name, GameObject _parent, string _text = "", bool _active = true)
	{
		Text _component = Make<Text>(_name, _parent, _active);
		_component.text = _text;
		return _component;
	}

	private static AudioSource MakeSound(string _name, GameObject _parent = null)
	{
		AudioSource _sound = Make<AudioSource>(_name, _parent);
		// Placeholder clip that carries only the source's name.
		_sound.clip = new AudioClip { name = _name };
		return _sound;
	}

	// A physical object on the obstacle layer, or a trigger
	private static GameObject MakeBody(string _name, GameObject _parent, float _radius, bool _trigger = false)
	{
		GameObject _object = Make(_name, _parent);
		SphereCollider _collider = _object.AddComponent<SphereCollider>();
		_collider.radius = _radius;
		_collider.isTrigger = _trigger;
		// Triggers stay on layer 0, and only solid bodies go on csAI's obstacle layer.
		_object.layer = _trigger ? 0 : csAI._layerObstacle;
		return _object;
	}

	private static csHead MakeHead(string _name, GameObject _parent, float _radius, float _speed)
	{
		// A head is a solid body with a Rigidbody and an Animator. Its bodies' name matches the
		// body prefab made in BuildGame.
		csHead _head = MakeBody(_name, _parent, _radius).AddComponent<csHead>();
		_head.gameObject.AddComponent<Rigidbody>();
		_head._animator = _head.gameObject.AddComponent<Animator>();
		_head._headRadius = _radius;
		_head._speedDefault = _speed;
		_head._bodiesName = "body";
		return _head;
	}

	private static csButtonsController MakeApplication()
	{
		GameObject _application = Make("application");
		_application.AddComponent<csApplication>();
		return _application.AddComponent<csButtonsController>();
	}

	// The GUI with its curtain and panels, the first one shown
	private static csGUI MakeGui(params string[] _panels)
	{
		csGUI _gui = Make<csGUI>("gui");
		_gui._curtain = Make<Image>("curtain", _gui.gameObject);
		_gui._curtain.color = new Color(0, 0, 0, 1);
		// Only the first panel starts active. With no names, as in the intro, both the panel list
		// and the initial stack are empty.
		_gui._panels = _panels.Select((_p, i) => Make(_p, _gui.gameObject, i == 0)).ToArray();
		_gui._panelsStackInitial = _gui._panels.Take(1).ToArray();
		_gui._soundButton = MakeSound("soundButton", _gui.gameObject);
		return _gui;
	}

	// The music, kept across scenes, and its buttons
	private static void MakeMusic(csGUI _gui, GameObject _panel)
	{
		csSound _sound = Make<csSound>("sound");
		_sound._audioSource = _sound.gameObject.AddComponent<AudioSource>();
		_sound._audioMenu = new AudioClip { name = "music menu" };
		_sound._audioGame = new AudioClip { name = "music game" };
		// The sound buttons go on the panel given: the main menu panel in the menu and the pause
		// panel in the game.
		_gui._buttonSoundOn = Make<Button>("buttonSoundOn", _panel).gameObject;
		_gui._buttonSoundOff = Make<Button>("buttonSoundOff", _panel).gameObject;
	}

	private static void MakeShop(GameObject _panel)
	{
		csShop _shop = Make<csShop>("shop");
		_shop._itemsPrices = _itemsPrices;
		// The texts are in item order, matching the indices of the prices.
		_shop._textItemsCount = new[] { "X2", "SloMo", "KillAll" }.Select(_n => MakeText("textItem" + _n, _panel)).ToArray();
	}

	private static csPlayersController MakePlayers(Func<csCharacter.StoneType, GameObject, GameObject> _make)
	{
		csPlayersController _players = Make<csPlayersController>("players");
		_players._playersScores = _playersScores;
		// One character per enum value, in enum order. Each is made inactive, so that only the one
		// ShowPlayer picks at Awake becomes active.
		_players._players = Enum.GetValues<csCharacter.StoneType>().Select(_t =>
		{
			GameObject _player = _make(_t, _players.gameObject);
			_player.AddComponent<csCharacter>()._stoneType = _t;
			_player.SetActive(false);
			return _player;
		}).ToArray();
		return _players;
	}

	private static void BuildIntro()
	{
		Make<csApplication>("application");
		Make<csIntro>("intro");
		// The intro's GUI has only its curtain, with no panels.
		MakeGui();
	}

	private static void BuildMenu()
	{
		csButtonsController _buttons = MakeApplication();
		// Panel indices used below: 0 the main menu, 1 the player choice, 2 info, 3 the shop.
		csGUI _gui = MakeGui("panelMenu", csGUI._namePanelMenuChoosePlayer, csGUI._namePanelMenuInfo, csGUI._namePanelShop);
		MakeMusic(_gui, _gui._panels[0]);
		Button _play = Make<Button>("buttonPlay", _gui._panels[0]);
		_play.gameObject.AddComponent<csFirstSelected>();
		_play.onClick.AddListener(_buttons.Play);
		MakeText("textInfo", _gui._panels[2], "steer the head, leave a trail, and make the others hit it");
		_gui._textCoins = MakeText("textCoins", _gui._panels[3]);
		MakeShop(_gui._panels[3]);
		Make<EventSystem>("eventSystem");
		// The menu's characters are empty previews, and no camera is set, so ShowPlayer only
		// toggles them.
		MakePlayers((_t, _parent) => Make("preview" + _t, _parent));
	}

	private static void BuildGame()
	{
		csButtonsController _buttons = MakeApplication();
		// Panel indices: 0 the game, 1 pause, 2 game over, 3 tutorial, 4 shop.
		csGUI _gui = MakeGui(csGUI._namePanelGame, csGUI._namePanelPause, csGUI._namePanelGameOver, csGUI._namePanelTutorial, csGUI._namePanelShop);
		GameObject _game = _gui._panels[0], _over = _gui._panels[2];
		MakeMusic(_gui, _gui._panels[1]);
		_gui._textScore = MakeText("textScore", _game);
		_gui._textHighScore = MakeText("textHighScore", _game);
		_gui._textCoins = MakeText("textCoins", _game);
		_gui._panelInputRotateLeft = Make<csInput>("inputLeft", _game);
		_gui._panelInputRotateRight = Make<csInput>("inputRight", _game);
		Button _pause = Make<Button>("buttonPause", _game);
		_pause.onClick.AddListener(_buttons.Pause);
		Make<csHotkey>("hotkey")._button = _pause;
		_gui._panelTutorial = _gui._panels[3];
		MakeText("textTutorial", _gui._panelTutorial, "hold left or right to steer; the heads that hit a trail die");
		_gui._containerNewRecord = MakeText("containerNewRecord", _over, "new record!").gameObject;
		_gui._containerNoNewRecord = MakeText("containerNoNewRecord", _over, "no new record").gameObject;
		_gui._textScoreInGameOver = MakeText("textScoreInGameOver", _over);
		_gui._textHighScoreInGameOver = MakeText("textHighScoreInGameOver", _over);
		_gui._textEarnedCoinsInGameOver = MakeText("textEarnedCoinsInGameOver", _over);
		_gui._textTotalCoinsInGameOver = MakeText("textTotalCoinsInGameOver", _over);
		MakeShop(_gui._panels[4]);
		GameObject _fps = Make("fps");
		_fps.AddComponent<csFPS>()._fpsText = _fps.AddComponent<Text>();
		GameObject _light = Make("light");
		_light.AddComponent<csLight>()._lightMain = _light.AddComponent<Light>();

		// The rig follows the player's head; the camera sits above and behind it
		csAttachToTransform _rig = Make<csAttachToTransform>("cameraRig");
		GameObject _camera = Make("camera", _rig.gameObject);
		_camera.transform.position = new Vector3(0, 12, -12);
		// The blur is added switched off.
		_camera.AddComponent<MotionBlur>().enabled = false;

		// Prefabs
		GameObject _prefabs = Make("prefabs", null, false);
		csBody _body = MakeBody("body", _prefabs, 0.5f).AddComponent<csBody>();
		_body._particlesDisableName = "particles";
		GameObject _particles = Make("particles", _prefabs);
		GameObject _coin = MakeBody("coin", _prefabs, 1, true);
		_coin.tag = "Coin";
		// Three rivals, headRival0 to headRival2, with speeds 10, 12 and 14, each driven by its
		// own csAI.
		csHead[] _rivals = new[] { 10f, 12f, 14f }.Select((_speed, i) => MakeHead("headRival" + i, _prefabs, 0.5f, _speed)).ToArray();
		foreach (csHead _rival in _rivals) _rival.gameObject.AddComponent<csAI>()._head = _rival;
		csBonus[] _bonuses = new[] { csBonus._nameBonusX2, csBonus._nameBonusSloMo, csBonus._nameBonusKillAll }.Select(_n =>
		{
			csBonus _bonus = MakeBody("bonus" + _n, _prefabs, 1, true).AddComponent<csBonus>();
			_bonus._name = _n;
			return _bonus;
		}).ToArray();
		csLightning _lightning = Make<csLightning>("lightning", _prefabs);
		_lightning._prefabSegment = Make<MeshFilter>("segment", _prefabs).gameObject;
		_lightning._prefabSegment.AddComponent<csLightningSegment>();
		GameObject _platform = Make("platform", _prefabs);
		_platform.AddComponent<csPlatform>();
		_platform.AddComponent<csDistanceController>();

		csObjectPooling _pool = Make<csObjectPooling>("pool");
		// Prefabs and copy counts pair by position: body 150, particles 30, coin 5, each rival 10,
		// each bonus 2. That makes nine of each list.
		_pool._objectsPrefabs = new[] { _body.gameObject, _particles, _coin }.Concat(_rivals.Select(_r => _r.gameObject)).Concat(_bonuses.Select(_b => _b.gameObject)).ToArray();
		_pool._objectsCopies = new[] { 150, 30, 5, 10, 10, 10, 2, 2, 2 };
		_pool._objectsNumber = _pool._objectsPrefabs.Length;

		csAIContainer _ai = Make<csAIContainer>("ai");
		_ai._heads = _rivals;
		// The names are read from the prefabs, so the two always match.
		_ai._headsNames = _rivals.Select(_r => _r.gameObject.name).ToArray();
		// One level per rival, paired by index with _heads.
		_ai._headsLevels = new[] { 0, 3, 6 };

		csBonusesController _controller = Make<csBonusesController>("bonuses");
		_controller._bonuses = _bonuses;
		_controller._bonusesNames = _bonuses.Select(_b => _b.gameObject.name).ToArray();
		_controller._area_targets = new[] { _rig.transform };
		_controller._audioSource = MakeSound("soundBonus", _controller.gameObject);
		_controller._camera = _camera.AddComponent<Camera>();
		// The x2 text starts hidden.
		_controller._textBonusX2 = MakeText("textBonusX2", _game, "x2", false).gameObject;
		_controller._coins = new[] { _coin };
		_controller._coinsNames = new[] { _coin.name };
		_controller._coinSound = MakeSound("soundCoin", _controller.gameObject).gameObject;
		_controller._prefabShockwave = Make("shockwave", _prefabs);

		// The 3x3 ring of blocks, the player in the centre one
		csPlatformsBlocksController _floor = Make<csPlatformsBlocksController>("floor");
		// Block i sits at grid cell (i % 3, i / 3), and its world offset is the block size times
		// (i % 3 - 1, 0, i / 3 - 1). Block 0 lies at minus one block on x and on z, and block 4 is
		// the centre at the origin.
		_floor._blocks = Enumerable.Range(0, 9).Select(i =>
		{
			csPlatformsBlock _block = Make<csPlatformsBlock>("block" + i, _floor.gameObject);
			_block._blockPosition = new Vector2(i % 3, i / 3);
			_block._prefabPlatform = _platform;
			_block.transform.position = csPlatformsBlock._platformSize * csPlatformsBlock._platformsNumberInARow * new Vector3(i % 3 - 1, 0, i / 3 - 1);
			BoxCollider _box = _block.gameObject.AddComponent<BoxCollider>();
			_box.size = new Vector3(50, 10, 50);
			_box.isTrigger = true;
			return _block;
		}).ToArray();

		// One head a character; the Lightning one kills with bolts
		MakePlayers((_t, _parent) =>
		{
			// The Big character has radius 1 and the others 0.5. Quick moves at speed 14 and the
			// others at 10.
			csHead _head = MakeHead("player" + _t, _parent, _t == csCharacter.StoneType.Big ? 1 : 0.5f, _t == csCharacter.StoneType.Quick ? 14 : 10);
			_head.gameObject.AddComponent<csPlayer>()._head = _head;
			if (_t == csCharacter.StoneType.Lightning)
			{
				// Only the Lightning character gets a bolt generator, which starts from its head
				// and copies the lightning prefab.
				csLightningGenerator _generator = _head.gameObject.AddComponent<csLightningGenerator>();
				_generator._controllerHead = _head;
				_generator._prefab = _lightning.gameObject;
				_generator._start = _head.transform;
			}
			// The controller that MakePlayers returns gets the rig as its camera, so ShowPlayer
			// points the rig at the chosen head.
			return _head.gameObject;
		})._camera = _rig;
	}
}
