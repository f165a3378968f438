using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The sceneries that the map loads by path: CustomParallax prefabs with a background layer and a
/// trajectory layer, four tile holders each. A trajectory tile holds the route points (TileTrajectory);
/// a point with a MapNode is a stop, whose dialog starts when the traveller reaches it. The trajectory
/// layer scrolls at speed 1, so the stop reached stands where the traveller stands (world x 0), and
/// map objects (JourneyObject) beside a stop are within reach while the traveller waits there.
/// </summary>
public static class Scenery
{
	/// <summary>Distance between the route points of a tile: four points across its width.</summary>
	public const float Step = 960f;

	/// <summary>A stop: its point on the tile, its id (that of the global map's node), name and dialog.</summary>
	public class Stop
	{
		public int Point;
		public int Id;
		public string Name;
		public int Dialog;
		public bool Save;
		public int Price = 1;
		public float Speed = 2f;
		/// <summary>Map objects beside the stop: their interactive_objects ids.</summary>
		public int[] Objects = new int[0];
	}

	public static void Prefabs()
	{
		Register("journeyparallaxprefab/spaceparallax", JourneyCharacter.spaceship, "UI", "space",
			Tile(new Stop { Point = 0, Id = 0, Name = "node_camp", Dialog = StartDialog, Save = true, Objects = MapObjects },
				new Stop { Point = 2, Id = 1, Name = "node_dunes", Dialog = SecondDialog }),
			Tile(new Stop { Point = 1, Id = 2, Name = "node_ruins", Dialog = 60, Save = true }),
			Tile(new Stop { Point = 0, Id = 3, Name = "node_dunes", Dialog = 66 },
				new Stop { Point = 2, Id = 4, Name = "node_ruins", Dialog = 65 }),
			Tile(new Stop { Point = 0, Id = 5, Name = "node_dunes", Dialog = 64 },
				new Stop { Point = 2, Id = 6, Name = "node_ruins", Dialog = 61 }));
		Register("JParPr25End/####0.4.CapsuleParallax", JourneyCharacter.capsule, "UI", "capsule",
			Tile(new Stop { Point = 0, Id = 10, Name = "node_camp", Dialog = NewLineDialog, Save = true }),
			Tile(new Stop { Point = 1, Id = 11, Name = "node_dunes", Dialog = ReviewDialog }),
			Tile(new Stop { Point = 0, Id = 12, Name = "node_ruins", Dialog = FinalDialog }),
			Tile(new Stop { Point = 2, Id = 13, Name = "node_dunes", Dialog = HomeDialog }));
		Register(Desert, JourneyCharacter.walker, "GameObject", "desert",
			Tile(new Stop { Point = 0, Id = 20, Name = "node_dunes", Dialog = SecondDialog },
				new Stop { Point = 2, Id = 21, Name = "node_ruins", Dialog = 67 }),
			Tile(new Stop { Point = 0, Id = 22, Name = "node_dunes", Dialog = 71 },
				new Stop { Point = 2, Id = 23, Name = "node_ruins", Dialog = 72 }),
			Tile(new Stop { Point = 1, Id = 24, Name = "node_dunes", Dialog = 70 }),
			Tile(new Stop { Point = 0, Id = 25, Name = "node_dunes", Dialog = 68 },
				new Stop { Point = 2, Id = 26, Name = "node_ruins", Dialog = EndingDialog }));
	}

	static Stop[] Tile(params Stop[] stops)
	{
		return stops;
	}

	// The dialogs of the stops and the map objects beside the first stop (game database ids), and the
	// scenery that dialogs switch to (DialogNodeSwitchParallax), walked on foot. The stops after the first
	// carry the dialogs of every node type (60-68, dialogs_nodes.sql) and the battles (70-72, battles.sql);
	// dialog 61 goes on to 62, which switches to the desert, where the journey ends.
	public const int StartDialog = 1;
	public const int SecondDialog = 63;
	public const int NewLineDialog = 91;
	// The endings' stops (endings.sql): an ending; on the new line the review window, the final ending
	// and a way home.
	public const int EndingDialog = 90, ReviewDialog = 92, FinalDialog = 93, HomeDialog = 94;
	public static readonly int[] MapObjects = { 1, 2, 3 };
	public const string Desert = "journeyparallaxprefab/desertparallax";

	/// <summary>
	/// A scenery: tiles of one background layer and of the trajectory layer, four each (the least
	/// PlaceSprites takes); every trajectory tile holds a stop, so that a route always finds the next.
	/// </summary>
	static void Register(string path, JourneyCharacter mode, string layer, string name, params Stop[][] tiles)
	{
		var back = new GameObject[4];
		var route = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			back[i] = EngineHost.BuildPrefab(name + "Back" + i, go => global::Build.UI("Picture", Rect(go).transform).AddComponent<Image>());
			Stop[] stops = tiles[i];
			route[i] = EngineHost.BuildPrefab(name + "Route" + i, go => Route(Rect(go), stops));
		}
		EngineHost.RegisterPrefab(path, EngineHost.BuildPrefab(path.Substring(path.LastIndexOf('/') + 1), go =>
		{
			Rect(go).layer = LayerMask.NameToLayer(layer);
			CustomParallax parallax = go.AddComponent<CustomParallax>();
			go.AddComponent<BaseSpawner>();
			parallax.journeyMode = mode;
			parallax.music = new AudioClip { name = name + "Music" };
			parallax.layers = new[] { Layer(go.transform, "Back", back, 0.5f) };
			parallax.trajectoryLayer = Layer(go.transform, "Trajectory", route, 1f);
		}));
	}

	static GameObject Rect(GameObject go)
	{
		go.AddComponent<RectTransform>();
		return go;
	}

	static CustomParallaxLayer Layer(Transform parent, string name, GameObject[] tiles, float speed)
	{
		var layer = new CustomParallaxLayer { tilePrefabs = tiles, speed = speed };
		layer.layerRoot = global::Build.UI(name, parent);
		layer.objects = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			layer.objects[i] = global::Build.UI("Holder" + i, layer.layerRoot.transform);
			layer.objects[i].transform.localPosition = new Vector3(CustomParallaxLayer.TileWidth * i, 0, 0);
		}
		return layer;
	}

	/// <summary>Four route points across the tile, a MapNode on each stop's point, map objects beside it.</summary>
	static void Route(GameObject tile, Stop[] stops)
	{
		TileTrajectory trajectory = tile.AddComponent<TileTrajectory>();
		trajectory.points = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			trajectory.points[i] = global::Build.UI("Point" + i, tile.transform);
			trajectory.points[i].transform.localPosition = new Vector3(Step * i, i % 2 == 0 ? 0 : 60, 0);
		}
		foreach (Stop stop in stops)
		{
			MapNode node = trajectory.points[stop.Point].AddComponent<MapNode>();
			node.Id = stop.Id;
			node.NodeName = stop.Name;
			node.dialogID = stop.Dialog;
			node.isSave = stop.Save;
			node.NodePrice = stop.Price;
			node.NodeSpeed = stop.Speed;
			global::Build.UI("Sign", node.transform).AddComponent<LocalizedTextMesh>().keyValue = stop.Name;
			for (int j = 0; j < stop.Objects.Length; j++)
				JourneyHud.MapObject(tile.transform, stop.Objects[j], new Vector3(Step * stop.Point, 200 + 150 * j, 0));
		}
	}
}
