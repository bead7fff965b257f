/*
 * Builds the game's scenes and prefabs in code. Register clears Build's art cache, its grid slot
 * and the cached prefabs, then hands the runner one builder per scene name. Boot makes the
 * managers and the loading screen. MainScene builds the prefab set on its first load, then the UI,
 * camera, sound and fader roots. Each builder makes an inactive tree, fills the fields the scripts
 * read, and only then calls Live, so scripts wake with references in place. The prefabs are built
 * leaf-first: the rhyme list and collection, then the result screen, then both games, then the
 * start menu that links them.
 */
using UnityEngine;
using UnityEngine.UI;
using static Build;

// What the game's scene and prefab files would hold: the boot scene, "MainScene" and the prefabs,
// with the objects and fields that the scripts read.
static class Scenes
{
	/// <summary>
	/// MainScene builds these only while startScene is null, so later loads reuse the same objects
	/// until Register clears them.
	/// </summary>
	static GameObject startScene, battleScene, flashScene;

	public static void Register()
	{
		Build.Reset();
		startScene = battleScene = flashScene = null;
		Runner.RegisterScene("Boot", Boot);
		Runner.RegisterScene("MainScene", MainScene);
	}

	static void Boot()
	{
		GameObject analytics = Root("GoogleAnalytics");
		CGoogleAnalytics ga = analytics.AddComponent<CGoogleAnalytics>();

		// The main manager root. Its SessionM child starts inactive.
		GameObject main = Root("CmnMng");
		GameObject sessionM = Obj(main, "SessionM", false);
		sessionM.AddComponent<SessionM>();
		GameObject loading = Root("Loading");
		// The loading picture starts hidden, and LoadMng reaches it through its Loading field.
		GameObject loadingImg = Picture(loading, "LoadingImg", "Loading", 1f, false).gameObject;
		LoadMng loadMng = loading.AddComponent<LoadMng>();
		loadMng.Loading = loadingImg;

		CmnMng cmn = main.AddComponent<CmnMng>();
		cmn.GoogleAnalyticsManager = analytics;
		cmn.ga = ga;
		cmn.SessionMObj = sessionM;
		DataMng data = main.AddComponent<DataMng>();
		// Four clips and four tempo values, in the same order.
		data.Tracks = new AudioClip[] { Clip("Track0"), Clip("Track1"), Clip("Track2"), Clip("Track3") };
		data.Bpms = new float[] { 120f, 128f, 100f, 150f };
		// WordDb and LoadMng are linked both ways through fields: WordDb gets loadMng, and DataMng
		// gets wordDb.
		WordDb wordDb = main.AddComponent<WordDb>();
		wordDb.loadMng = loadMng;
		data.wordDb = wordDb;
		main.AddComponent<PurchaseMng>();
		AdMobManager ads = main.AddComponent<AdMobManager>();
		ads.Android_Banner = "ADMOB_BANNER_ANDROID_ID";
		ads.Android_Rectangle = "ADMOB_RECT_ANDROID_ID";
		ads.Android_Interstitial = "ADMOB_INTER_ANDROID_ID";
		cmn.adMobManager = ads;
		main.AddComponent<FirebaseMng>();
		loadMng.manage = cmn;

		// All wiring in this scene is finished before any of the three roots is activated.
		Live(analytics);
		Live(main);
		Live(loading);
	}

	static void MainScene()
	{
		// Each builder needs what it links to: the result screen links the collection, both games
		// link the result screen, and the start menu links the collection and both games.
		if (startScene == null) {
			GameObject collection = CollectionPrefab();
			GameObject result = ResultPrefab(collection);
			flashScene = FlashPrefab(result);
			battleScene = BattlePrefab(result);
			startScene = StartPrefab(collection, battleScene, flashScene);
		}

		GameObject ui = Root("UiMng");
		UiMng uiMng = ui.AddComponent<UiMng>();
		Canvas canvas = Canvas(ui, "Canvas");
		uiMng.cnvs = new Canvas[] { canvas };
		// Two button colours: white and a grey at 160.
		uiMng.BtnColor = new Color32[] { new Color32(255, 255, 255, 255), new Color32(160, 160, 160, 255) };
		// Both sets are the same ten cached sprites "0" to "9", because Art hands back one sprite
		// per name.
		uiMng.BigNums = Digits();
		uiMng.SmlNums = Digits();
		uiMng.CmnObj = new GameObject[0];
		uiMng.Copyrights = new GameObject[0];
		uiMng.GameScene = new GameObject[0];
		uiMng.BlnVerCvs = Canvas(ui, "BalloonRows");
		uiMng.BlnVerObj = new GameObject[6];
		uiMng.BlnVerImg = new Image[6];
		// Six balloon rows step down from y 800 by 110, so row 0 sits at 800 and row 5 at 250.
		for (int i = 0; i < 6; i++) {
			GameObject row = UiObj(uiMng.BlnVerCvs.gameObject, "Row" + i);
			((RectTransform)row.transform).anchoredPosition = new Vector2(0, 800 - i * 110);
			uiMng.BlnVerObj[i] = row;
			uiMng.BlnVerImg[i] = row.AddComponent<Image>();
		}
		uiMng.BlnRvsObj = Obj(ui, "MirrorPoint");

		GameObject cam = Root("Main Camera");
		// The MainCamera tag lets Camera.main find this camera, which Game.Tap uses to turn
		// positions into screen taps.
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -10);
		CameraSetting cameraSetting = cam.AddComponent<CameraSetting>();
		cameraSetting.camera = cam.AddComponent<Camera>();
		cameraSetting.uiMng = uiMng;

		GameObject sound = Root("SoundMng");
		SoundMng soundMng = sound.AddComponent<SoundMng>();
		// GmEffect holds the Right sound at index 0 and the Wrong sound at index 1, each 0.3 s
		// long.
		soundMng.GmEffect = new AudioSource[] { Audio(Obj(sound, "RightSE"), Clip("Right", 0.3f)), Audio(Obj(sound, "WrongSE"), Clip("Wrong", 0.3f)) };
		soundMng.ClickEffect = Audio(Obj(sound, "ClickSE"), Clip("Click", 0.1f));

		GameObject fader = Root("SceneManager");
		Sprite(fader, "Fader");
		fader.transform.position = new Vector3(0, 0, -5);
		SceneMng sceneMng = fader.AddComponent<SceneMng>();
		// This 20 by 20 collider covers the screen at z -5. Game.Boot treats the start screen as
		// ready only once it is disabled.
		sceneMng.col = fader.AddComponent<BoxCollider2D>();
		sceneMng.col.size = new Vector2(20f, 20f);
		// The scene manager gets the three cached prefab roots here, so it needs them built first.
		sceneMng.StartScene = startScene;
		sceneMng.GameScene = battleScene;
		sceneMng.GameSceneFls = flashScene;

		Live(ui);
		Live(cam);
		Live(sound);
		Live(fader);
	}

	// A tappable button with its menu script; every menu script has manage, InstObj and Back.
	static T Menu<T>(GameObject parent, string name, float z, bool active, object manage, object inst) where T : MonoBehaviour
	{
		// The button is placed on Build's grid, so it never overlaps another tappable one.
		GameObject go = Tappable(parent, name, z, active);
		T menu = go.AddComponent<T>();
		// Fields are looked up by name on T. A type lacking public instance fields named manage,
		// InstObj or Back gets null from GetField, and SetValue then throws. Back gets a
		// "ButtonBack" picture made as a child.
		typeof(T).GetField("manage").SetValue(menu, manage);
		typeof(T).GetField("InstObj").SetValue(menu, inst);
		typeof(T).GetField("Back").SetValue(menu, Back(go));
		return menu;
	}

	/// <summary>
	/// Params lets callers list the objects a start button works on inline, including a null gap.
	/// </summary>
	static StartMenu StartButton(GameObject parent, string name, StartMng manage, float z, params GameObject[] inst) { return Menu<StartMenu>(parent, name, z, true, manage, inst); }

	static ModalMenu ModalButton(GameObject parent, string name, StartMng manage, float z, params GameObject[] inst) { return Menu<ModalMenu>(parent, name, z, true, manage, inst); }

	static GameObject Modal(GameObject parent, string name, StartMng manage, float z)
	{
		// A modal starts inactive. Its blocker sits at z and its close button at z - 0.1, in
		// front, so only the close button takes taps in that area. The close button lists the
		// modal itself.
		GameObject modal = Obj(parent, name, false);
		Blocker(modal, z);
		ModalButton(modal, "CloseBtn", manage, z - 0.1f, modal);
		return modal;
	}

	static GameObject[] CharButtons(GameObject modal, string prefix, StartMng manage, float z)
	{
		GameObject[] buttons = new GameObject[6];
		// Indices 0 and 1 stay null, and only 2 to 5 hold buttons. Each starts with its collider
		// off and lists its Lock picture and count label. The lock is shown as prefix plus index,
		// such as "BtlChar3".
		for (int i = 2; i < 6; i++) {
			StartMenu menu = StartButton(modal, prefix + i, manage, z);
			GameObject go = menu.gameObject;
			go.GetComponent<BoxCollider2D>().enabled = false;
			menu.InstObj = new GameObject[] { Show(Picture(go, "Lock", "Lock"), prefix + i).gameObject, Picture(go, "Label", i + "Chars").gameObject };
			buttons[i] = go;
		}
		return buttons;
	}

	static GameObject StartPrefab(GameObject collection, GameObject battle, GameObject flash)
	{
		GameObject root = Prefab("StartScene");
		StartMng mng = root.AddComponent<StartMng>();
		Audio(root, Clip("StartBGM"));
		mng.CoinDigs = Digits(root, "CoinDig", 5);
		// Each Dig field is the holder of its digit array, found through digit 0's parent. Show
		// lists holders whose names end in "Dig".
		mng.CoinDig = mng.CoinDigs[0].transform.parent.gameObject;
		mng.BestDigs = Digits(root, "BestDig", 7);
		mng.BestDig = mng.BestDigs[0].transform.parent.gameObject;
		mng.Copyright = Show(Picture(root, "Copyright", "Copyright"), "copyright");
		mng.EarnObj = Obj(root, "EarnObj", false);
		mng.EarnDigs = Digits(mng.EarnObj, "EarnDig", 5);
		mng.EarnDig = mng.EarnDigs[0].transform.parent.gameObject;

		GameObject battleModal = Modal(root, "BattleModal", mng, -1f);
		mng.CharBtnsBtl = CharButtons(battleModal, "BtlChar", mng, -1.1f);
		// StartBtn lists the battle prefab, an empty slot and the modal, in that order. The flash
		// StartBtn below keeps the same layout.
		StartButton(battleModal, "StartBtn", mng, -1.1f, battle, null, battleModal);

		GameObject flashModal = Modal(root, "FlashModal", mng, -1f);
		mng.CharBtnsFls = CharButtons(flashModal, "FlsChar", mng, -1.1f);
		mng.TopBtns = new GameObject[3];
		mng.BotBtns = new GameObject[3];
		string[] steps = { "QueNum1", "QueNum10", "QueNum100" };
		// These are the ones, tens and hundreds groups. Each arrow lists its own group, and
		// TopBtns[i] and BotBtns[i] line up with steps[i].
		for (int i = 0; i < 3; i++) {
			GameObject queNum = Obj(flashModal, steps[i]);
			mng.TopBtns[i] = StartButton(queNum, "ArrowTop", mng, -1.1f, queNum).gameObject;
			mng.BotBtns[i] = StartButton(queNum, "ArrowBot", mng, -1.1f, queNum).gameObject;
		}
		mng.QueDigs = Digits(flashModal, "QueDig", 3);
		// QueDigs shows the question count in three digits, and QueNums holds the "0" to "9"
		// sprites for it.
		mng.QueNums = Digits();
		StartButton(flashModal, "StartBtn", mng, -1.1f, flash, null, flashModal);

		GameObject manage = Modal(root, "ManageModal", mng, -1f);
		ModalMenu rec = ModalButton(manage, "RecBtn", mng, -1.1f);
		// Face is made listing rec, then rec is set to list face, because face must exist first.
		ModalMenu face = ModalButton(manage, "FaceBtn", mng, -1.1f, rec.gameObject);
		rec.InstObj = new GameObject[] { face.gameObject };
		foreach (string name in new[] { "MusicBtn", "SoundBtn", "ReviewBtn", "TelleVioBtn", "ContactBtn" }) ModalButton(manage, name, mng, -1.1f);

		// The page picture starts on "HowtoMenu". The arrows and the back button start hidden. The
		// sprite sets hold 1 menu page, 3 flash pages, 4 battle pages and 2 other pages.
		mng.HowtoModal = Modal(root, "HowtoModal", mng, -1f);
		mng.HowtoCont = Show(Picture(mng.HowtoModal, "HowtoCont", "HowtoMenu"), "page");
		mng.HowtoMenus = Obj(mng.HowtoModal, "HowtoMenus");
		foreach (string name in new[] { "HowtoFlashBtn", "HowtoBattleBtn", "HowtoOtherBtn" }) ModalButton(mng.HowtoMenus, name, mng, -1.1f);
		mng.HowtoArrows = Obj(mng.HowtoModal, "HowtoArrows", false);
		ModalButton(mng.HowtoArrows, "ArrowLeft", mng, -1.1f);
		ModalButton(mng.HowtoArrows, "ArrowRight", mng, -1.1f);
		mng.HowtoBackBtn = ModalButton(mng.HowtoModal, "HowtoBackBtn", mng, -1.1f).gameObject;
		mng.HowtoBackBtn.SetActive(false);
		mng.HowtoSprite0 = Arts("HowtoMenu");
		mng.HowtoSprite1 = Arts("HowtoFlash1", "HowtoFlash2", "HowtoFlash3");
		mng.HowtoSprite2 = Arts("HowtoBattle1", "HowtoBattle2", "HowtoBattle3", "HowtoBattle4");
		mng.HowtoSprite3 = Arts("HowtoOther1", "HowtoOther2");

		GameObject store = Modal(root, "StoreModal", mng, -1f);
		mng.StoreCvs = Canvas(store, "StoreCanvas");
		string[] packs = { "Coin0", "Coin1", "Coin2", "Coin3" };
		string[] labels = { "500 coins", "2000 coins", "5000 coins", "10000 coins" };
		// Each pack button calls IapOnClick on the start manager with its pack name. Game.Tap
		// reaches it by name or by label, such as "tap 500".
		for (int i = 0; i < 4; i++) Button(mng.StoreCvs.gameObject, packs[i], labels[i], mng, "IapOnClick", packs[i]);
		mng.NoAdsBtn = Button(mng.StoreCvs.gameObject, "NoAds", "Remove ads", mng, "IapOnClick", "NoAds").gameObject;
		mng.RestoreBtn = Button(mng.StoreCvs.gameObject, "Restore", "Restore", mng, "IapOnClick", "NoAds").gameObject;
		// LoadingObj is a later sibling with an Image and no Button. Whenever it is active,
		// Game.Covered treats every store button before it as covered.
		mng.LoadingObj = UiObj(mng.StoreCvs.gameObject, "LoadingObj", false);
		mng.LoadingImg = mng.LoadingObj.AddComponent<Image>();

		// Menu buttons sit at z 0, behind each modal's blocker at -1. Each lists what it works on:
		// its modal, or for CollectBtn the collection prefab and this root.
		StartButton(root, "BattleBtn", mng, 0f, battleModal);
		StartButton(root, "FlashBtn", mng, 0f, flashModal);
		StartButton(root, "ManageBtn", mng, 0f, manage);
		StartButton(root, "StoreBtn", mng, 0f, store);
		StartButton(root, "HowtoBtn", mng, 0f);
		StartButton(root, "CollectBtn", mng, 0f, collection, root);
		StartButton(root, "RankBtn", mng, 0f);
		StartButton(root, "VideoBtn", mng, 0f);
		GameObject freeCoin = StartButton(root, "FreeCoinBtn", mng, 0f).gameObject;
		// The free coin button is listed together with its icon.
		mng.FreeCoinBtn = new GameObject[] { freeCoin, Picture(root, "FreeCoinIcon", "FreeCoin").gameObject };
		mng.OutAdObj = Tappable(root, "OutAdObj", 0f);
		// These two objects get a StartMenu with only manage set, since they skip Menu, which also
		// sets InstObj and Back.
		mng.OutAdObj.AddComponent<StartMenu>().manage = mng;
		mng.RakutenObj = Tappable(root, "RakutenObj", 0f, false);
		mng.RakutenObj.AddComponent<StartMenu>().manage = mng;
		mng.RakutenBadge = Show(Picture(mng.RakutenObj, "RakutenBadge", "Badge"), "badge");
		// The badge picture starts with its renderer disabled.
		mng.RakutenBadge.enabled = false;
		return root;
	}

	// The parts both games share, under the field names of GmMng and GmMngFls.
	class Stage
	{
		/// <summary>
		/// Every field name here must exist on both GmMng and GmMngFls, because Wire copies each
		/// public field by name.
		/// </summary>
		public GameObject TrackMngObj, ResultScene, AnswerObj, AppLogo, Speakers, CrowdsObj, InfoText, CoinDig;
		public Canvas ThemeWordCanvas;
		public Image ThemeWordImage;
		public Text ThemeWordText;
		public SpriteRenderer RecObj;
		public GameObject[] Stages, SpotLights, SpeakerInside, Crowds, Charas;
		public SpriteRenderer[] Light0, Light1, CoinDigs;
		/// <summary>
		/// Three spotlight colours: red, blue and yellow.
		/// </summary>
		public Color32[] SpotColors = { new Color32(255, 80, 80, 255), new Color32(80, 160, 255, 255), new Color32(255, 220, 60, 255) };
		/// <summary>
		/// These initializers call Arts, so each Stage takes the cached sprites for these names.
		/// </summary>
		public Sprite[] Players = Arts("Player0", "Player1"), Enemys = Arts("Enemy0", "Enemy1");
		public Sprite[] BrdTextsInfo = Arts("Rhyme", "Info1", "Ready", "Go", "Fever", "LevelUp", "Miss", "GameOver", "Memorize", "Countdown", "Answer");
		public Sprite[] BrdTextsRight = Arts("Good", "Great", "Nice"), BrdTextsWrong = Arts("Wrong", "Oops");

		// Sets each part into the game manager's field of the same name.
		public void Wire(MonoBehaviour manager)
		{
			// A field missing on the manager makes GetField return null and the copy throw, and a
			// type mismatch makes SetValue throw. Callers run Wire only after StagePrefab has
			// filled every part.
			foreach (System.Reflection.FieldInfo f in GetType().GetFields()) manager.GetType().GetField(f.Name).SetValue(manager, f.GetValue(this));
		}
	}

	static Stage StagePrefab(GameObject root, string trackName, GameObject result, GameObject balloon)
	{
		Stage s = new Stage();
		// The blocker at z -1 catches taps for everything behind the game at higher z.
		Blocker(root, -1f);
		s.TrackMngObj = Obj(root, trackName);
		Audio(s.TrackMngObj);
		// Music is added disabled. The track manager, added after Wire, is given this component
		// and the AudioSource.
		s.TrackMngObj.AddComponent<Music>().enabled = false;
		s.ResultScene = result;
		s.AnswerObj = balloon;
		// The theme canvas starts disabled, so Game.Visible hides its text until it is enabled.
		s.ThemeWordCanvas = Canvas(root, "ThemeCanvas", false);
		s.ThemeWordImage = UiObj(s.ThemeWordCanvas.gameObject, "ThemeImage").AddComponent<Image>();
		s.ThemeWordText = Text(s.ThemeWordCanvas.gameObject, "ThemeWord");
		// The logo starts fully transparent.
		s.AppLogo = Picture(root, "AppLogo", "AppLogo", 0f).gameObject;
		s.RecObj = Show(Picture(root, "RecObj", "REC"), "rec");
		s.RecObj.enabled = false;
		s.Stages = Children(root, "Stage", 2, "Stage");
		// The two stages sit off to either side at x -8 and 8, at z 1.
		s.Stages[0].transform.position = new Vector3(-8, 0, 1);
		s.Stages[1].transform.position = new Vector3(8, 0, 1);
		s.SpotLights = new GameObject[4];
		for (int i = 0; i < 4; i++) s.SpotLights[i] = Obj(root, "SpotLight" + i, false);
		s.Light0 = new[] { Picture(s.SpotLights[0], "Light", "Light") };
		s.Light1 = new[] { Picture(s.SpotLights[1], "Light", "Light") };
		Picture(s.SpotLights[2], "Light", "WrongLight");
		Picture(s.SpotLights[3], "Light", "FeverLight");
		s.Speakers = Obj(root, "Speakers");
		// The speakers and each crowd start with a y scale of 0.
		s.Speakers.transform.localScale = new Vector3(1, 0, 1);
		s.SpeakerInside = Children(s.Speakers, "SpeakerInside", 4, "Speaker");
		s.CrowdsObj = Obj(root, "Crowds");
		s.Crowds = Children(s.CrowdsObj, "Crowd", 4, "Crowd");
		foreach (GameObject crowd in s.Crowds) crowd.transform.localScale = new Vector3(1, 0, 1);
		// The characters get no sprite yet.
		s.Charas = Children(root, "Chara", 2, null);
		s.CoinDigs = Digits(root, "CoinDig", 5);
		s.CoinDig = s.CoinDigs[0].transform.parent.gameObject;
		// The info board starts at alpha 0, so Show lists it only once its alpha passes 0.05.
		s.InfoText = Show(Picture(root, "InfoText", "Rhyme", 0f), "board").gameObject;
		return s;
	}

	static GameObject BalloonPrefab(string name, bool flash)
	{
		GameObject root = Prefab(name);
		// The prefab root carries the "Baloon" tag, a disabled Canvas on itself, and one word
		// manager chosen by flash.
		root.tag = "Baloon";
		Canvas canvas = root.AddComponent<Canvas>();
		canvas.enabled = false;
		MonoBehaviour mng = flash ? root.AddComponent<WordMngFls>() : (MonoBehaviour)root.AddComponent<WordMng>();
		// The balloon button's OnClick goes to the word manager. BtnHorn is added as a child after
		// the button's Text.
		Button btn = Button(root, "Btn", "", mng, "OnClick");
		Text text = Label(btn);
		Image horn = UiObj(btn.gameObject, "BtnHorn").AddComponent<Image>();
		Color32 down = new Color32(255, 200, 120, 255);
		if (flash) {
			WordMngFls w = (WordMngFls)mng;
			w.cnvs = canvas; w.Btn = btn; w.BtnText = text; w.BtnHorn = horn; w.downColor = down;
		} else {
			WordMng w = (WordMng)mng;
			w.cnvs = canvas; w.Btn = btn; w.BtnText = text; w.BtnHorn = horn; w.downColor = down;
		}
		return root;
	}

	/// <summary>
	/// This takes the second object Runner.Tree yields for the button. For a Build.Button that
	/// relies on its Text child coming right after the button itself.
	/// </summary>
	static Text Label(Button b) { return System.Linq.Enumerable.ElementAt(Runner.Tree(b.gameObject), 1).GetComponent<Text>(); }

	/// <summary>
	/// Game menu buttons sit at z -1.1, in front of the stage blocker at -1.
	/// </summary>
	static GmMenu MenuButton(GameObject parent, string name, GmMng manage, GameObject inst, bool active = true) { return Menu<GmMenu>(parent, name, -1.1f, active, manage, inst); }

	static GameObject BattlePrefab(GameObject result)
	{
		GameObject root = Prefab("GameScene");
		GmMng mng = root.AddComponent<GmMng>();
		Stage s = StagePrefab(root, "TrackMng", result, BalloonPrefab("Baloon", false));
		s.Wire(mng);
		// The track manager reuses the Music and AudioSource that StagePrefab put on this object.
		TrackMng track = s.TrackMngObj.AddComponent<TrackMng>();
		track.manage = mng;
		track.music = s.TrackMngObj.GetComponent<Music>();
		track.audioSource = s.TrackMngObj.GetComponent<AudioSource>();
		mng.trackMng = track;

		// Menus start inactive, as do the fever spots, the pause picture and the Home and Resume
		// buttons.
		mng.Menus = Obj(root, "Menus", false);
		MenuButton(mng.Menus, "PauseBtn", mng, null);
		mng.ItemBtns = new GameObject[3];
		for (int i = 0; i < 3; i++) mng.ItemBtns[i] = MenuButton(mng.Menus, "ItemBtn" + i, mng, null).gameObject;
		GameObject life = Obj(root, "Life");
		mng.LifeObj = new SpriteRenderer[3];
		// Three hearts, each listed by Show as "heart".
		for (int i = 0; i < 3; i++) mng.LifeObj[i] = Show(Picture(life, "Heart" + i, "Heart"), "heart");
		// The score has seven digits.
		mng.ScrDigs = Digits(root, "ScoreDig", 7);
		mng.FvrSpots = new GameObject[4];
		for (int i = 0; i < 4; i++) mng.FvrSpots[i] = Show(Picture(root, "FeverSpot" + i, "FeverSpot", 1f, false), "fever").gameObject;
		mng.PauseObj = Show(Picture(root, "PauseObj", "PauseRect", 1f, false), "pause").gameObject;
		mng.PauseBtns = new GameObject[] {
			MenuButton(root, "HomeBtn", mng, null, false).gameObject,
			MenuButton(root, "ResumeBtn", mng, null, false).gameObject
		};
		mng.DisableObj = new GameObject[] { s.Stages[0], mng.Menus, life, s.Stages[0], s.Stages[1], s.Charas[0], s.Charas[1] };
		return root;
	}

	static GameObject FlashPrefab(GameObject result)
	{
		GameObject root = Prefab("GameSceneFls");
		GmMngFls mng = root.AddComponent<GmMngFls>();
		Stage s = StagePrefab(root, "TrackMngFls", result, BalloonPrefab("BaloonFls", true));
		s.Wire(mng);
		TrackMngFls track = s.TrackMngObj.AddComponent<TrackMngFls>();
		track.manage = mng;
		track.music = s.TrackMngObj.GetComponent<Music>();
		track.audioSource = s.TrackMngObj.GetComponent<AudioSource>();
		mng.trackMng = track;

		GameObject menus = Obj(root, "Menus");
		// Flash item buttons get no manager and list the game root. Unlike the battle Menus, this
		// Menus object starts active.
		mng.ItemBtns = new GameObject[] { MenuButton(menus, "ItemBtn3", null, root).gameObject, MenuButton(menus, "ItemBtn4", null, root).gameObject };
		mng.DisableObj = new GameObject[] { s.Stages[0], menus, s.Stages[0], s.Stages[0], s.Stages[1], s.Charas[0], s.Charas[1] };
		return root;
	}

	/// <summary>
	/// Result buttons sit at z -1.6, in front of the result blocker at -1.5.
	/// </summary>
	static ResultMenu ResultButton(GameObject parent, string name, ResultMng manage, bool active, params GameObject[] inst) { return Menu<ResultMenu>(parent, name, -1.6f, active, manage, inst); }

	static GameObject ResultPrefab(GameObject collection)
	{
		GameObject root = Prefab("ResultScene");
		ResultMng mng = root.AddComponent<ResultMng>();
		Audio(root, Clip("ResultBGM"));
		Blocker(root, -1.5f);
		Canvas canvas = Canvas(root, "ResultCanvas");
		mng.IndexText = Text(canvas.gameObject, "IndexText");
		mng.ScrText = Text(canvas.gameObject, "ScrText");
		mng.CoinDigs = Digits(root, "CoinDig", 5);
		mng.CoinDig = mng.CoinDigs[0].transform.parent.gameObject;
		mng.EarnObj = Obj(root, "EarnObj", false);
		mng.EarnDigs = Digits(mng.EarnObj, "EarnDig", 5);
		mng.EarnDig = mng.EarnDigs[0].transform.parent.gameObject;
		mng.BestObj = Obj(root, "BestObj", false);
		mng.BestDigs = Digits(mng.BestObj, "BestDig", 7);
		// The record picture starts without a sprite and disabled. NewRecSp holds "NEW" and
		// "CLEAR".
		mng.NewRec = Show(Picture(root, "NewRec", null), "record");
		mng.NewRec.enabled = false;
		mng.NewRecSp = Arts("NEW", "CLEAR");
		mng.FreeCoin = Obj(root, "FreeCoin");
		GameObject trophy = Picture(root, "Trophy", "Trophy").gameObject;
		ResultButton(root, "ShareBtn", mng, true, trophy);
		ResultButton(root, "RankBtn", mng, true);
		ResultButton(root, "HomeBtn", mng, true, root);
		ResultButton(root, "CollectBtn", mng, true, collection, root);
		// Retry starts active and Next inactive. Both are stored so the result manager can switch
		// them.
		mng.RetryBtn = ResultButton(root, "RetryBtn", mng, true, root).gameObject;
		mng.NextBtn = ResultButton(root, "NextBtn", mng, false, root).gameObject;
		ResultButton(root, "VideoBtn", mng, true);
		ResultButton(root, "TelleVioBtn", mng, true);
		return root;
	}

	static ClctMenu CollectionButton(GameObject parent, string name, ClctMng manage, bool active, params GameObject[] inst)
	{
		// Collection buttons sit at z -2.1, in front of the collection blocker at -2, with their
		// Back picture off. CloseBtn turns it back on.
		ClctMenu menu = Menu<ClctMenu>(parent, name, -2.1f, active, manage, inst);
		menu.Back.enabled = false;
		return menu;
	}

	static GameObject CollectionPrefab()
	{
		// The rhyme list is built first, because the search and character buttons link it.
		GameObject list = RhymeListPrefab();
		GameObject root = Prefab("Collection");
		ClctMng mng = root.AddComponent<ClctMng>();
		Audio(root);
		Blocker(root, -2f);
		GameObject rhymes = Obj(root, "RhymePanel");
		GameObject tracks = Obj(root, "TrackPanel", false);
		// TrackPanel starts inactive, so the rhyme panel shows first. RhymeBtn lists tracks,
		// rhymes and root; TrackBtn lists rhymes, then tracks.
		CollectionButton(root, "RhymeBtn", mng, true, tracks, rhymes, root);
		CollectionButton(root, "TrackBtn", mng, true, rhymes, tracks);
		CollectionButton(root, "CloseBtn", mng, true, root).Back.enabled = true;

		mng.CharSprites = Arts("あ", "い", "う", "え", "お", "ん");
		// RhymeObjs, Chars, TopBtns and BotBtns are indexed here, not created, so ClctMng must
		// already hold at least five entries in each. Vowels 0 and 1 start as "あ" and the rest
		// blank.
		for (int i = 0; i < 5; i++) {
			GameObject slot = Picture(rhymes, "Rhyme" + i, "Slot").gameObject;
			mng.RhymeObjs[i] = slot;
			mng.Chars[i] = Show(Picture(slot, "Vowel", i < 2 ? "あ" : null), "vowel" + i).gameObject;
			// Each up arrow starts inactive. Each down arrow is active, but only slots 0 to 2 keep
			// its collider on.
			mng.TopBtns[i] = CollectionButton(slot, "ArrowTop", mng, false, slot).gameObject;
			mng.BotBtns[i] = CollectionButton(slot, "ArrowBot", mng, true, slot).gameObject;
			mng.BotBtns[i].GetComponent<BoxCollider2D>().enabled = i < 3;
		}
		CollectionButton(rhymes, "SearchBtn", mng, true, list);
		// One button per DataMng.letter entry, named Char0 onward, each linking the rhyme list.
		for (int i = 0; i < DataMng.letter.Length; i++) CollectionButton(rhymes, "Char" + i, mng, true, list);

		for (int i = 0; i < 4; i++) {
			// Four play buttons start with colliders off. Each lists seven parts in fixed order:
			// base, track art, jacket, play icon, stop icon, frame and lock. The stop icon starts
			// hidden.
			ClctMenu menu = CollectionButton(tracks, "PlayBtn" + i, mng, true);
			GameObject button = menu.gameObject;
			button.GetComponent<BoxCollider2D>().enabled = false;
			GameObject[] parts = new GameObject[7];
			string[] arts = { "PlayBase", "Track" + i, "Jacket", "PlayIcon", "StopIcon", "Frame", "Lock" };
			for (int j = 0; j < 7; j++) parts[j] = Picture(button, arts[j], arts[j]).gameObject;
			parts[4].GetComponent<SpriteRenderer>().enabled = false;
			Show(parts[3].GetComponent<SpriteRenderer>(), "play");
			Show(parts[4].GetComponent<SpriteRenderer>(), "stop");
			Show(parts[6].GetComponent<SpriteRenderer>(), "locked");
			menu.InstObj = parts;
		}
		return root;
	}

	static GameObject RhymeListPrefab()
	{
		GameObject root = Prefab("RhymeList");
		RhymesMng mng = root.AddComponent<RhymesMng>();
		Blocker(root, -3f);
		Canvas canvas = Canvas(root, "ListCanvas");
		// The heading, scroll view and content make up the visible list, and CloseBtn calls Close
		// on the list manager.
		mng.rhymeObj = Text(canvas.gameObject, "Heading");
		mng.ScrlVewSize = (RectTransform)UiObj(canvas.gameObject, "ScrollView").transform;
		mng.wordList = (RectTransform)UiObj(mng.ScrlVewSize.gameObject, "Content").transform;
		Button(canvas.gameObject, "CloseBtn", "Close", mng, "Close");
		// The word item template sits on a disabled canvas, so Game hides its Word and Read texts.
		Canvas template = Canvas(root, "Template", false);
		GameObject item = UiObj(template.gameObject, "WordItem");
		mng.wordObj = (RectTransform)item.transform;
		mng.word = Text(item, "Word");
		mng.read = Text(item, "Read");
		return root;
	}
}
