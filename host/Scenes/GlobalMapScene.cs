using Spine.Unity;
using UnityEngine;

/// <summary>
/// The GlobalMap scene: the journey on the map. EventMapController loads the scenery (Scenery) under
/// the parallax root, the traveller follows the route built under the route root, and the HUD parts
/// (JourneyHud, DialogHud with BattleHud) are built one function each.
/// </summary>
public static class GlobalMapScene
{
	public static void Build()
	{
		GameObject canvas = global::Build.Canvas();
		Transform parallaxRoot = global::Build.UI("ParallaxRoot", canvas.transform).transform;
		GameObject route = global::Build.UI("Route", canvas.transform);
		JourneyCharAnimator traveller = Traveller(canvas.transform, route);
		var travellerTransform = (RectTransform)traveller.transform;
		HudDialogController dialogHud = DialogHud.Build(canvas.transform, travellerTransform);

		EventMapController map = global::Build.Add<EventMapController>("EventMapController", canvas.transform);
		map.parallaxRoot = parallaxRoot;
		map.prefabHolderGlobal = global::Build.UI("PrefabHolder", canvas.transform).transform;
		map.prefabHolderPlayer = global::Build.UI("PrefabHolder", travellerTransform).transform;
		map.journeyCharAnimator = traveller;
		map.playerSpline = traveller.GetComponent<SplineController>();
		map.Player.PlayerTransform = travellerTransform;
		map.changableLayerObjects = new System.Collections.Generic.List<GameObject> { traveller.skAnimation.gameObject,
			traveller.walkingAnimation.gameObject, traveller.spaceshipAnimator.gameObject, traveller.capsuleAnimator.gameObject };
		JourneyHud.Build(map, canvas.transform);
		DialogHud.Join(map, dialogHud);
	}

	/// <summary>
	/// The traveller: the spline follower on the route, and JourneyCharAnimator with its looks (biker
	/// and walker skeletons, spaceship, capsule), engine and step sounds and teleport particles.
	/// </summary>
	static JourneyCharAnimator Traveller(Transform canvas, GameObject route)
	{
		GameObject go = global::Build.UI("Player", canvas);
		go.AddComponent<SplineController>().SplineRoot = route;
		go.AddComponent<AudioReverbFilter>();
		go.AddComponent<PlayerGlobalMap>();
		JourneyCharAnimator animator = go.AddComponent<JourneyCharAnimator>();
		animator.aSource = go.AddComponent<AudioSource>();
		animator.skAnimation = Skeleton("Biker", go.transform);
		animator.walkingAnimation = Skeleton("Walker", go.transform);
		animator.spaceshipAnimator = global::Build.UI("Spaceship", go.transform).transform;
		animator.capsuleAnimator = global::Build.UI("Capsule", go.transform).transform;
		animator.teleportParticles = new[] { global::Build.Add<ParticleSystem>("Teleport", go.transform).gameObject };
		return global::Build.Fill(animator);
	}

	static SkeletonAnimation Skeleton(string name, Transform parent)
	{
		SkeletonAnimation skeleton = global::Build.Add<SkeletonAnimation>(name, parent);
		skeleton.skeletonDataAsset = new SkeletonDataAsset { name = name }
			.Define("idle", 1f).Define("idle_to_walk", 0.3f).Define("walk", 1f).Define("walk_to_idle", 0.3f)
			.Define("starts", 0.3f).Define("fly", 1f).Define("brakes", 0.3f).Define("activate", 1f);
		skeleton.AnimationName = "idle";
		skeleton.loop = true;
		return skeleton;
	}

	public static void Prefabs()
	{
		JourneyHud.Prefabs();
		DialogHud.Prefabs();
		BattlePrefabs.Build();
		Scenery.Prefabs();
	}
}
