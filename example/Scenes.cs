// The engine's part that the game's scene files play in Unity: builds the prefabs and the scenes
// Level_1_Scene and LevelSelectScene in code, with every object, tag, name, clip and component the
// scripts look up. Art is left out: sprites, meshes and clips are blank placeholders.
using System;
using UnityEngine;

/// <summary>
/// Holds the objects that Engine.RegisterPrefab returns, so the prefab factories and both scene
/// builders can wire prefabs into component fields. Register must have run before any of them reads
/// a field, or the reference is null.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Set by the first Register call. Every later call returns at once, so each prefab and scene
	/// name is registered a single time.
	/// </summary>
	static bool registered;
	static GameObject hitEffect, killEffect, goldFade, shuriken, ninjaStar, fireShot, fireShotClone, goldBags, room, light, banner;
	static GameObject ninjaRed, ninjaBlue, ninjaGreen, ninjaGold, bullet;

	/// <summary>Registers the prefabs and both scenes with the engine stand-in (once).</summary>
	public static void Register() {
		if (registered) return;
		registered = true;
		// hitEffect is assigned here, before any star or fire-shot factory that copies it into
		// hitEffectPrefab is registered.
		hitEffect = Engine.RegisterPrefab("HitEffect", () => Effect("HitEffect"));
		killEffect = Engine.RegisterPrefab("KillEffect", () => Effect("KillEffect"));
		goldFade = Engine.RegisterPrefab("GoldFade", () => Effect("GoldFade"));
		shuriken = Engine.RegisterPrefab("Shuriken", () => Star("Shuriken", "Shuriken"));
		ninjaStar = Engine.RegisterPrefab("NinjaStar", () => Star("NinjaStar", "NinjaShuriken"));
		// FireShotClone is registered first because the FireShot factory on the next line passes
		// it in as its clone. The clone itself gets null, so in FireStar its isInitialShot is
		// false and its clonePrefab is empty.
		fireShotClone = Engine.RegisterPrefab("FireShotClone", () => FireStar("FireShotClone", null));
		fireShot = Engine.RegisterPrefab("FireShot", () => FireStar("FireShot", fireShotClone));
		// Single and triple shot both fire the Shuriken prefab, while the fire weapon fires
		// FireShot. The sprite string names the select texture and, with "_store" added, the store
		// texture; for example "weapon_shuriken" also gives "weapon_shuriken_store".
		Engine.RegisterPrefab("Prefab_WeaponShuriken", () => Weapon<WeaponSingleStar>("Prefab_WeaponShuriken", shuriken, "weapon_shuriken"));
		Engine.RegisterPrefab("Prefab_WeaponTripleShot", () => Weapon<WeaponTripleShot>("Prefab_WeaponTripleShot", shuriken, "weapon_tripleshot"));
		Engine.RegisterPrefab("Prefab_WeaponFireShot", () => Weapon<WeaponFireShot>("Prefab_WeaponFireShot", fireShot, "weapon_fireshot"));
		goldBags = Engine.RegisterPrefab("GoldBags", () => GoldBags(null));
		room = Engine.RegisterPrefab("Room", () => Room("Room"));
		// The light prefab is named centerLight, the same name as the light that LevelScene builds
		// under Lighting.
		light = Engine.RegisterPrefab("Light", () => { GameObject go = Make("centerLight", null, Vector3.zero); Add<Light>(go); return go; });
		// The object is named Banner_PlayAgain but registered as Banner. LevelScene takes its
		// BannerSprite from the registered object itself, not from an instance in the scene.
		banner = Engine.RegisterPrefab("Banner", () => {
			GameObject go = Make("Banner_PlayAgain", null, Vector3.zero);
			Add<BannerSprite>(go).speed = 4f;
			return go;
		});
		ninjaRed = Engine.RegisterPrefab("Ninja_Red", () => Ninja<RedNinjaMove>("Ninja_Red"));
		ninjaBlue = Engine.RegisterPrefab("Ninja_Blue", () => Ninja<BlueNinjaMove>("Ninja_Blue"));
		ninjaGreen = Engine.RegisterPrefab("Ninja_Green", () => Ninja<GreenNinjaMove>("Ninja_Green"));
		// The gold ninja is built by GoldNinja, which starts from the same Ninja<T> body as the
		// other three ninjas and adds the power-up.
		ninjaGold = Engine.RegisterPrefab("Ninja_Gold", () => GoldNinja());
		// Gun in LevelSelectScene fires this prefab as its bullet.
		bullet = Engine.RegisterPrefab("Bullet", () => {
			GameObject go = Make("Bullet", null, Vector3.zero);
			Add<Rigidbody>(go);
			Add<Round>(go);
			return go;
		});
		// Scenes are keyed by these names. Program loads Level_1_Scene by this exact string.
		Engine.RegisterScene("Level_1_Scene", LevelScene);
		Engine.RegisterScene("LevelSelectScene", LevelSelectScene);
	}

	// ---- helpers ----

	static GameObject Make(string name, Transform parent, Vector3 position, string tag = null, bool active = true) {
		GameObject go = new GameObject(name);
		// A null tag leaves the object's default tag untouched.
		if (tag != null) go.tag = tag;
		// The parent is set before localPosition, so the position is taken relative to the parent.
		// With a null parent it is the world position.
		go.transform.parent = parent;
		go.transform.localPosition = position;
		// The object is switched off only after its transform is placed, and only when asked.
		if (!active) go.SetActive(false);
		return go;
	}

	static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	/// <summary>
	/// Colliders are solid unless trigger is passed. Gold pieces, the player, the ninja root and
	/// the poster pass true.
	/// </summary>
	static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger = false) {
		BoxCollider box = Add<BoxCollider>(go);
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>
	/// Adds one AudioSource whose clip is made from the given string; nothing here starts it
	/// playing.
	/// </summary>
	static AudioSource Sound(GameObject go, string clip) {
		AudioSource source = Add<AudioSource>(go);
		source.clip = new AudioClip(clip);
		return source;
	}

	static UILabel Label(string name, Transform parent, string text, bool active = true, string tag = null) {
		UILabel label = Add<UILabel>(Make(name, parent, Vector3.zero, tag, active));
		label.text = text;
		return label;
	}

	/// <summary>
	/// Buttons start inactive unless asked. Each gets a sprite of its own name and a unit box,
	/// which Program.ScreenPoint uses to aim a tap at the box centre, plus a GUI_Click sound.
	/// </summary>
	static GameObject Button(string name, Transform parent, bool active = false, string tag = null) {
		GameObject go = Make(name, parent, Vector3.zero, tag, active);
		Add<UISprite>(go).spriteName = name;
		Box(go, Vector3.zero, Vector3.one);
		Add<GuiButtonSound>(go).clip = new AudioClip("GUI_Click");
		return go;
	}

	/// <summary>
	/// Only a menu built with shown true has its sprite enabled, and Watcher counts a menu as shown
	/// only while that widget is enabled. The clip names come from the object name; for example
	/// GUI_Main_BG gets GUI_Main_BG_Show and GUI_Main_BG_Hide, which Watcher looks up by name.
	/// </summary>
	static T Menu<T>(string name, Transform parent, bool shown = false) where T : AnimatedElement_BG {
		GameObject go = Make(name, parent, Vector3.zero);
		Add<UISprite>(go).enabled = shown;
		T menu = Add<T>(go);
		menu.showAnimation = new AnimationClip(name + "_Show");
		menu.hideAnimation = new AnimationClip(name + "_Hide");
		return menu;
	}

	/// <summary>
	/// Each effect is a particle system with one sound whose clip carries the effect's own name.
	/// </summary>
	static GameObject Effect(string name) {
		GameObject go = Make(name, null, Vector3.zero);
		Add<ParticleSystem>(go);
		Sound(go, name);
		return go;
	}

	// ---- prefabs ----

	static GameObject Star(string name, string tag) {
		// The tag decides the component: NinjaShuriken gets a NinjaShuriken that lives 5 seconds
		// and has a Glow child, and any other tag gets a Shuriken that lives 2 seconds. Gravity is
		// off so the star flies straight.
		GameObject go = Make(name, null, Vector3.zero, tag);
		Add<Rigidbody>(go).useGravity = false;
		Box(go, Vector3.zero, new Vector3(0.4f, 0.4f, 0.4f));
		// Both branches fit the Shuriken variable, so NinjaShuriken derives from Shuriken and the
		// fields set below reach either kind.
		Shuriken star = tag == "NinjaShuriken" ? Add<NinjaShuriken>(go) : Add<Shuriken>(go);
		star.aliveTimeSec = tag == "NinjaShuriken" ? 5f : 2f;
		star.shurikenMesh = Make("Mesh", go.transform, Vector3.zero).transform;
		star.trailRenderer = Make("Trail", go.transform, Vector3.zero);
		Add<TrailRenderer>(star.trailRenderer);
		star.particleTrail = Make("Particles", go.transform, Vector3.zero);
		Add<ParticleSystem>(star.particleTrail);
		star.hitEffectPrefab = hitEffect;
		star.spinRate = 20f;
		// Adds four AudioSources, one per clip, in this order.
		foreach (string clip in new[] { "ShurikenHit", "metal-ping", "ShurikenHitNinja", "shurikenThrow3" }) Sound(go, clip);
		// True only when the tag was NinjaShuriken.
		if (star is NinjaShuriken) {
			GameObject glow = Make("Glow", go.transform, Vector3.zero);
			Add<MeshRenderer>(glow);
			Add<Glow>(glow);
			((NinjaShuriken)star).glow = glow;
		}
		return go;
	}

	static GameObject FireStar(string name, GameObject clone) {
		// Every fire shot, the first one and its clone alike, is tagged FireShot whatever name is
		// passed in.
		GameObject go = Make(name, null, Vector3.zero, "FireShot");
		Add<Rigidbody>(go).useGravity = false;
		Box(go, Vector3.zero, new Vector3(0.4f, 0.4f, 0.4f));
		FireShot shot = Add<FireShot>(go);
		shot.aliveTimeSec = 2f;
		shot.shurikenMesh = Make("Mesh", go.transform, Vector3.zero).transform;
		shot.trailRenderer = Make("Trail", go.transform, Vector3.zero);
		Add<TrailRenderer>(shot.trailRenderer);
		shot.particleTrail = Make("Particles", go.transform, Vector3.zero);
		shot.hitEffectPrefab = hitEffect;
		shot.spinRate = 20f;
		shot.clonePrefab = clone;
		// A shot that has a clone prefab is the initial shot. FireShot is the initial shot;
		// FireShotClone is not.
		shot.isInitialShot = clone != null;
		return go;
	}

	static GameObject Weapon<T>(string name, GameObject star, string sprite) where T : Weapon {
		GameObject go = Make(name, null, Vector3.zero);
		T weapon = Add<T>(go);
		weapon.prefab = star;
		weapon.guiSelectTexture = new Texture2D(sprite);
		weapon.storeTexture = new Texture2D(sprite + "_store");
		// T is only known as Weapon, so shurikenForce is set by reflection. T or one of its bases
		// must expose a public field of that name, since GetField returns null otherwise and the
		// SetValue call then throws.
		typeof(T).GetField("shurikenForce").SetValue(weapon, 4000f);
		return go;
	}

	/// <summary>Five gold pieces in a row, under a parent tagged GoldBags.</summary>
	static GameObject GoldBags(Transform parent) {
		// The parent sits at (0, 0.9, 12), the same point as the GoldPos marker that Room places.
		GameObject bags = Make("GoldBags", parent, new Vector3(0, 0.9f, 12), "GoldBags");
		for (int i = 0; i < 5; i++) {
			// x = i * 0.5 - 1 gives -1, -0.5, 0, 0.5, 1, so the five pieces sit centred on the
			// parent. They are named Gold_1 to Gold_5 and tagged Gold.
			GameObject piece = Make("Gold_" + (i + 1), bags.transform, new Vector3(i * 0.5f - 1f, 0, 0), "Gold");
			// Trigger boxes let a piece report contact without blocking anything.
			Box(piece, Vector3.zero, new Vector3(0.4f, 0.4f, 0.4f), true);
			Add<MeshRenderer>(piece);
			Add<Gold>(piece).particleEffect = goldFade;
		}
		return bags;
	}

	/// <summary>The dojo room: 24 wide, 40 deep; wall doors the ninjas come through, exit doors at the back.</summary>
	static GameObject Room(string name) {
		GameObject go = Make(name, null, Vector3.zero);
		Transform t = go.transform;
		// The floor's top face is at y 0 (centre -0.5, height 1). It spans x from -12 to 12 and z
		// from 0 to 40.
		Box(Make("Floor", t, new Vector3(0, -0.5f, 20)), Vector3.zero, new Vector3(24, 1, 40));
		// The back wall fills z from 39 to 40. The side walls at x ±12.5, each 1 thick, stand just
		// outside the floor's edges at ±12.
		Box(Make("BackWall", t, new Vector3(0, 5, 39.5f)), Vector3.zero, new Vector3(24, 10, 1));
		Box(Make("LeftWall", t, new Vector3(-12.5f, 5, 20)), Vector3.zero, new Vector3(1, 10, 40));
		Box(Make("RightWall", t, new Vector3(12.5f, 5, 20)), Vector3.zero, new Vector3(1, 10, 40));
		foreach (int side in new[] { -1, 1 }) {
			// Wall doors stand at x ±11.9 and z 16, the same z as the first waypoint of
			// PathRoot_Left and PathRoot_Right. Their Door components start disabled.
			Door door = Add<Door>(Make(side < 0 ? "WallDoor_L" : "WallDoor_R", t, new Vector3(side * 11.9f, 2, 16), "WallDoor"));
			door.openWidth = 2f;
			door.enabled = false;
			// The exit doors sit at x ±2 just in front of the back wall. Their open angles mirror
			// each other: -90 on the left and 90 on the right.
			Add<SwingingDoor>(Make(side < 0 ? "ExitDoor_L" : "ExitDoor_R", t, new Vector3(side * 2, 2.5f, 38.9f), "ExitDoor")).openAngle = side * 90f;
		}
		Make("GoldPos", t, new Vector3(0, 0.9f, 12));
		GameObject lamp = Make("Lamp", t, new Vector3(0, 8, 20));
		Mesh pyramid = new Mesh { name = "LampTop" };
		// The apex is vertex 0 at (0, 1, 0), with four base corners at y 0.
		pyramid.vertices = new[] { new Vector3(0, 1, 0), new Vector3(-1, 0, -1), new Vector3(1, 0, -1), new Vector3(1, 0, 1), new Vector3(-1, 0, 1) };
		pyramid.uv = new[] { new Vector2(0.5f, 1), new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
		pyramid.normals = new[] { Vector3.up, Vector3.up, Vector3.up, Vector3.up, Vector3.up };
		// Twelve indices make four triangles, each fanning from the apex to two neighbouring
		// corners, so the pyramid has no base face.
		pyramid.triangles = new[] { 0, 1, 2, 0, 2, 3, 0, 3, 4, 0, 4, 1 };
		Add<MeshFilter>(lamp).sharedMesh = pyramid;
		Add<Lamp>(lamp);
		return go;
	}

	/// <summary>
	/// The root trigger box is centred at y 1 with height 2, so it covers y 0 to 2 above the
	/// ninja's origin. Its rigidbody is kinematic, so physics does not push it.
	/// </summary>
	static GameObject Ninja<T>(string name) where T : NinjaMove {
		GameObject go = Make(name, null, Vector3.zero, "Ninja");
		Add<Rigidbody>(go).isKinematic = true;
		Box(go, new Vector3(0, 1, 0), new Vector3(1, 2, 1), true);
		Add<Animator>(go);
		T ninja = Add<T>(go);
		Add<SimplePathfinder>(go);
		ninja.ninjaMesh = Make("Mesh", go.transform, Vector3.zero).transform;
		GameObject armature = Make("Armature", go.transform, Vector3.zero);
		Add<Rigidbody>(armature).isKinematic = true;
		// The armature's small box starts disabled.
		Box(armature, new Vector3(0, 1, 0), new Vector3(0.2f, 0.2f, 0.2f)).enabled = false;
		ninja.armature = armature.transform;
		GameObject body = Make("Body", armature.transform, new Vector3(0, 0.9f, 0), "NinjaCollider");
		// The body box covers y 0.3 to 1.5 and the head box covers y 1.55 to 2.05. Both are solid
		// and tagged NinjaCollider, unlike the root trigger.
		Box(body, Vector3.zero, new Vector3(1f, 1.2f, 1f));
		Add<NinjaCollider>(body);
		GameObject head = Make("Head", armature.transform, new Vector3(0, 1.8f, 0), "NinjaCollider");
		Box(head, Vector3.zero, new Vector3(0.5f, 0.5f, 0.5f));
		Add<NinjaCollider>(head);
		Add<BoneStretchHack>(head);
		ninja.grabPos = Make("GrabPos", go.transform, new Vector3(0, 1.2f, 0.5f)).transform;
		ninja.killEffect = killEffect;
		ninja.starPrefab = ninjaStar;
		// runSpeed, climbSpeed and jumpSpeed, together with the throw timings below, are the same
		// for every ninja colour.
		ninja.runSpeed = 0.04f;
		ninja.climbSpeed = 0.03f;
		ninja.jumpSpeed = 0.1f;
		ninja.throwTime = 0.5f;
		ninja.throwWait = 0.5f;
		return go;
	}

	/// <summary>The bonus ninja carries a power-up; killing it sets the power-up off.</summary>
	static GameObject GoldNinja() {
		// Starts from the same body as the other ninjas, then looks up its GoldNinjaMove to find
		// grabPos.
		GameObject go = Ninja<GoldNinjaMove>("Ninja_Gold");
		GoldNinjaMove ninja = go.GetComponent<GoldNinjaMove>();
		// The power-up hangs under grabPos, so it moves with the ninja. Its component starts
		// disabled.
		GameObject power = Make("PowerUp", ninja.grabPos, Vector3.zero);
		PowerUp powerUp = Add<PowerUp>(power);
		powerUp.enabled = false;
		powerUp.center = power.transform;
		// Each run of this factory makes fresh, unparented explosion and gold effect objects,
		// instead of using registered prefabs.
		powerUp.explosion = Effect("PowerUpExplosion");
		powerUp.goldEffect = Effect("PowerUpGold");
		powerUp.powerUpPrefab = goldBags;
		PowerUpIcon icon = Add<PowerUpIcon>(Make("PowerUpIcon", power.transform, new Vector3(0, 0.5f, 0)));
		icon.iconVertSpeed = 0.2f;
		icon.iconRotSpeed = 90f;
		return go;
	}

	// ---- Level_1_Scene ----

	static void LevelScene() {
		Add<AudioManager>(Make("AudioManager", null, Vector3.zero));
		Add<StoreService>(Make("MyStoreService", null, Vector3.zero));
		Add<AdService>(Make("MyAdService", null, Vector3.zero));

		// The MainCamera tag is what lets Camera.main find this camera, which Program.ScreenPoint
		// uses. It sits at the same height, 2.5, as the Player.
		GameObject cam = Make("Main Camera", null, new Vector3(0, 2.5f, 0), "MainCamera");
		Add<Camera>(cam);
		Add<CameraMove>(cam);
		Sound(cam, "FootStepsSlow3");
		Sound(cam, "Motion Whoosh 8");

		GameObject playerGo = Make("Player", null, new Vector3(0, 2.5f, 0), "Player");
		Box(playerGo, Vector3.zero, new Vector3(1, 2, 1), true);
		MyPlayer player = Add<MyPlayer>(playerGo);

		// The GUI is built before the room and the LevelController.
		Gui();

		GameObject roomA = Room("RoomA");
		GameObject lighting = Make("Lighting", null, Vector3.zero);
		Add<Light>(Make("centerLight", lighting.transform, new Vector3(0, 8, 20)));
		// Places the opening gold at the GoldPos point.
		GoldBags(null);
		Paths();

		GameObject lcGo = Make("LevelController", null, Vector3.zero, "LevelController");
		LevelController lc = Add<LevelController>(lcGo);
		Add<LevelEnd>(lcGo);
		// Adds one AudioSource per clip, in this order, on the controller object.
		foreach (string clip in new[] { "Gold Suck", "Game Bonus 7", "Gameplay_NGRfullv3", "fade in", "Menu_Music_Minimal", "door_slide_lower_evteno", "Death_gameOVer_2minmal" })
			Sound(lcGo, clip);
		lc.stage = 0;
		lc.scoreIncrement = 10;
		lc.scoreGoldIncrement = 100;
		lc.roomPrefab = room;
		lc.lightPrefab = light;
		lc.goldPrefab = goldBags;
		lc.powerUpNinjaPrefab = ninjaGold;
		lc.bannerSprite = banner.GetComponent<BannerSprite>();
		// Keys and values are parallel arrays: red goes with ninjaRed, blue with ninjaBlue and
		// green with ninjaGreen. Both must keep the same length and order.
		lc.availableNinjaPrefabKeys = new[] { "red", "blue", "green" };
		lc.availableNinjaPrefabValues = new[] { ninjaRed, ninjaBlue, ninjaGreen };
		lc.gameOverText = Add<GUIText>(Make("GUI_GameOverText", null, Vector3.zero));
		lc.timerText = Add<GUIText>(Make("GUI_TimerText", null, Vector3.zero));
		// The player reaches the controller through this field.
		player.levelControllerObject = lcGo;
		GameObject playAgain = Make("GUI_PlayAgain", null, Vector3.zero);
		Add<GUIText>(playAgain).text = "Play Again";
		Add<PlayAgain>(playAgain);
	}

	/// <summary>Waypoints: name, action, position; the path's first point is where its ninja appears.</summary>
	static void Path(Transform paths, string name, params object[] points) {
		// points alternates action and position, so i steps by two and each waypoint is numbered i
		// / 2. The four pairs of PathRoot_Left give PathRoot_Left_0 to PathRoot_Left_3. An odd
		// count, or entries of the wrong types, throws.
		Transform root = Make(name, paths, Vector3.zero, "Pathroot").transform;
		for (int i = 0; i < points.Length; i += 2)
			Add<Waypoint>(Make(name + "_" + (i / 2), root, (Vector3)points[i + 1])).action = (WaypointAction)points[i];
	}

	static void Paths() {
		Transform paths = Make("Paths", null, Vector3.zero, "Paths").transform;
		WaypointAction run = WaypointAction.ACTION_RUN, reset = WaypointAction.ACTION_RESET;
		// The left path starts at the left wall door (-11, 0, 16) and passes just behind the gold
		// at z 12. It crosses to the right side and ends with a reset at (11, 0, 20). The right
		// path mirrors it.
		Path(paths, "PathRoot_Left", run, new Vector3(-11, 0, 16), run, new Vector3(-1.5f, 0, 12), run, new Vector3(11, 0, 12), reset, new Vector3(11, 0, 20));
		Path(paths, "PathRoot_Right", run, new Vector3(11, 0, 16), run, new Vector3(1.5f, 0, 12), run, new Vector3(-11, 0, 12), reset, new Vector3(-11, 0, 20));
		// This path starts further back at z 30 and throws at (-4, 0, 24) before it joins the same
		// run as the left path.
		Path(paths, "PathRoot_LeftRear_Throw", run, new Vector3(-11, 0, 30), WaypointAction.ACTION_THROW, new Vector3(-4, 0, 24),
			run, new Vector3(-1.5f, 0, 12), run, new Vector3(11, 0, 12), reset, new Vector3(11, 0, 20));
		Path(paths, "PathRoot_RightRear_Jump", WaypointAction.ACTION_JUMP, new Vector3(11, 3, 30), run, new Vector3(5, 0, 24),
			run, new Vector3(1.5f, 0, 12), run, new Vector3(-11, 0, 12), reset, new Vector3(-11, 0, 20));
		// The climb goes straight up from y 0 to y 3 at the same x and z, then runs on along the
		// left path.
		Path(paths, "PathRoot_Left_Climb", WaypointAction.ACTION_CLIMB, new Vector3(-11, 0, 24), run, new Vector3(-11, 3, 24),
			run, new Vector3(-1.5f, 0, 12), run, new Vector3(11, 0, 12), reset, new Vector3(11, 0, 20));
		// This path runs across the back of the room at z 34 and never passes the gold. It ends
		// with a reset at z 38, in front of the exit doors.
		Path(paths, "PathRoot_LeftRear_Powerup", run, new Vector3(-11, 0, 34), run, new Vector3(11, 0, 34), reset, new Vector3(11, 0, 38));
	}

	static void Gui() {
		// The GUI root sits at z -100, the same z as the end point given to ninjaGuiRush.
		Transform root = Make("GUI Root", null, new Vector3(0, 0, -100)).transform;
		GameObject guiCamGo = Make("GUICam", root, Vector3.zero);
		Camera guiCam = Add<Camera>(guiCamGo);
		guiCam.orthographic = true;
		Transform gui = guiCamGo.transform;

		Transform topLeft = Make("AnchorTopLeft", gui, Vector3.zero).transform;
		Transform topRight = Make("AnchorTopRight", gui, Vector3.zero).transform;
		Transform bottom = Make("AnchorBottom", gui, Vector3.zero).transform;
		Transform bottomLeft = Make("AnchorBottomLeft", gui, Vector3.zero).transform;
		Transform bottomRight = Make("AnchorBottomRight", gui, Vector3.zero).transform;

		UILabel score = Label("GUI_Score_Label", topLeft, "0pts.");
		Add<TweenCallback>(score.gameObject);
		Add<ParticleSystem>(score.gameObject);
		Add<TweenCallback>(Label("GUI_Ninjas_Left", topRight, "").gameObject);
		Label("CenterText", gui, "");
		Label("GUI_ExtraText", gui, "");
		Label("GUI_TipText", bottomRight, "");
		Add<TweenCallback>(Label("Bonus_Text_NGUI", gui, "").gameObject);
		Add<UISprite>(Make("Crosshair_NGUI", gui, Vector3.zero));

		Transform reload = Make("Reload Indicator", bottom, Vector3.zero, "GUIReload").transform;
		Add<TweenCallback>(Label("Reload Text", reload, "Reload", false).gameObject);
		GameObject bar = Make("Reload Bar", reload, Vector3.zero);
		Add<UISlider>(bar);
		GameObject ps = Make("ReloadPS", bar.transform, Vector3.zero);
		Add<ParticleSystem>(ps);
		Sound(ps, "GUI_Reload");

		int[] weaponIds = { 1, 3, 5 };
		for (int i = 0; i < 3; i++) {
			// "ABC"[i] names the buttons WeaponSelect_A, _B and _C, paired by index with weapon
			// IDs 1, 3 and 5. Only A starts active.
			GameObject button = Button("WeaponSelect_" + "ABC"[i], bottomLeft, i == 0, "GUI_WeaponSelect");
			Add<WeaponGUI>(button).weaponID = weaponIds[i];
			Add<UISprite>(Make("Sprite", button.transform, Vector3.zero));
		}

		// Main menu: shown at start, with the story line beside it.
		Transform main = Make("Panel_Main", gui, Vector3.zero).transform;
		// Only the main menu background starts shown, so Watcher reports it on the first frame
		// after the scene starts.
		AnimatedElement_BG mainBg = Menu<AnimatedElement_BG>("GUI_Main_BG", main, true);
		Add<StartGame>(Button("GUI_Main_Start", main, true));
		Label("GUI_Main_Label_Score", main, "High Score: 0");
		Add<Leaderboard>(Button("GUI_Main_Leaderboard", main, true));
		DisplayMenu mainOptions = Add<DisplayMenu>(Button("GUI_Main_Options", main, true));
		AnimatedElement_Basic story = Add<AnimatedElement_Basic>(Label("GUI_Main_Story", main, "").gameObject);
		story.showAnimation = new AnimationClip("Story_Show");
		story.hideAnimation = new AnimationClip("Story_Hide");
		Add<ninjaGuiRush>(Make("GUI_Main_NinjaRush", main, new Vector3(-5, 0, 0))).endPos = new Vector3(5, 0, -100);

		// Pause menu.
		Transform pausePanel = Make("Panel_Pause", gui, Vector3.zero).transform;
		AnimatedElement_BG pauseBg = Menu<AnimatedElement_BG>("GUI_Menu_Pause_BG", pausePanel);
		Label("GUI_Menu_Pause_Label_Score", pausePanel, "0");
		Add<Pause>(Button("Pause_Resume", pausePanel));
		DisplayMenu pauseOptions = Add<DisplayMenu>(Button("Pause_Options", pausePanel));
		DisplayMenu pauseStore = Add<DisplayMenu>(Button("Pause_Store", pausePanel));
		// Only the top-right pause button is linked to the pause menu. Pause_Resume is left
		// without a menu.
		Add<Pause>(Button("GUI_Pause_Button", topRight, true)).menu = pauseBg;

		// Audio settings.
		Transform optionsPanel = Make("Panel_Options", gui, Vector3.zero).transform;
		AnimatedElement_BG optionsBg = Menu<AnimatedElement_BG>("GUI_Menu_Options_BG", optionsPanel);
		// One assignment points both Options buttons at the same options menu.
		mainOptions.nextMenu = pauseOptions.nextMenu = optionsBg;
		foreach (AudioManager.AUDIO_TYPE type in new[] { AudioManager.AUDIO_TYPE.SFX, AudioManager.AUDIO_TYPE.MUSIC }) {
			// The enum name completes each name, giving Options_Slider_SFX and
			// Options_Slider_MUSIC. These are the names the slide command looks up. The sliders
			// start inactive at 1, equal to AudioManager.DEFAULT_VOLUME.
			GameObject slider = Make("Options_Slider_" + type, optionsPanel, Vector3.zero, null, false);
			Add<UISlider>(slider).sliderValue = 1f;
			Add<AudioSlider>(slider).type = type;
		}
		Add<AudioDefaultsButton>(Button("Options_Defaults", optionsPanel));
		Transform soundToggle = Make("Options_Sound", optionsPanel, Vector3.zero, null, false).transform;
		// Mute and unmute name each other as altButton. Mute starts active, unmute starts inactive
		// with sound set, and both sit under a parent that starts inactive.
		SoundButton mute = Add<SoundButton>(Button("Options_Sound_Mute", soundToggle, true));
		SoundButton unmute = Add<SoundButton>(Button("Options_Sound_Unmute", soundToggle));
		unmute.sound = true;
		mute.altButton = unmute.gameObject;
		unmute.altButton = mute.gameObject;
		Add<DisplayMenu>(Button("Options_Back", optionsPanel));

		// Store dialog: the continue balance, three packs, a video for one continue, continue, back.
		Transform storePanel = Make("Panel_Store", gui, Vector3.zero).transform;
		ContinueStore_BG storeBg = Menu<ContinueStore_BG>("GUI_Store_ContinueUnavilable_BG", storePanel);
		pauseStore.nextMenu = storeBg;
		storeBg.continueLabel = Label("Store_Label_Remain", storePanel, "", false);
		storeBg.postLabelText = " Remain";
		// prices and packs are parallel arrays. For example i = 1 gives the button Store_Buy_10
		// with PID continue.10, price $1.50 and 10 continues.
		string[] prices = { "$0.99", "$1.50", "$2.99" };
		int[] packs = { 5, 10, 25 };
		for (int i = 0; i < 3; i++) {
			GameObject buy = Button("Store_Buy_" + packs[i], storePanel);
			Add<BuyItem>(buy).PID = "continue." + packs[i];
			BuyContinuePacks pack = Add<BuyContinuePacks>(buy);
			pack.price = prices[i];
			pack.numContinue = packs[i];
			Label("Label_price", buy.transform, "");
		}
		Add<WatchVideoAd>(Button("Store_Watch_Video", storePanel));
		Add<Replay>(Button("Store_Continue", storePanel)).isContinue = true;
		Add<DisplayMenu>(Button("Store_Back", storePanel));

		// Summary panel, filled by LevelController.DisplaySummaryPanel.
		Transform summary = Make("GUI_Summary_Root", gui, Vector3.zero).transform;
		// Everything in the summary panel carries the GUI_Summary tag, and all labels and buttons
		// start inactive.
		Menu<AnimatedElement_BG>("Summary_BG", summary).tag = "GUI_Summary";
		foreach (string name in new[] { "Summary_Label_Header", "Summary_Label_Gold", "Summary_Label_Rooms" })
			Label(name, summary, "", false, "GUI_Summary");
		GameObject best = Make("Summary_Label_Gold_HS", summary, Vector3.zero, "GUI_Summary", false);
		Add<UISprite>(Make("Summary_HS_New", best.transform, Vector3.zero)).spriteName = "new_high_score";
		Add<Replay>(Button("Summary_Restart", summary, false, "GUI_Summary"));
		Add<Replay>(Button("Summary_Continue", summary, false, "GUI_Summary")).isContinue = true;
		Add<ContinueLabel>(Label("Summary_Continue_Label", summary, "", false, "GUI_Summary").gameObject);
		Add<SocialShare>(Button("Summary_Share_Facebook", summary, false, "GUI_Summary")).provider = SocialShare.PROVIDER.FACEBOOK;
		Add<SocialShare>(Button("Summary_Share_Twitter", summary, false, "GUI_Summary")).provider = SocialShare.PROVIDER.TWITTER;
		Add<Leaderboard>(Button("Summary_Leaderboard", summary, false, "GUI_Summary"));
		Add<WatchVideoAd>(Button("Summary_Watch_Video", summary, false, "GUI_Summary"));
	}

	/// <summary>
	/// All three shuriken title buttons share these spin timings and a unit click box.
	/// </summary>
	static void TitleButton<T>(string name, Vector3 position) where T : ShurikenMenu {
		T button = Add<T>(Make(name, null, position));
		Box(button.gameObject, Vector3.zero, Vector3.one);
		button.initialRotateFactor = 1f;
		button.accelerationTime = 0.5f;
		button.rotateFactor = 2f;
		button.finalRotateTime = 1f;
	}

	// ---- LevelSelectScene: level buttons, and the title's shuriken buttons, doors and poster ----

	static void LevelSelectScene() {
		GameObject cam = Make("Main Camera", null, new Vector3(0, 1, -10), "MainCamera");
		Add<Camera>(cam);
		Add<AudioManager>(Make("AudioManager", null, Vector3.zero));
		Add<LevelSelectMenu>(Make("LevelSelect", null, Vector3.zero));

		TitleButton<LoadLevel>("Title_Start", new Vector3(-4, 0, 0));
		TitleButton<BuyWeapons>("Title_Weapons", new Vector3(-2, -2, 0));
		TitleButton<LoadLeaderboard>("Title_Leaderboard", new Vector3(2, -2, 0));
		// The shields button is built by hand, not through TitleButton, so its spin fields keep
		// their defaults.
		Box(Add<BuyShields>(Make("Title_Shields", null, new Vector3(4, -2, 0))).gameObject, Vector3.zero, Vector3.one);
		Add<SwingingDoor>(Make("Door_L", null, new Vector3(-6, 0, 8), "Door")).openAngle = -90f;
		// Door_R keeps its default openAngle, while Door_L swings to -90.
		Add<SwingingDoor>(Make("Door_R", null, new Vector3(6, 0, 8), "Door"));

		GameObject poster = Make("WantedPoster", null, new Vector3(0, 3, 6));
		Box(poster, Vector3.zero, new Vector3(3, 3, 0.2f), true);
		Add<WantedPoster>(poster);
		GameObject[] stars = new GameObject[2];
		for (int i = 0; i < 2; i++) {
			// These stars are built directly into the scene from the Star factory, not
			// instantiated from the registered prefab. A lifetime of -1 replaces Star's 2 seconds,
			// and x = i - 0.5 places them at -0.5 and 0.5.
			stars[i] = Star("Wanted_Star_" + (i + 1), "Shuriken");
			stars[i].transform.position = new Vector3(i - 0.5f, 3, 0);
			stars[i].GetComponent<Shuriken>().aliveTimeSec = -1;
		}
		WantedAnimation toss = Add<WantedAnimation>(Make("WantedAnimation", null, Vector3.zero));
		toss.shurikenPrefabs = stars;
		// Delays pair with the stars by index: 0.5 seconds for the first and 1 second for the
		// second.
		toss.delays = new[] { 0.5f, 1f };
		toss.shurikenForce = 600f;

		GameObject gun = Make("Gun", null, new Vector3(8, 0, 0));
		Make("firePos", gun.transform, new Vector3(0, 0, 1));
		Gun g = Add<Gun>(gun);
		// The recoil point is the gun's own position moved back 0.5 on z.
		g.recoilPos = new Vector3(8, 0, -0.5f);
		g.recoilAngles = new Vector3(10, 0, 0);
		g.recoilAngleRate = 20f;
		g.res = 0.05f;
		g.bulletForce = 500f;
		g.bulletPrefab = bullet;

		Add<MenuController>(Make("Menu_Controller", null, Vector3.zero));
		Add<View>(Make("Menu_View", null, Vector3.zero, "Menu_View"));
		Add<MeshRenderer>(Make("Menu_Fadeable", null, Vector3.zero, "Menu_Fadeable"));
		GameObject panel = Make("Test_Panel", null, Vector3.zero);
		Add<UISprite>(panel);
		AnimatedElement_Basic basic = Add<AnimatedElement_Basic>(panel);
		basic.showAnimation = new AnimationClip("Test_Show");
		basic.hideAnimation = new AnimationClip("Test_Hide");
		// The test animator is pointed at Test_Panel, which carries the Test_Show and Test_Hide
		// clips.
		Add<TestMenuAnimation>(Make("Test_Menu_Animation", null, Vector3.zero)).menu = panel;
		Add<RotateSprite>(Make("Title_RotateSprite", null, new Vector3(0, 5, 0))).rotation = new Vector3(0, 0, 90);
	}
}
