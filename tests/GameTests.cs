using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is one static world
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job played from the start, through the example's scenes, from a clean world and empty prefs
public class GameTests : IDisposable
{
	private StringWriter _out = new StringWriter();

	public GameTests()
	{
		Engine.Reset(Path.Combine(Path.GetTempPath(), "game-tests-prefs.txt"));
		PlayerPrefs.DeleteAll();
		// The console is redirected before Scenes.Start, so lines the stubs print from the intro
		// onward, such as the menu music starting, end up in _out.
		Console.SetOut(_out);
		Scenes.Start();
	}

	public void Dispose()
	{
		Assert.Equal(0, Engine.Errors);
	}

	/// <summary>
	/// The accumulated value is thrown away, so the result is the status of the last command. With
	/// no commands it is the empty seed.
	/// </summary>
	private string Run(params string[] _commands)
	{
		// Each command in turn; Select().Last() would run the last one alone
		return _commands.Aggregate("", (_status, _command) => Scenes.Run(_command));
	}

	private string ToGame(int _player = 0)
	{
		// PlayLoadsTheGameAndCountsTheLaunch shows the menu still up 0.9 s after Play and the game
		// in by 1.5 s, which is why 1.5 s is waited here.
		return Run("wait 3", "ChoosePlayer " + _player, "Play", "wait 1.5");
	}

	private static csHead Head
	{
		get { return csPlayer._player._head; }
	}

	private static Vector3 Ahead(float _distance)
	{
		// Rotating forward by the head's rotation gives the facing, so Ahead(3) is three units
		// straight in front. The tests below reach a pickup placed there within 0.5 s.
		return Head.transform.position + Head.transform.rotation * Vector3.forward * _distance;
	}

	private static GameObject Pop(string _name, Vector3 _position)
	{
		return csObjectPooling._objectPooling.PopInstance(_name, _position);
	}

	private static T[] Active<T>(string _prefix) where T : Component
	{
		// Without includeInactive, pooled copies that are switched off are left out. Matching is
		// by name prefix, such as coin or headRival0.
		return Object.FindObjectsOfType<T>().Where(_c => _c.gameObject.name.StartsWith(_prefix)).ToArray();
	}

	[Fact]
	public void StartShowsTheIntroThenTheCurtainThenTheMenuWithItsMusic()
	{
		// At 1.4 s the intro is still showing and the curtain is down. By 1.6 s the curtain is up,
		// and by 3.1 s the menu is in.
		Assert.StartsWith("sceneIntro", Run("wait 1.4"));
		Assert.False(csGUI._gui._curtain.gameObject.activeSelf);
		Run("wait 0.2");
		Assert.True(csGUI._gui._curtain.gameObject.activeSelf);
		Assert.StartsWith("sceneMenu | panel panelMenu | time scale 1", Run("wait 1.5"));
		Assert.Contains("play music menu", _out.ToString());
	}

	[Fact]
	public void PlayLoadsTheGameAndCountsTheLaunch()
	{
		// Play while the menu's curtain still fades out: the curtain fades in fully all the same
		Assert.StartsWith("sceneMenu", Run("wait 2.7", "Play", "wait 0.9"));
		// An alpha of 1 means the curtain has become fully opaque, even though Play came while it
		// was still fading out.
		Assert.Equal(1f, csGUI._gui._curtain.color.a);
		Assert.StartsWith("sceneGame | panel panelGame | time scale 1 | head", Run("wait 0.6"));
		Assert.Equal(1, csApplication.GetLaunchNumber());
	}

	[Fact]
	public void ACharacterIsBlockedUntilTheHighScoreAllowsItThenPlays()
	{
		// A high score of 99 is one short for character 3, so Play leaves the menu showing. At 100
		// the same choice starts the game.
		csApplication.SetHighScore(99);
		Assert.StartsWith("sceneMenu", ToGame(3));
		Assert.True(Object.FindObjectsOfType<csCharacter>().Single()._stoneType == csCharacter.StoneType.Lightning);
		csApplication.SetHighScore(100);
		Assert.StartsWith("sceneGame", Run("Play", "wait 1.5"));
		Assert.Equal(3, csApplication.GetPlayerCurrent());
		Assert.Equal(csCharacter.StoneType.Lightning, Object.FindObjectsOfType<csCharacter>().Single()._stoneType);
		Assert.Equal(csPlayer._player.gameObject, Object.FindObjectOfType<csCharacter>().gameObject);
	}

	[Fact]
	public void SteeringTurnsTheHeadThatDropsArmedBodiesAndFarOnesGoBackToThePool()
	{
		ToGame();
		Run("right 0.25");
		// A forward x above 0.9 means a quarter second of steering right has turned the head
		// almost to face +x.
		Assert.True((Head.transform.rotation * Vector3.forward).x > 0.9f);
		Run("wait 6");
		csBody[] _bodies = Object.FindObjectsOfType<csBody>().Where(_b => _b._head == Head).ToArray();
		Assert.True(_bodies.Length > 10);
		// No body stays more than 56 units from the head, and every body farther than one unit
		// from it has its collider enabled.
		Assert.DoesNotContain(_bodies, _b => Vector3.Distance(_b.transform.position, Head.transform.position) > 56);
		Assert.All(_bodies.Where(_b => Vector3.Distance(_b.transform.position, Head.transform.position) > 1), _b => Assert.True(_b.GetComponent<Collider>().enabled));
	}

	[Fact]
	public void ScoreCountsBodiesAndRaisesTheLevel()
	{
		ToGame();
		string _status = Run("wait 10");
		Assert.Contains("textScore=\"score: " + Head.GetBodiesNumber() + "\"", _status);
		// Ten seconds in, the level is 1 with a ratio of 0.1, and only headRival0 rivals are
		// active.
		Assert.Equal(1, csPlayer._level);
		Assert.Equal(0.1f, csPlayer.GetLevelRatio());
		Assert.NotEmpty(Active<csAI>("headRival0"));
		Assert.Empty(Active<csAI>("headRival1").Concat(Active<csAI>("headRival2")));
	}

	[Fact]
	public void RivalsSpawnOnTheRingAheadAndWander()
	{
		ToGame();
		while (!Object.FindObjectOfType<csAI>()) Run("wait 0.02");
		csAI _rival = Object.FindObjectOfType<csAI>();
		float _distance = Vector3.Distance(_rival.transform.position, Head.transform.position);
		Assert.InRange(_distance, 41, 47);
		Assert.True(_rival.transform.position.z > Head.transform.position.z);
		Quaternion _rotation = _rival.transform.rotation;
		Run("wait 3");
		Assert.NotEqual(_rotation, _rival.transform.rotation);
	}

	[Fact]
	public void ARivalTurnsAwayFromAnObstacleItSees()
	{
		ToGame();
		Transform _rival = Pop("headRival0", Ahead(20)).transform;
		// A second rival 3 units further along z and 0.3 units toward +x is the obstacle. Within
		// 0.2 s the first rival faces toward -x, away from it.
		Pop("headRival0", _rival.position + new Vector3(0.3f, 0, 3));
		Run("wait 0.2");
		Assert.True((_rival.rotation * Vector3.forward).x < 0);
	}

	[Fact]
	public void GameOverShowsTheScoresAndSavesTheHighScoreOnce()
	{
		ToGame();
		Run("wait 2");
		// After 2 s of play, 1.2 s of steering right ends the run: the game-over panel is up, time
		// is stopped and the head is dead.
		Assert.StartsWith("sceneGame | panel panelGameOver | time scale 0 | head", Run("right 1.2"));
		Assert.False(Head._alive);
		int _score = csApplication.GetHighScore();
		Assert.Equal(Head.GetBodiesNumber(), _score);
		Assert.True(csGUI._gui._containerNewRecord.activeSelf && !csGUI._gui._containerNoNewRecord.activeSelf);
		// No coins were collected, so both earned and total read 0.
		Assert.Contains("textScoreInGameOver=\"score: " + _score + "\" textHighScoreInGameOver=\"high: " + _score + "\" textEarnedCoinsInGameOver=\"earned: 0\" textTotalCoinsInGameOver=\"total: 0\"", Run("wait 2"));
		// Shown once: going back leaves the game panel under it
		Assert.Contains("panel panelGame |", Run("Back"));

		// A second run ended the same way does not beat the saved score, so the high score stays
		// and the no-record box shows.
		Run("Restart", "wait 1.5", "right 1.2");
		Assert.Equal(_score, csApplication.GetHighScore());
		Assert.True(!csGUI._gui._containerNewRecord.activeSelf && csGUI._gui._containerNoNewRecord.activeSelf);
	}

	[Fact]
	public void CoinsSpawnAheadAndThePlayerCollectsThem()
	{
		ToGame();
		while (Active<Transform>("coin").Length == 0) Run("wait 0.02");
		Assert.InRange(Vector3.Distance(Active<Transform>("coin").Single().position, Head.transform.position), 41, 47);
		// A coin placed 3 units ahead is taken within 0.5 s: the counter and the saved coins
		// become 1, and the coin sound plays.
		Pop("coin", Ahead(3));
		Assert.Contains("textCoins=\"1\"", Run("wait 0.5"));
		Assert.Equal(1, csApplication.GetCoins());
		Assert.Contains("play soundCoin", _out.ToString());
	}

	[Fact]
	public void BonusesArePickedUpAndWearOff()
	{
		ToGame();
		Run("wait 1");
		Pop("bonusx2", Ahead(3));
		Assert.Contains("textBonusX2=\"x2\"", Run("wait 0.5"));
		Assert.Equal(2, csPlayer._player._scoreMultiplier);
		Pop("bonusslomo", Ahead(3));
		Run("wait 0.5");
		// Slow motion halves the time scale and turns the motion blur on.
		Assert.Equal(0.5f, Time.timeScale);
		Assert.True(Object.FindObjectOfType<MotionBlur>().enabled);
		csAI[] _rivals = Object.FindObjectsOfType<csAI>();
		Assert.NotEmpty(_rivals);
		Pop("bonuskillall", Ahead(3));
		Run("wait 0.5");
		// Kill-all switches off every rival that was active, leaves only the player's bodies and
		// spawns a shockwave.
		Assert.DoesNotContain(_rivals, _r => _r.gameObject.activeSelf);
		Assert.All(Object.FindObjectsOfType<csBody>(), _b => Assert.Equal(Head, _b._head));
		Assert.NotEmpty(Active<Transform>("shockwave"));
		// Slow motion lasts 4 s of game time, 8 s at half speed
		Run("wait 8");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Object.FindObjectOfType<MotionBlur>().enabled);
		Assert.Empty(Active<Transform>("shockwave"));
		// Eleven more seconds let the x2 bonus wear off: its text is gone and the multiplier is
		// back to 1.
		Assert.DoesNotContain("textBonusX2", Run("wait 11"));
		Assert.Equal(1, csPlayer._player._scoreMultiplier);
	}

	[Fact]
	public void TheShopSellsAnItemForCoinsAndNothingWithTooFew()
	{
		// Buying item 1 with 12 coins leaves 2, so it costs 10. The second buy with only 2 coins
		// changes nothing.
		csApplication.SetCoins(12);
		Run("wait 3", "OpenShop");
		Assert.Contains("textCoins=\"2\" textItemX2=\"0\" textItemSloMo=\"1\"", Run("BuyItem 1"));
		Run("BuyItem 1");
		Assert.Equal(2, csApplication.GetCoins());
		Assert.Equal(1, csShop._instance.GetItemCount(1));
	}

	[Fact]
	public void AnItemIsUsedInTheGameAndWithNoneTheShopOpens()
	{
		// With one item 0 in stock, using it gives x2 and empties the stock. Using it again with
		// none opens the shop with time stopped.
		csShop._instance.SetItemCount(0, 1);
		ToGame();
		Run("ActivateBonus 0");
		Assert.Equal(2, csPlayer._player._scoreMultiplier);
		Assert.Equal(0, csShop._instance.GetItemCount(0));
		Assert.StartsWith("sceneGame | panel panelShop | time scale 0", Run("ActivateBonus 0"));
		Assert.Contains("play soundButton", _out.ToString());
	}

	[Fact]
	public void PauseResumeTutorialAndBackMoveThePanelStack()
	{
		ToGame();
		// Pause, tutorial and shop go on top of the game panel with time stopped. Back from a shop
		// opened over pause returns to the pause panel.
		Assert.Contains("panel panelPause | time scale 0", Run("Pause"));
		Assert.Contains("panel panelGame | time scale 1", Run("Resume"));
		Assert.Contains("panel panelTutorial | time scale 0", Run("OpenTutorial"));
		Assert.Contains("panel panelGame | time scale 1", Run("CloseTutorial"));
		Assert.Contains("panel panelShop", Run("Pause", "OpenShop"));
		Assert.Contains("panel panelPause | time scale 0", Run("Back"));
	}

	[Fact]
	public void RestartToMenuOpenUrlAndQuit()
	{
		ToGame();
		Assert.StartsWith("sceneGame", Run("Restart", "wait 1.5"));
		Assert.Equal(2, csApplication.GetLaunchNumber());
		Assert.StartsWith("sceneMenu", Run("ToMenu", "wait 1.5"));
		Run("OpenUrl https://example.org", "Quit");
		Assert.Contains("open https://example.org", _out.ToString());
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void SoundOffIsSavedAndSilencesMusicAndEffects()
	{
		// Turning sound off stops the menu music, saves 0 and swaps the two sound buttons.
		Run("wait 3", "SoundOff");
		Assert.Contains("stop music menu", _out.ToString());
		Assert.Equal(0, csApplication.GetSoundState());
		Assert.True(csGUI._gui._buttonSoundOff.activeSelf && !csGUI._gui._buttonSoundOn.activeSelf);
		Run("Play", "wait 1.5");
		Pop("coin", Ahead(3));
		Run("wait 0.5", "SoundOn");
		// The coin taken while muted plays no sound. Turning sound back on restarts the game
		// music, which is the last "play" line.
		Assert.DoesNotContain("play soundCoin", _out.ToString());
		Assert.EndsWith("play music game", _out.ToString().Split('\n').Where(_l => _l.StartsWith("play")).Last().Trim());
	}

	[Fact]
	public void TheFloorRingRecentresAndNearPlatformsRise()
	{
		ToGame();
		foreach (csPlatform _platform in Object.FindObjectsOfType<csPlatform>())
		{
			// Vector3.Scale by (1, 0, 1) drops the height, so only ground distance counts.
			// Platforms nearer than 25 sit at 0, those beyond 40 at -50, and the band between is
			// not checked.
			float _distance = Vector3.Distance(Vector3.Scale(_platform.transform.position, new Vector3(1, 0, 1)), Head.transform.position);
			if (_distance < 25 || _distance > 40) Assert.Equal(_distance < 25 ? 0 : -50, _platform.transform.position.y);
		}
		Run("wait 3");
		// After 3 s the head is in the centre block's z band of 25 to 75, and that block (1, 1) is
		// at z 50. Every other block sits 50 units per grid step from it, so (0, 2) is at centre +
		// (-50, 0, 50).
		Assert.InRange(Head.transform.position.z, 25, 75);
		csPlatformsBlock[] _blocks = csPlatformsBlocksController._platformsBlocksController._blocks;
		Vector3 _centre = _blocks.Single(_b => _b._blockPosition.x == 1 && _b._blockPosition.y == 1).transform.position;
		Assert.Equal(50, _centre.z);
		Assert.All(_blocks, _b => Assert.Equal(_centre + 50 * new Vector3(_b._blockPosition.x - 1, 0, _b._blockPosition.y - 1), _b.transform.position));
	}

	[Fact]
	public void LeavingABlockWhileStillInAnotherRecentresOnThatOne()
	{
		ToGame();
		csPlatformsBlock[] _blocks = csPlatformsBlocksController._platformsBlocksController._blocks;
		// Entering block 5 makes it the centre (1, 1). Leaving it while the head is still in block
		// 4 recentres on block 4, at the origin.
		_blocks[5].EnterRegion();
		Assert.Equal(new Vector2(1, 1), _blocks[5]._blockPosition);
		_blocks[5].ExitRegion();
		Assert.Equal(new Vector2(1, 1), _blocks[4]._blockPosition);
		Assert.Equal(Vector3.zero, _blocks[4].transform.position);
	}

	[Fact]
	public void TheLightningCharacterKillsANearHeadWithABoltAndAFlash()
	{
		// A high score of 100 unlocks the lightning character. A rival 6 units ahead dies within
		// one 0.02 s step, with the main light off and a bolt present, and 0.2 s later both are
		// back to normal.
		csApplication.SetHighScore(100);
		ToGame(3);
		csHead _rival = Pop("headRival0", Ahead(6)).GetComponent<csHead>();
		Run("wait 0.02");
		Assert.False(_rival._alive);
		Assert.False(csLight._light._lightMain.enabled);
		Assert.NotEmpty(Object.FindObjectsOfType<csLightning>());
		Run("wait 0.2");
		Assert.True(csLight._light._lightMain.enabled);
		Assert.Empty(Object.FindObjectsOfType<csLightning>());
	}

	[Fact]
	public void TheCancelKeyClicksThePauseButton()
	{
		ToGame();
		// The key press takes effect on the next 0.02 s step.
		Run("key Cancel");
		Assert.Contains("panel panelPause | time scale 0", Run("wait 0.02"));
	}

	[Fact]
	public void TheFpsCounterShowsFramesInGreen()
	{
		Assert.Contains("fps=\"fps: ", ToGame());
		Assert.Equal(Color.green, Object.FindObjectOfType<csFPS>()._fpsText.color);
	}

	[Fact]
	public void TheCameraFollowsThePlayersHead()
	{
		ToGame();
		Run("right 0.25", "wait 2");
		Transform _rig = Object.FindObjectOfType<csAttachToTransform>().transform;
		// After steering right for 0.25 s and waiting 2 s, the rig is within 2 units of the head
		// and also faces close to +x.
		Assert.InRange(Vector3.Distance(_rig.position, Head.transform.position), 0, 2);
		Assert.True((_rig.rotation * Vector3.forward).x > 0.9f);
	}

	[Fact]
	public void UiHelpersActivateNavigateResetAndPlay()
	{
		Run("wait 3", "DeactivateObject buttonPlay");
		// includeInactive is needed here because buttonPlay has just been switched off.
		GameObject _button = Object.FindObjectsOfType<GameObject>(true).Single(_o => _o.name == "buttonPlay");
		Assert.False(_button.activeSelf);
		Run("ActivateObject buttonPlay", "NavigationNone buttonPlay");
		Assert.True(_button.activeSelf);
		Assert.Equal(Navigation.Mode.None, _button.GetComponent<Button>().navigation.mode);
		Run("NavigationAuto buttonPlay");
		Assert.Equal(Navigation.Mode.Automatic, _button.GetComponent<Button>().navigation.mode);
		EventSystem.current.SetSelectedGameObject(_button);
		Run("ResetSelection");
		Assert.Null(EventSystem.current.currentSelectedGameObject);
		Run("PlaySound soundButton");
		Assert.Contains("play soundButton", _out.ToString());
	}

	[Fact]
	public void APoolOutOfCopiesHandsOnTheOldestOne()
	{
		ToGame();
		// Six pops from a pool of five copies: the sixth reuses the first copy, which moves to x
		// 105.
		GameObject[] _coins = Enumerable.Range(0, 6).Select(i => Pop("coin", new Vector3(100 + i, 0, 0))).ToArray();
		Assert.Equal(5, _coins.Distinct().Count());
		Assert.Same(_coins[0], _coins[5]);
		Assert.Equal(105, _coins[0].transform.position.x);
	}

	[Fact]
	public void AnUnknownCommandSaysSo()
	{
		Assert.Equal("unknown command: Fly 3", Run("Fly 3"));
	}
}
