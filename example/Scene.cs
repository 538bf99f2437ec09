// The host's part: builds in code the scene that Unity would load, with blank placeholders for art.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Example {
	/// <summary>
	/// Creates every object in code and wires their fields by name through reflection. It ends by
	/// filling each serialized reference still left empty.
	/// </summary>
	public static class Scene {
		/// <summary>
		/// Used by Program when no server address is given on the command line.
		/// </summary>
		public const string defaultServer = "http://127.0.0.1:5080/squarestack.php";
		/// <summary>
		/// These numbers are used both as object layers and, for the drag layer, as a mask bit in
		/// BuildStore.
		/// </summary>
		const int gridLayer = 8, squareLayer = 9, touchLayer = 10, dragLayer = 11;

		/// <summary>
		/// Each shape is a flat list of x,z cell offsets, with the first cell at 0,0. For example {
		/// 0, 0, 1, 0, 2, 0 } is three cells in a row along x. Eight shapes give eight prefabs.
		/// </summary>
		static readonly int[][] shapes = {
			new[] { 0, 0 },
			new[] { 0, 0, 1, 0 },
			new[] { 0, 0, 0, 1 },
			new[] { 0, 0, 1, 0, 2, 0 },
			new[] { 0, 0, 0, 1, 0, 2 },
			new[] { 0, 0, 1, 0, 0, 1, 1, 1 },
			new[] { 0, 0, 0, 1, 0, 2, 1, 0 },
			new[] { 0, 0, 1, 0, 2, 0, 1, 1 },
		};

		/// <summary>
		/// Eleven themes. BuildStore adds two more store entries after them.
		/// </summary>
		static readonly string[] themeNames = { "Classic", "Sunflower", "Lotus", "Glacier", "Deep Blue", "Sahara", "Himalaya", "Tenshukaku", "Minicraft", "Oil", "Farmyard" };

		// Builds the scene: the structure by hand, then a blank placeholder for every reference left empty.
		public static void Build(string serverUrl) {
			// Pieces pass through one another and through the touch plane.
			Physics.IgnoreLayerCollision(squareLayer, squareLayer);
			Physics.IgnoreLayerCollision(squareLayer, touchLayer);

			var settings = new GameObject("Settings");
			settings.AddComponent<ChooseSystemLanguage>();
			settings.AddComponent<GameResolutionSetting>();
			settings.AddComponent<GameFrameSetting>();

			var gameCamera = Make<Camera>("GameCamera", null);
			gameCamera.gameObject.AddComponent<TweenOrthoSize>();
			var camera02 = Make<Camera>("GameCamera02", null);
			camera02.gameObject.AddComponent<TweenOrthoSize>();
			var storeCamera = Make<Camera>("StoreCamera", null);
			// Set finds fields by exact name. A misspelled name makes GetField return null, and
			// the SetValue call then throws.
			Set(gameCamera.gameObject.AddComponent<GameCamera>(), "myCamera", gameCamera, "camera02", camera02);
			gameCamera.gameObject.AddComponent<CameraRotate>();
			gameCamera.gameObject.AddComponent<Blur>();

			// The stack: the floor base carries the floors and the grid, so that the grid stays at y 0 while the stack sinks.
			Transform floorBase2 = Make<TweenPosition>("FloorBase2", null).transform;
			// Both bases sit at y -2. GridsManager is raised 2 inside FloorBase, so the cells
			// start at world y 0 (-2 + 2).
			floorBase2.localPosition = new Vector3(0, -2, 0);
			Transform floorBase = Make<TweenPosition>("FloorBase", null).transform;
			floorBase.localPosition = new Vector3(0, -2, 0);
			Transform floors = new GameObject("Floors").transform;
			floors.SetParent(floorBase, false);
			GridsManager gridsManager = Make<GridsManager>("GridsManager", floorBase, "GridsManager");
			gridsManager.transform.localPosition = new Vector3(0, 2, 0);
			GameObject gridGO = null;
			// 36 cells are created row by row, so cell x,z is child 6 * z + x. That order fixes
			// each cell's place in the GridsManager save string.
			for (int z = 0; z < 6; z++) {
				for (int x = 0; x < 6; x++) {
					Grid grid = Make<Grid>("Grid", gridsManager.transform);
					grid.transform.localPosition = new Vector3(x, 0, z);
					grid.gameObject.layer = gridLayer;
					// Tall, so that the cells meet the pieces at y 0 wherever the floor base stands.
					grid.gameObject.AddComponent<BoxCollider>().size = new Vector3(1, 100, 1);
					// After the loop, gridGO holds the art of the last cell (x 5, z 5). That
					// object is handed to PerfectAnimation and GameThemeController.
					gridGO = grid.gridGO = Art("GridGO", grid.transform);
					grid.gridGO_TweenScale = gridGO.AddComponent<TweenScale>();
					// The first tween raises the height from 0 to 0.5, the scale the art starts
					// at.
					grid.gridGO_TweenScale.from = new Vector3(1, 0, 1);
					grid.gridGO_TweenScale.to = new Vector3(1, 0.5f, 1);
					grid.gridGO_TweenScale2 = gridGO.AddComponent<TweenScale>();
					grid.gridGO_TweenScale2.duration = 0.5f;
					gridGO.transform.localScale = new Vector3(1, 0.5f, 1);
				}
			}
			PerfectAnimation perfectAnimation = Make<PerfectAnimation>("PerfectAnimation", floorBase);
			// Kept inactive until the perfect animation is needed.
			perfectAnimation.gameObject.SetActive(false);
			perfectAnimation.gridGO = gridGO;
			// Eleven skin materials, GridSkin1 to GridSkin11, one per theme.
			perfectAnimation.gridSkinMaterials = Materials("GridSkin", 11);
			// Six perfect-grid art objects, each with a TransparentAlpha, give the renderers the
			// animation works on.
			perfectAnimation.gridMeshRenderers = Enumerable.Range(0, 6).Select(i => {
				GameObject go = Art("PerfectGrid" + i, perfectAnimation.transform);
				go.AddComponent<TransparentAlpha>();
				return go.GetComponent<MeshRenderer>();
			}).ToArray();
			Art("Fog", null).AddComponent<TransparentControl>();
			// A wide, flat collider far below the board on the touch layer. The rule set in Build
			// keeps pieces from colliding with it.
			var touchPlane = Make<BoxCollider>("TouchPlane", null);
			touchPlane.gameObject.layer = touchLayer;
			touchPlane.transform.position = new Vector3(0, -50, 0);
			touchPlane.size = new Vector3(1000, 1, 1000);

			// The pieces: one prefab per shape, a child per cell (the origin on the first cell), colliders off until dealt.
			GameObject[] squarePrefabs = shapes.Select(SquarePrefab).ToArray();
			GameObject floorPrefab = new GameObject("Floor");
			TweenPosition floorTween = floorPrefab.AddComponent<TweenPosition>();
			// A new floor starts 0.2 above its place and settles over half a second.
			floorTween.from = new Vector3(0, 0.2f, 0);
			floorTween.duration = 0.5f;
			Host.MakePrefab(floorPrefab);
			SquareBuilder squareBuilder = Make<SquareBuilder>("SquareBuilder", null, "SquareBuilder");
			// All four prefab arrays share the same eight prefabs.
			squareBuilder.share_SquarePrefabs = squareBuilder.theme08_SquarePrefabs = squareBuilder.theme09_SquarePrefabs = squareBuilder.theme10_SquarePrefabs = squarePrefabs;
			// This fills the fields theme01_Materials to theme11_Materials. ToString("00") pads 1
			// to "01", and each theme gets three materials, such as Theme01Square1 to
			// Theme01Square3.
			for (int theme = 1; theme <= 11; theme++) {
				typeof(SquareBuilder).GetField("theme" + theme.ToString("00") + "_Materials").SetValue(squareBuilder, Materials("Theme" + theme.ToString("00") + "Square", 3));
			}
			Set(squareBuilder, "floorPrefab", floorPrefab);
			for (int i = 1; i <= 3; i++) {
				Transform point = new GameObject("InstantiatePoint" + i).transform;
				point.SetParent(squareBuilder.transform, false);
				// The three points land at local x -1, 3 and 7, all at z -4 (-5 + 4 * i).
				point.localPosition = new Vector3(-5 + 4 * i, 0, -4);
				Set(squareBuilder, "instantiatePoint" + i, point);
			}
			// SquareRecorder gets the same Floors parent and floor prefab as the builder.
			Set(Make<SquareRecorder>("SquareRecorder", null), "floors", floors, "floorPrefab", floorPrefab);

			var themeController = Make<GameThemeController>("GameThemeController", null, "GameThemeController");
			Set(themeController, "gridGO", gridGO);
			// Only non-public fields ending in BaseFloor get an inactive art object under
			// FloorBase2. Public ones are left for FillEmptyReferences.
			foreach (FieldInfo f in typeof(GameThemeController).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.Name.EndsWith("BaseFloor"))) {
				GameObject baseFloor = Art(f.Name, floorBase2);
				baseFloor.SetActive(false);
				f.SetValue(themeController, baseFloor);
			}
			// Tags let other code find objects; Game.Show finds the builder by its "SquareBuilder"
			// tag.
			Make<AD>("AD", null, "AD");
			// The server address passed to Build ends up only in this field.
			Set(Make<GameNetwork>("GameNetwork", null, "GameNetwork"), "receiveUpdatePlayerThingsURL", serverUrl);
			Make<IAP>("IAP", null);
			Make<GameAudio>("GameAudio", null).gameObject.AddComponent<AudioManager>();
			Make<GameBGM>("GameBGM", null);
			GameManager gameManager = Make<GameManager>("GameManager", null);
			gameManager.gameObject.AddComponent<PlayerControl>();
			gameManager.gameObject.AddComponent<GameRateSystem>();
			gameManager.gameObject.AddComponent<FloorManager>();
			Set(gameManager, "gameCameras", new[] { gameCamera, camera02 }, "storeCameras", new[] { storeCamera });
			var animations = Make<GameAnimationController>("GameAnimationController", null);
			Set(animations, "floorBase", floorBase.GetComponent<TweenPosition>(), "floorBase2", floorBase2.GetComponent<TweenPosition>(), "floors", floors);

			// The menus hang under an inactive root, which GameInitialize receives.
			GameObject root = BuildMenus(gameManager, animations);
			var decorations = new GameObject("Decorations");
			Make<FloatAnimation>("Cloud", decorations.transform);
			Make<FollowTarget>("Shadow", decorations.transform);
			Make<LookAtTarget_Simple>("Sun", decorations.transform);
			Make<RotateControl>("Star", decorations.transform).speed = 10;
			Make<SizeControl>("Halo", decorations.transform).camera = gameCamera;

			Set(Make<GameInitialize>("GameInitialize", null), "root", root);
			// This must run last, so every built object already exists when unique components are
			// collected and empty fields are scanned.
			FillEmptyReferences();
		}

		/// <summary>
		/// Builds all menus under one root, kept inactive and placed at y 1000, away from the
		/// board.
		/// </summary>
		static GameObject BuildMenus(GameManager gameManager, GameAnimationController animations) {
			var root = new GameObject("UIRoot");
			root.SetActive(false);
			root.transform.position = new Vector3(0, 1000, 0);
			PermanentUI permanentUI = Make<PermanentUI>("PermanentUI", root.transform);
			permanentUI.money_UILabel = Make<UILabel>("Coins", permanentUI.transform);
			permanentUI.addMoney_UILabel = Make<UILabel>("AddCoins", permanentUI.transform);
			// As in the scene, the gain fades out on its own label and is then closed.
			permanentUI.addMoney_TweenAlpha = permanentUI.addMoney_UILabel.gameObject.AddComponent<TweenAlpha>();
			permanentUI.addMoney_TweenAlpha.to = 0;
			// When the gain label's fade ends, CloseAddMoneyUI runs.
			permanentUI.addMoney_TweenAlpha.onFinished.Add(new EventDelegate(permanentUI.CloseAddMoneyUI));
			PerfectFrame perfectFrame = Make<PerfectFrame>("PerfectFrame", root.transform);
			perfectFrame.gameObject.SetActive(false);
			// A strip across the screen that grows in height only.
			perfectFrame.localSize_from = new Vector2(720, 0);
			perfectFrame.localSize_to = new Vector2(720, 40);
			var tutorial = Make<GameTutorial>("GameTutorial", root.transform);
			GameObject hint01 = Sprite("Tutorial01", tutorial.transform).gameObject, hint02 = Sprite("Tutorial02", tutorial.transform).gameObject;
			hint01.SetActive(false);
			hint02.SetActive(false);
			Set(tutorial, "tutorial01", hint01, "tutorial02", hint02);

			GameMainMenu main = Menu<GameMainMenu>(root);
			var start = Button("Start", main.transform, main.GameStart_StartAtCheckPoint);
			// The start button gets a one-second trigger limit. The limit is added to onClick
			// after GameStart_StartAtCheckPoint, so it runs second.
			start.AddComponent<BoxCollider>();
			var limit = start.AddComponent<ButtonTriggerControl>();
			limit.timeLimit = 1f;
			start.GetComponent<UIButton>().onClick.Add(new EventDelegate(limit.LimitButtonTrigger));
			Button("ClearCheckPoint", main.transform, gameManager.CleanCheckPointData);
			GameObject sound = Button("Sound", main.transform, main.SoundEffectButton);
			Set(main, "soundEffect_UISprite", sound.AddComponent<UISprite>());
			Button("Rate", main.transform, main.Rate);

			GamePlayingMenu playing = Menu<GamePlayingMenu>(root);
			// The playing menu's labels are made by Label, so each carries a TweenAlpha.
			Set(playing, "nowFloor_UILabel", Label("NowFloor", playing.transform), "tips_UILabel", Label("Tips", playing.transform),
				"tempSaveButton", Button("TempSave", playing.transform, gameManager.SaveTempData));

			CheckPointWindows checkPoint = Menu<CheckPointWindows>(root);
			Set(checkPoint, "watchVideo", Button("WatchVideo", checkPoint.transform, checkPoint.WatchVideo),
				"watchVideo_Free", Button("WatchVideoFree", checkPoint.transform, checkPoint.Free),
				"freeButton", Button("Free", checkPoint.transform, checkPoint.Free),
				"payButton", Button("Pay", checkPoint.transform, checkPoint.Pay));
			Button("No", checkPoint.transform, checkPoint.No);

			GameOverMenu over = Menu<GameOverMenu>(root);
			UILabel best = Label("BestFloor", over.transform);
			GameObject newRecord = Sprite("NewRecord", over.transform).gameObject;
			newRecord.AddComponent<TweenAlpha>();
			GameObject overWatchVideo = Button("WatchVideo", over.transform, over.WatchVideo);
			overWatchVideo.AddComponent<FlashButton>();
			// The label becomes a child of the button and is stored in the menu's
			// watchVideo_UILabel field.
			ButtonLabels(over, overWatchVideo, "watchVideo_UILabel");
			Set(over, "bestFloor_UILabel", best, "newRecord", newRecord, "restart_UIButton", Button("Restart", over.transform, gameManager.GameReset).GetComponent<UIButton>(),
				"tapToRestart_TweenAlpha", Sprite("TapToRestart", over.transform).gameObject.AddComponent<TweenAlpha>(),
				"watchVideo", overWatchVideo, "rate", Button("Rate", over.transform, over.Rate));
			foreach (GameObject shown in new[] { best.gameObject, newRecord }) {
				// As in the scene, the restart button comes when the best floor or the new record has faded in.
				shown.GetComponent<TweenAlpha>().onFinished.Add(new EventDelegate(Call(over, "OpenRestartButton")));
				shown.GetComponent<TweenAlpha>().onFinished.Add(new EventDelegate(Call(over, "ShowTapToReset")));
			}
			// ResetMenu runs only after all of the game over menu's fields are set.
			over.ResetMenu();

			RateWindows rate = Menu<RateWindows>(root);
			Button("Rate", rate.transform, rate.Rate);
			Button("No", rate.transform, rate.No);
			Button("Close", rate.transform, rate.CloseMenu);

			GameStoreMenu store = BuildStore(root, main);
			// One press fades out the main menu, fades in the store, then initializes it, in that
			// order.
			Button("Store", main.transform, main.FadeOutMenu, store.FadeInMenu, store.InitializeMenu);

			GameRankingMenu ranking = Menu<GameRankingMenu>(root, "GameRankingMenu");
			UICullContent list = Make<UICullContent>("List", ranking.transform);
			GameObject row = new GameObject("CreationInfo");
			// Each ranking row's button calls that row's own CreationInfo.Create.
			row.AddComponent<UIButton>().onClick.Add(new EventDelegate(row.AddComponent<CreationInfo>().Create));
			Host.MakePrefab(row);
			Set(ranking, "uiCullContentGO", list.gameObject, "uiCullContent", list, "creationInfoPrefab", row, "waittingForData", Sprite("Waiting", ranking.transform).gameObject,
				"getDataFail", Sprite("GetDataFail", ranking.transform).gameObject, "finished", Sprite("Finished", ranking.transform).gameObject,
				"myCreationInfo", Make<CreationInfo>("MyCreationInfo", ranking.transform));
			// Opening the ranking also requests its data and lowers the floor base; Back below
			// raises it again.
			Button("Ranking", main.transform, main.FadeOutMenu, ranking.FadeInMenu, ranking.GetDataFromNetwork, animations.PlayFloorBaseDownAnimation);
			Button("Back", ranking.transform, ranking.FadeOutMenu, main.FadeInMenu, animations.PlayFloorBaseUpAnimation);

			GameChangeNameMenu changeName = Menu<GameChangeNameMenu>(root);
			// This is the input that a "type NameInput TEXT" command fills.
			Make<UIInput>("NameInput", changeName.transform);
			Button("OK", changeName.transform, changeName.ChangeName);
			Button("ChangeName", ranking.transform, ranking.FadeOutMenu, changeName.FadeInMenu);

			GameShowCreationMenu showCreation = Menu<GameShowCreationMenu>(root);
			Button("Back", showCreation.transform, showCreation.FadeOutMenu, showCreation.ResetSquareRecorderAndPlayAnimation);
			return root;
		}

		/// <summary>
		/// The store has 13 entries: the eleven themes, then Auto Checkpoint and Restore. Every
		/// per-entry array below has that length.
		/// </summary>
		static GameStoreMenu BuildStore(GameObject root, GameMainMenu main) {
			GameStoreMenu store = Menu<GameStoreMenu>(root);
			int count = themeNames.Length + 2;
			// The first theme is free. Theme i costs 100 + 20 * i coins and 0.99 cash, so
			// Sunflower (i 1) costs 120 and Farmyard (i 10) costs 300. themeIndex is counted from
			// 1.
			var infos = themeNames.Select((n, i) => new ThemeInfo { themeName = n, themeIndex = i + 1, money = i == 0 ? 0 : 100 + 20 * i, cash = i == 0 ? 0 : 0.99f }).ToList();
			infos.Add(new ThemeInfo { themeName = "Auto Checkpoint", cash = 2.99f });
			infos.Add(new ThemeInfo { themeName = "Restore" });
			Transform textures = new GameObject("ThemeTextures").transform;
			textures.SetParent(store.transform, false);
			LDrag drag = Make<LDrag>("LDrag", store.transform);
			// The drag index runs from 0 to 12, one step per store entry.
			drag.indexMax = count - 1;
			// The mask holds only the drag layer's bit (1 << 11, that is 2048), matching the drag
			// plane below.
			Set(drag, "dragEffect", DragEffect.FastMove, "layer", (LayerMask)(1 << dragLayer), "movementTarget", textures, "lDragController", Make<LDragController>("LDragController", store.transform));
			var dragPlane = Make<BoxCollider>("DragPlane", null);
			dragPlane.gameObject.layer = dragLayer;
			// Placed below the touch plane, which sits at y -50.
			dragPlane.transform.position = new Vector3(0, -60, 0);
			dragPlane.size = new Vector3(1000, 1, 1000);
			Make<FollowTargetRate2>("ThemeBackground", store.transform).target = textures;
			var light = Make<LightDirectionControl>("LightDirection", null);
			// Entry i turns the light by 30 * i degrees about y, so entry 12 reaches 360.
			light.themesLightDirection = Enumerable.Range(0, count).Select(i => new Vector3(50, 30 * i, 0)).ToArray();
			GameObject watchVideo = Button("WatchVideo", store.transform, store.WatchVideo);
			watchVideo.AddComponent<FlashButton>();
			GameObject byCoins = Button("BuyByCoins", store.transform, store.BuyThemeByMoney), byCash = Button("BuyByCash", store.transform, store.BuyThemeByCash),
				removeAD = Button("BuyRemoveAD", store.transform, store.BuyAutoCheckPointByCash);
			ButtonLabels(store, byCoins, "money_UILabel", "moneyInfo_UILabel", "moneyInfo2_UILabel");
			ButtonLabels(store, byCash, "cash_UILabel", "cashInfo_UILabel");
			ButtonLabels(store, removeAD, "autoCheckpointCash_UILabel", "autoCheckpointCashInfo_UILabel");
			ButtonLabels(store, watchVideo, "watchVideo_UILabel");
			Set(store, "themeInfos", infos.ToArray(), "lDrag", drag, "themeTextureRoot", textures.gameObject, "lightDirectionControl", light,
				"themeTexture_UITextures", Enumerable.Range(0, count).Select(i => Make<UITexture>("ThemeTexture" + i, textures)).ToArray(),
				"themeMiddleBGGOs", Enumerable.Range(0, count).Select(i => Art("ThemeMiddleBG" + i, textures)).ToArray(),
				"themeBackBGGOs", Enumerable.Range(0, count).Select(i => Art("ThemeBackBG" + i, textures)).ToArray(),
				"buyThemeByMoney_Button", byCoins, "buyThemeByCash_Button", byCash, "buyThemeByCash_AutoCheckPointButton", removeAD,
				"useTheme_Button", Button("Use", store.transform, store.UseTheme), "restore", Button("Restore", store.transform, store.Restore),
				"watchVideo", watchVideo);
			Button("Back", store.transform, store.FadeOutMenu, main.FadeInMenu);
			return store;
		}

		/// <summary>
		/// One art child per x,z pair, with its collider disabled. For example { 0, 0, 0, 1 } gives
		/// cells at local 0,0,0 and 0,0,1.
		/// </summary>
		static GameObject SquarePrefab(int[] cells, int index) {
			var go = new GameObject("Square" + index);
			Square square = go.AddComponent<Square>();
			for (int i = 0; i < cells.Length; i += 2) {
				GameObject cell = Art("Cell", go.transform);
				cell.transform.localPosition = new Vector3(cells[i], 0, cells[i + 1]);
				cell.AddComponent<BoxCollider>().enabled = false;
			}
			// The root has no collider or renderer, so both arrays hold only the cells, in
			// creation order.
			Set(square, "boxColliders", go.GetComponentsInChildren<BoxCollider>(), "myRenderers", go.GetComponentsInChildren<MeshRenderer>());
			Host.MakePrefab(go);
			return go;
		}

		// A menu is named after its component, starts closed, and fades with its own TweenAlpha over a UIPanel.
		static T Menu<T>(GameObject root, string tag = "Untagged") where T : MonoBehaviour, new() {
			T menu = Make<T>(typeof(T).Name, root.transform, tag);
			menu.gameObject.AddComponent<UIPanel>();
			FieldInfo tween = typeof(T).GetField("tweenAlpha", BindingFlags.Instance | BindingFlags.NonPublic);
			if (tween != null) tween.SetValue(menu, menu.gameObject.AddComponent<TweenAlpha>());
			menu.gameObject.SetActive(false);
			return menu;
		}

		/// <summary>
		/// Callbacks are added in argument order, and a click runs them in that order.
		/// </summary>
		static GameObject Button(string name, Transform parent, params EventDelegate.Callback[] calls) {
			UIButton button = Make<UIButton>(name, parent);
			foreach (EventDelegate.Callback call in calls) button.onClick.Add(new EventDelegate(call));
			return button.gameObject;
		}

		// The labels that a button carries, named after the menu's fields that write them.
		static void ButtonLabels(object menu, GameObject button, params string[] fields) {
			foreach (string field in fields) Set(menu, field, Make<UILabel>(field, button.transform));
		}

		/// <summary>
		/// Binds a method by name, including a non-public one. CreateDelegate throws if the target
		/// has no parameterless void method of that name.
		/// </summary>
		static EventDelegate.Callback Call(object target, string method) {
			return (EventDelegate.Callback)Delegate.CreateDelegate(typeof(EventDelegate.Callback), target, method);
		}

		/// <summary>
		/// The TweenAlpha matters: the game over menu hooks its onFinished.
		/// </summary>
		static UILabel Label(string name, Transform parent) {
			UILabel label = Make<UILabel>(name, parent);
			label.gameObject.AddComponent<TweenAlpha>();
			return label;
		}

		/// <summary>
		/// The sprite name is the object name, so Show prints lines such as "Tutorial01:
		/// Tutorial01".
		/// </summary>
		static UISprite Sprite(string name, Transform parent) {
			UISprite sprite = Make<UISprite>(name, parent);
			sprite.spriteName = name;
			return sprite;
		}

		/// <summary>
		/// A renderer with an empty mesh and a material, both named after the object.
		/// </summary>
		static GameObject Art(string name, Transform parent) {
			GameObject go = Make<MeshRenderer>(name, parent).gameObject;
			go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = name };
			go.GetComponent<MeshRenderer>().sharedMaterial = new Material { name = name };
			return go;
		}

		/// <summary>
		/// Numbered from 1: Materials("GridSkin", 2) gives GridSkin1 and GridSkin2.
		/// </summary>
		static Material[] Materials(string name, int count) {
			return Enumerable.Range(1, count).Select(i => new Material { name = name + i }).ToArray();
		}

		/// <summary>
		/// A null parent leaves the object at the root. SetParent with false keeps local values, so
		/// positions set afterwards are local.
		/// </summary>
		static T Make<T>(string name, Transform parent, string tag = "Untagged") where T : Component, new() {
			var go = new GameObject(name) { tag = tag };
			if (parent != null) go.transform.SetParent(parent, false);
			return go.AddComponent<T>();
		}

		/// <summary>
		/// Takes name, value pairs. GetField on the runtime type does not return private fields
		/// declared in a base class.
		/// </summary>
		static void Set(object target, params object[] fieldsAndValues) {
			for (int i = 0; i < fieldsAndValues.Length; i += 2) {
				target.GetType().GetField((string)fieldsAndValues[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, fieldsAndValues[i + 1]);
			}
		}

		// Each serialized reference left empty gets the scene's single object of its type, else a blank placeholder:
		// a new child object (holding that component), material, mesh or sound; an array gets one such element.
		static void FillEmptyReferences() {
			// Maps each component type that occurs exactly once to that one component.
			Dictionary<Type, Component> singles = Host.Components(false).GroupBy(c => c.GetType()).Where(g => g.Count() == 1).ToDictionary(g => g.Key, g => g.First());
			foreach (MonoBehaviour b in Host.Components(true).OfType<MonoBehaviour>()) {
				// Walks each class level up to MonoBehaviour. DeclaredOnly makes each level yield
				// only its own fields, private base fields included.
				for (Type t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						Type type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
						// Skipped: fields already set, types that are not Unity objects, and
						// private fields without SerializeField.
						if (f.GetValue(b) != null || !typeof(UnityEngine.Object).IsAssignableFrom(type) || (!f.IsPublic && !f.IsDefined(typeof(SerializeField)))) continue;
						object blank = Blank(type, f.Name, b.transform, singles);
						if (f.FieldType.IsArray) {
							// An empty array field gets a single-element array.
							Array array = Array.CreateInstance(type, 1);
							array.SetValue(blank, 0);
							blank = array;
						}
						f.SetValue(b, blank);
					}
				}
			}
		}

		/// <summary>
		/// Assets (material, mesh, sound) are created new. A type with a unique component reuses
		/// it. Otherwise a new child of the owner, named after the field, provides the GameObject,
		/// its Transform, or an added component.
		/// </summary>
		static object Blank(Type type, string name, Transform owner, Dictionary<Type, Component> singles) {
			if (type == typeof(Material)) return new Material { name = name };
			if (type == typeof(Mesh)) return new Mesh { name = name };
			if (type == typeof(AudioClip)) return new AudioClip { name = name };
			if (singles.TryGetValue(type, out Component single)) return single;
			var child = new GameObject(name);
			child.transform.SetParent(owner, false);
			return type == typeof(GameObject) ? child : type == typeof(Transform) ? child.transform : (object)child.AddComponent(type);
		}
	}
}
