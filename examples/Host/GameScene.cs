// Scene "Game": the controller and its states, the player, the stage with its prefabs, gimmicks, figures, background, and the game's UI.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using static Build;

static class GameScene
{
	// The gimmick table (Resources/Data/Gimmicks.json): what passes each gimmick type, and how it may be flipped or turned.
	class GimmickRow
	{
		public string type { get; set; }
		public List<AnswerRow> answers { get; set; }
		public bool flipHorizontal { get; set; }
		public bool flipVertical { get; set; }
		public bool rotate { get; set; }
	}

	class AnswerRow
	{
		public string shapeType { get; set; }
		public RangeRow scaleRange { get; set; }
	}

	class RangeRow
	{
		public float min { get; set; }
		public float max { get; set; }
	}

	/// <summary>
	/// One player shape and one ghost are built per value, in the order Enum.GetValues returns
	/// them.
	/// </summary>
	static readonly ShapeType[] Shapes = (ShapeType[])Enum.GetValues(typeof(ShapeType));

	/// <summary>
	/// The player is built before the background, whose BackgroundPlayer follows the player's
	/// transform. The UI comes last and is handed to GameRoot.
	/// </summary>
	public static void Build()
	{
		var controllerObject = Obj("GameController");
		var controller = Add<GameController>(controllerObject);
		Add<GameStateTitle>(controllerObject);
		Add<GameStateTutorial>(controllerObject);
		Add<GameStatePlay>(controllerObject);
		Set(controller, "m_NormalModeData", Resources.Load<ModeData>("Data/Modes/Normal"));
		Set(controller, "m_HardModeData", Resources.Load<ModeData>("Data/Modes/Hard"));
		Set(controller, "m_ExtremeModeData", Resources.Load<ModeData>("Data/Modes/Extreme"));

		var rootObject = Obj("GameRoot");
		var gameRoot = Add<GameRoot>(rootObject);
		var themeManager = Add<ThemeManager>(rootObject);
		Set(themeManager, "m_DemoThemeList", Resources.Load<ThemeList>("Data/Themes/DemoThemes"));
		Set(themeManager, "m_TutorialTheme", Resources.Load<Theme>("Data/Themes/Tutorial"));
		Set(controller, "m_GameRoot", gameRoot);

		var player = Player();
		Set(gameRoot, "m_Player", player);
		Set(gameRoot, "m_Stage", Stage());
		Gimmicks();
		Figures();
		Effects();

		var backgroundPlayer = Add<BackgroundPlayer>(Obj("BackgroundPlayer"));
		Set(backgroundPlayer, "m_Target", player.transform);
		// The background sits 400 units along z from the BackgroundPlayer that follows the player.
		var background = Obj("Background", backgroundPlayer.gameObject, 0, 0, 400);
		Renderer(background, "Background", Color.black);
		var sorting = Add<SortingLayer>(background);
		Set(sorting, "layerName", "Background");
		Set(sorting, "orderInLayer", -10);
		Renderer(Obj("Stars", background), "Stars", Color.white);
		Set(gameRoot, "m_Background", Add<Background>(background));
		Set(gameRoot, "m_BackgroundPlayer", backgroundPlayer);

		Set(gameRoot, "m_UI", GameUIScene.Build());
	}

	static Player Player()
	{
		var go = Obj("Player");
		var player = Add<Player>(go);
		var shapes = new List<Player.PlayerShapePair>();
		var ghosts = new List<Player.PlayerGhostPair>();
		foreach (var shapeType in Shapes)
		{
			// Every shape and ghost starts inactive.
			var shapeObject = Inactive(Obj("Shape " + shapeType, go));
			shapeObject.transform.rotation = Quaternion.Euler(0, -90, 90);   // what PlayerShapeAbstract.RotateAbsolutely gives at the default angle 0
			Renderer(shapeObject, "Shape " + shapeType, Color.white);
			Collider(shapeObject, 1, 1, 1);
			var shape = Add<PlayerShape>(shapeObject);
			Set(shape, "m_ShapeType", shapeType);
			var mask = Obj("Mask", shapeObject);
			Renderer(mask, "Mask", Color.white);
			var wave = Obj("Wave", shapeObject);
			Renderer(wave, "Wave", Color.white);
			Set(shape, "m_Mask", mask);
			Set(shape, "m_Wave", wave);
			shapes.Add(new Player.PlayerShapePair { ShapeType = shapeType, PlayerShape = shape });

			var ghostObject = Inactive(Obj("Ghost " + shapeType, go));
			Renderer(ghostObject, "Ghost " + shapeType, Color.white);
			var ghost = Add<PlayerGhost>(ghostObject);
			Set(ghost, "m_ShapeType", shapeType);
			Set(ghost, "m_GhostColor", new Color(0.4f, 0.8f, 1f, 1f));
			ghosts.Add(new Player.PlayerGhostPair { ShapeType = shapeType, PlayerGhost = ghost });
		}
		Set(player, "m_PlayerShapePairs", shapes);
		Set(player, "m_PlayerGhostPairs", ghosts);
		// The scale range is 0.5 to 1.5, with the default 1.0 half a unit from either end.
		Set(player, "m_DefaultScale", 1.0f);
		Set(player, "m_MinScale", 0.5f);
		Set(player, "m_MaxScale", 1.5f);
		Set(player, "m_DefaultAngle", 0f);

		// Light, camera and guide are children of the player and so move with it. The light is 10
		// up, the camera 30 back and the guide 2 forward.
		var light = Obj("Field Light", go, 0, 10, 0);
		Add<Light>(light);
		Set(player, "m_FieldLight", light);
		var camera = Obj("Main Camera", go, 0, 0, -30);
		Add<Camera>(camera);
		// Camera.main finds the camera by this tag.
		camera.tag = "MainCamera";
		Set(player, "m_Camera", camera);
		var guide = Obj("Guide", go, 0, 0, 2);
		Renderer(guide, "Guide", Color.white);
		Set(player, "m_Guide", guide);
		Set(player, "m_CollideParticle", Add<ParticleSystem>(Obj("Collide Particle", go)));
		Set(player, "m_LevelUpParticle", Add<ParticleSystem>(Obj("LevelUp Particle", go)));
		return player;
	}

	// The road is a 10-unit block (scaled to length by StageManager) whose top face is the floor the player runs on.
	static StageManager Stage()
	{
		var stage = Add<StageManager>(Obj("StageManager"));
		var road = Obj("Road");
		var component = Add<Road>(road);
		// The walls sit at x -5 and 5, 10 apart. The floor is at y 5 and the ceiling at y 15.
		Set(component, "m_Floor", Part(road, "Floor", 0, 5));
		Set(component, "m_WallUp", Part(road, "WallUp", 0, 15));
		Set(component, "m_WallLeft", Part(road, "WallLeft", -5, 10));
		Set(component, "m_WallRight", Part(road, "WallRight", 5, 10));

		var ring = Obj("Ring");
		Renderer(ring, "Ring", Color.yellow);
		Wall(ring);
		var ringComponent = Add<Ring>(ring);
		// The ring and line prefabs are set on the Road before the road itself becomes a template
		// at the end, so that template carries them.
		Set(component, "m_RingPrefab", ringComponent);
		Template(ring);
		var line = Obj("Line");
		Renderer(line, "Line", Color.white);
		Set(component, "m_LinePrefab", Template(line));

		Set(stage, "m_RoadPrefab", Template(road).GetComponent<Road>());
		return stage;
	}

	static GameObject Part(GameObject road, string name, float x, float y)
	{
		var go = Obj(name, road, x, y);
		Renderer(go, name, Color.gray);
		return go;
	}

	// Gimmicks and rings are planes turned upright by Euler(90, 180, 0): their local y becomes the run
	// direction, so the collider is a wall 3 units thick that no step of the player can jump.
	static void Wall(GameObject go)
	{
		Collider(go, 10, 3, 10);
	}

	static void Gimmicks()
	{
		var manager = Add<GimmickManager>(Obj("GimmickManager"));
		var path = Path.Combine(AppContext.BaseDirectory, "Resources", "Data", "Gimmicks.json");
		// System.Text.Json matches property names case-sensitively by default, so GimmickRow's
		// lower-case names must equal the file's keys. A missing file or a row without answers
		// throws and stops the build.
		var rows = JsonSerializer.Deserialize<List<GimmickRow>>(File.ReadAllText(path));
		var list = new List<Gimmick>();
		foreach (var row in rows)
		{
			var go = Obj("Gimmick " + row.type);
			Renderer(go, "Gimmick " + row.type, Color.white);
			Wall(go);
			var gimmick = Add<Gimmick>(go);
			// Enum.Parse is case-sensitive, and an unknown type name throws.
			Set(gimmick, "m_GimmickType", Enum.Parse<GimmickType>(row.type));
			Set(gimmick, "m_ShapeAnswers", row.answers.Select(a =>
				new ShapeAnswer(Enum.Parse<ShapeType>(a.shapeType), a.scaleRange.min, a.scaleRange.max)).ToList());
			// The string must match Gimmick's field name exactly as it is spelled there.
			Set(gimmick, "m_FlipHorizonal", row.flipHorizontal);
			Set(gimmick, "m_FlipVertical", row.flipVertical);
			Set(gimmick, "m_Rotate", row.rotate);
			list.Add(gimmick);
			// The object becomes a template only after the list holds its component, as with the
			// ring.
			Template(go);
		}
		Set(manager, "m_GimmickList", list);
	}

	static void Figures()
	{
		var manager = Add<FigureManager>(Obj("FigureManager"));
		var go = Obj("Figure");
		Renderer(go, "Figure", Color.white);
		var figure = Add<Figure>(go);
		Set(figure, "m_DefaultMaterial", Material("Figure Default", Color.gray));
		Set(manager, "m_Figure", Template(go).GetComponent<Figure>());
	}

	static void Effects()
	{
		var go = Obj("GimmickEffectManager");
		var manager = Add<GimmickEffectManager>(go);
		Set(manager, "m_Particle", Add<ParticleSystem>(Obj("Gimmick Particle", go)));
		var wave = Obj("Gimmick Wave", go);
		Renderer(wave, "Gimmick Wave", Color.white);
		Set(manager, "m_Wave", wave);
	}
}
