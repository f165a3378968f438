/*
 * Scrolls a set of parallax layers plus a trajectory layer. Each layer has four holder objects,
 * and each holder carries one instantiated tile prefab. UpdateLayers offsets each layer root from
 * its lastPosition by a distance times the layer's speed. When a root passes two tile widths, the
 * leftmost holder is recycled to the right. The trajectory tiles carry TileTrajectory points:
 * CreateTrajectory builds UI points from the current node to the next MapNode, and OnNodeActivate
 * commits that move and rebases every lastPosition. Tiles are placed by LoadParallaxSprites and
 * LoadTrajectoryTiles, or by RestoureParallaxState from a snapshot made by GetParallaxState.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CustomParallaxLayer
{
    /// <summary>
    /// Horizontal distance, in the layer root's local units, between neighbouring holders;
    /// UpdateLayer moves holders and the root by multiples of it.
    /// </summary>
    public static int TileWidth = 3840;

    public GameObject layerRoot;
    public GameObject[] tilePrefabs;
    /// <summary>
    /// Multiplier on the scroll distance: 0 keeps the layer still, and 2 moves it twice as far as
    /// the distance passed to UpdateLayer.
    /// </summary>
    [Range(0, 2)]
    public float speed;

    /// <summary>
    /// Index into tilePrefabs of the most recently placed tile; recycling takes the next one and
    /// wraps at the prefab count.
    /// </summary>
    [HideInInspector]
    public int lastLoaded;
    /// <summary>
    /// Holder that is currently leftmost and will be recycled next; cycles from 0 to 3.
    /// </summary>
    [HideInInspector]
    public int curObjectIndex;

    /// <summary>
    /// Holder objects; PlaceSprites and the modulo-4 indexing in UpdateLayer expect four of them.
    /// </summary>
    public GameObject[] objects = new GameObject[3];
    /// <summary>
    /// World position of the root at the last node activation; UpdateLayer places the root relative
    /// to it.
    /// </summary>
    [HideInInspector]
    public Vector3 lastPosition = new Vector3(0, 0, 0);
}

/// <summary>
/// Serializable snapshot of the parallax, produced by GetParallaxState and applied by
/// RestoureParallaxState.
/// </summary>
[Serializable]
public class ParallaxSavedState
{
    [Serializable]
    public class LayerSavedState
    {
        public Vector3 lastPosition;
        public int lastLoaded;
        public int curObjectIndex;

        /// <summary>
        /// Local x of each holder, in holder order.
        /// </summary>
        public List<float> holderPoses = new List<float>();
        /// <summary>
        /// Prefab name of each holder's tile, or an empty string for an empty holder.
        /// </summary>
        public List<string> holderTileMapping = new List<string>();
    }

    public List<LayerSavedState> layerSaves = new List<LayerSavedState>();
    public LayerSavedState trajectoryState;

    /// <summary>
    /// Copies of the CustomParallax fields with the same names.
    /// </summary>
    public int currentTileHolder = 0;
    public int currentNode = 0;
    public int nextNode = 0;
    public bool switchTile = false;
}

public class CustomParallax : MonoBehaviour
{
    [HideInInspector]
    public BaseSpawner baseSpawner;
    public bool weatherAffect;
    public AudioClip music;
    public JourneyCharacter journeyMode;

    public CustomParallaxLayer[] layers;
    public CustomParallaxLayer trajectoryLayer;

    private float scrollTimer;

    private Vector3 positionStart;

    private Vector3 positionEnd;

    private bool isScrolling;

    private int nodesToRide;

    private delegate void ScrollEndedDelegate();
    private ScrollEndedDelegate OnScrollEnded;

    private float xScrolled;
    private int nodesSkipped;

    private float acelerationTimer;
    private float acelerationTime = 0;
    private float actualSpeed;
    public float walkerScale = 45f;

    /// <summary>
    /// Index of the trajectory holder the walker is on.
    /// </summary>
    private int currentTileHolder = 0;
    /// <summary>
    /// Index of the node reached last, among that holder's trajectory points.
    /// </summary>
    private int currentNode = 0;
    /// <summary>
    /// Point index chosen by CreateTrajectory; OnNodeActivate copies it into currentNode.
    /// </summary>
    private int nextNode = 0;
    /// <summary>
    /// Set by CreateTrajectory when the chosen point lies on the next holder, so that
    /// OnNodeActivate advances currentTileHolder.
    /// </summary>
    private bool switchTile = false;

    /// <summary>
    /// Returns the MapNode on the current point, or null when that point has none.
    /// </summary>
    public MapNode GetCurrentNode()
    {
        TileTrajectory trajectory = trajectoryLayer.objects[currentTileHolder].GetComponentInChildren<TileTrajectory>();
        return trajectory.points[currentNode].GetComponent<MapNode>();
    }

    /// <summary>
    /// Records each holder's x and tile name, each layer's indices and root position, and the node
    /// bookkeeping, for use by RestoureParallaxState.
    /// </summary>
    public ParallaxSavedState GetParallaxState()
    {
        ParallaxSavedState savedState = new ParallaxSavedState();

        for (int i = 0; i < layers.Length; i++)
        {
            ParallaxSavedState.LayerSavedState layerSaveState = new ParallaxSavedState.LayerSavedState();

            for (int j = 0; j < layers[i].objects.Length; j++)
            {
                layerSaveState.holderPoses.Add(layers[i].objects[j].transform.localPosition.x);

                // A layer that loading left empty (fewer than four prefabs) has no tile child.
                string tileName = string.Empty;
                if (layers[i].objects[j].transform.childCount > 0)
                {
                    tileName = layers[i].objects[j].transform.GetChild(0).name;
                }
                // Instantiate appends "(Clone)" to names; stripping it lets the restore match
                // saved names against prefab names.
                tileName = tileName.Replace("(Clone)", string.Empty);
                layerSaveState.holderTileMapping.Add(tileName);
            }

            layerSaveState.curObjectIndex = layers[i].curObjectIndex;
            layerSaveState.lastLoaded = layers[i].lastLoaded;
            layerSaveState.lastPosition = layers[i].layerRoot.transform.position;

            savedState.layerSaves.Add(layerSaveState);
        }

        savedState.trajectoryState = new ParallaxSavedState.LayerSavedState();
        for (int j = 0; j < trajectoryLayer.objects.Length; j++)
        {
            savedState.trajectoryState.holderPoses.Add(trajectoryLayer.objects[j].transform.localPosition.x);
            string tileName = string.Empty;
            if (trajectoryLayer.objects[j].transform.childCount > 0)
            {
                tileName = trajectoryLayer.objects[j].transform.GetChild(0).name;
            }
            tileName = tileName.Replace("(Clone)", string.Empty);
            savedState.trajectoryState.holderTileMapping.Add(tileName);
        }
        savedState.trajectoryState.curObjectIndex = trajectoryLayer.curObjectIndex;
        savedState.trajectoryState.lastLoaded = trajectoryLayer.lastLoaded;
        savedState.trajectoryState.lastPosition = trajectoryLayer.layerRoot.transform.position;

        savedState.currentTileHolder = currentTileHolder;
        savedState.currentNode = currentNode;
        savedState.nextNode = nextNode;
        savedState.switchTile = switchTile;

        return savedState;
    }

    /// <summary>
    /// Restores positions and indices, then instantiates each holder's tile by matching the saved
    /// name against tilePrefabs. Names with no match are logged and the holder stays empty. Tiles
    /// are added without clearing the holders, and the save and recycle code read only child 0, so
    /// the holders are expected to be empty here.
    /// </summary>
    public void RestoureParallaxState(ParallaxSavedState savedState)
    {
        for (int i = 0; i < savedState.layerSaves.Count; i++)
        {
            layers[i].layerRoot.transform.position = savedState.layerSaves[i].lastPosition;
            layers[i].lastPosition = savedState.layerSaves[i].lastPosition;
            layers[i].lastLoaded = savedState.layerSaves[i].lastLoaded;
            layers[i].curObjectIndex = savedState.layerSaves[i].curObjectIndex;

            for (int j = 0; j < savedState.layerSaves[i].holderPoses.Count; j++)
            {
                // Only x was saved, so y and z go back to 0.
                layers[i].objects[j].transform.localPosition = new Vector3(savedState.layerSaves[i].holderPoses[j], 0, 0);
            }

            for (int j = 0; j < savedState.layerSaves[i].holderTileMapping.Count; j++)
            {
                GameObject tile = null;
                foreach (var item in layers[i].tilePrefabs)
                {
                    if (item.name == savedState.layerSaves[i].holderTileMapping[j])
                    {
                        tile = item;
                        break;
                    }
                }
                if (tile != null)
                {
                    GameObject result = GameObject.Instantiate(tile);
                    result.transform.parent = layers[i].objects[j].transform;
                    result.transform.localPosition = new Vector3(0, 0, 0);
                    result.transform.localScale = new Vector3(1f, 1f, 1f);
                }
                else
                {
                    Debug.Log("Failed to instantiate parallax tile " + savedState.layerSaves[i].holderTileMapping[j]);
                }
            }
        }

        trajectoryLayer.layerRoot.transform.position = savedState.trajectoryState.lastPosition;
        trajectoryLayer.lastPosition = savedState.trajectoryState.lastPosition;
        trajectoryLayer.lastLoaded = savedState.trajectoryState.lastLoaded;
        trajectoryLayer.curObjectIndex = savedState.trajectoryState.curObjectIndex;

        for (int j = 0; j < savedState.trajectoryState.holderPoses.Count; j++)
        {
            trajectoryLayer.objects[j].transform.localPosition = new Vector3(savedState.trajectoryState.holderPoses[j], 0, 0);
        }

        for (int j = 0; j < savedState.trajectoryState.holderTileMapping.Count; j++)
        {
            GameObject tile = null;
            foreach (var item in trajectoryLayer.tilePrefabs)
            {
                if (item.name == savedState.trajectoryState.holderTileMapping[j])
                {
                    tile = item;
                    break;
                }
            }
            if (tile != null)
            {
                GameObject result = GameObject.Instantiate(tile);
                result.transform.parent = trajectoryLayer.objects[j].transform;
                result.transform.localPosition = new Vector3(0, 0, 0);
                result.transform.localScale = new Vector3(1, 1, 1);
            }
            else
            {
                Debug.Log("Failed to instantiate parallax tile " + savedState.trajectoryState.holderTileMapping[j]);
            }
        }

        currentTileHolder = savedState.currentTileHolder;
        currentNode = savedState.currentNode;
        nextNode = savedState.nextNode;
        switchTile = savedState.switchTile;

        // Passes whether this object is on the layer named "GameObject" to the journey animator,
        // along with journeyMode and walkerScale, as LoadParallaxSprites does.
        bool hasGameObjects = (gameObject.layer == LayerMask.NameToLayer("GameObject"));
        EventMapController.Instance.journeyCharAnimator.SwitchJourneyMode(journeyMode, hasGameObjects, walkerScale);
        baseSpawner = GetComponent<BaseSpawner>();
    }

    /// <summary>
    /// Maps a holder to a tile index, given that holder zeroHolderPlace shows tile zeroHolderTile.
    /// Holders that fit before holdersCount count forward: place 2, index 1 and four holders give
    /// (zeroHolderTile + 1) % tilesCount. Holders that wrap count backward: place 2 and index 3
    /// give a shift of 2 - (5 % 4) = 1, so with tile 0 and six tiles the result is (0 + 6 - 1) % 6
    /// = 5.
    /// </summary>
    private int CalcTileIndex(int zeroHolderPlace, int zeroHolderTile, int holderIndex, int tilesCount, int holdersCount)
    {
        int tileIndex = 0;
        bool hasSpace = zeroHolderPlace + holderIndex < holdersCount;
        if (hasSpace)
        {
            tileIndex = (zeroHolderTile + holderIndex) % tilesCount;
        }
        else
        {
            int zeroHoldShift = zeroHolderPlace - ((zeroHolderPlace + holderIndex) % holdersCount);
            tileIndex = (zeroHolderTile + tilesCount - zeroHoldShift) % tilesCount;
        }
        return tileIndex;
    }

    /// <summary>
    /// Moves the given transform to the world position of the current point.
    /// </summary>
    public void TeleportToCurrentNode(RectTransform transform)
    {
        Debug.Log("Teleporting to node " + currentNode + " of tile " + currentTileHolder);

        TileTrajectory trajectory = trajectoryLayer.objects[currentTileHolder].GetComponentInChildren<TileTrajectory>();
        transform.position = trajectory.points[currentNode].transform.position;
    }

    /// <summary>
    /// Rebuilds root as a chain of UI points from the current point up to the next point with a
    /// MapNode, and returns that node. If the current holder has no such point after currentNode,
    /// the chain continues into the next holder, wrapping over the holders. Those points are
    /// numbered after the first holder's count, and switchTile is set. When neither holder has one,
    /// nodeToActivate is null and nextNode keeps its old value.
    /// </summary>
    public void CreateTrajectory(Transform root, out MapNode nodeToActivate)
    {
        TileTrajectory trajectory = trajectoryLayer.objects[currentTileHolder].GetComponentInChildren<TileTrajectory>();

        for (int i = 0; i < root.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so the old points are still children
            // while the new ones are added.
            Destroy(root.GetChild(i).gameObject);
        }

        // The point at currentNode starts the chain but is never chosen, because the check skips i
        // == currentNode.
        for (int i = currentNode; i < trajectory.points.Length; i++)
        {
            GameObject obj = new GameObject();
            Destroy(obj.GetComponent("Transform"));
            obj.AddComponent<RectTransform>();
            obj.transform.parent = root;
            obj.name = "p" + i;
            obj.layer = LayerMask.NameToLayer("UI");
            obj.transform.position = trajectory.points[i].transform.position;
            obj.transform.localScale = Vector3.one;

            if (i != currentNode && trajectory.points[i].GetComponent<MapNode>() != null)
            {
                nodeToActivate = trajectory.points[i].GetComponent<MapNode>();
                nextNode = i;
                return;
            }
        }


        TileTrajectory newTrajectory = trajectoryLayer.objects[(currentTileHolder + 1) % trajectoryLayer.objects.Length].GetComponentInChildren<TileTrajectory>();
        switchTile = true;
        for (int i = 0; i < newTrajectory.points.Length; i++)
        {
            GameObject obj = new GameObject();
            Destroy(obj.GetComponent("Transform"));
            obj.AddComponent<RectTransform>();
            obj.transform.parent = root;
            obj.name = "p" + (trajectory.points.Length + i);
            obj.layer = LayerMask.NameToLayer("UI");
            obj.transform.position = newTrajectory.points[i].transform.position;
            obj.transform.localScale = Vector3.one;

            // On the next holder, point 0 can be chosen.
            if (newTrajectory.points[i].GetComponent<MapNode>() != null)
            {
                nodeToActivate = newTrajectory.points[i].GetComponent<MapNode>();
                nextNode = i;
                return;
            }
        }
        nodeToActivate = null;
    }

    /// <summary>
    /// Commits the leg set up by CreateTrajectory and rebases every layer's lastPosition on its
    /// root's current position, so the next distance passed to UpdateLayers is measured from here.
    /// </summary>
    public void OnNodeActivate()
    {
        if (switchTile)
        {
            currentTileHolder = (currentTileHolder + 1) % trajectoryLayer.objects.Length;
            switchTile = false;
        }

        currentNode = nextNode;

        foreach (CustomParallaxLayer layer in layers)
        {
            layer.lastPosition = layer.layerRoot.transform.position;
        }
        trajectoryLayer.lastPosition = trajectoryLayer.layerRoot.transform.position;
    }

    public int GetNodesToRide()
    {
        return nodesToRide;
    }

    /// <summary>
    /// Stores one more than given: SetNodesToRide(2) makes GetNodesToRide return 3.
    /// </summary>
    public void SetNodesToRide(int n)
    {
        nodesToRide = n + 1;
    }

    /// <summary>
    /// Layers with fewer than four prefabs get no tiles and stay empty; LoadTrajectoryTiles fills
    /// the trajectory layer separately.
    /// </summary>
    public void LoadParallaxSprites()
    {
        baseSpawner = GetComponent<BaseSpawner>();

        foreach (CustomParallaxLayer layer in layers)
        {
            if (layer.tilePrefabs.Length >= 4)
            {
                PlaceSprites(layer);
            }
        }

        bool hasGameObjects = (gameObject.layer == LayerMask.NameToLayer("GameObject"));
        EventMapController.Instance.journeyCharAnimator.SwitchJourneyMode(journeyMode, hasGameObjects, walkerScale);
    }

    public void UpdateLayers(float deltaX)
    {
        foreach (CustomParallaxLayer layer in layers)
        {
            UpdateLayer(layer, deltaX);
        }
        UpdateLayer(trajectoryLayer, deltaX);
    }

    /// <summary>
    /// Places the root at lastPosition minus xDelta times speed. So xDelta is the total distance
    /// since the last node activation, not a per-frame step; for example, speed 0.5 and xDelta 1000
    /// put the root 500 units left of lastPosition.
    /// </summary>
    public void UpdateLayer(CustomParallaxLayer layer, float xDelta)
    {
        float layerShift = xDelta * layer.speed;
        RectTransform transform = layer.layerRoot.transform as RectTransform;
        transform.position = layer.lastPosition + new Vector3(-layerShift, 0f, 0f);

        // Once the root has moved past two tile widths, the leftmost holder is reused as the new
        // rightmost; a layer that loading left empty has no tile to reuse.
        if (layer.layerRoot.transform.localPosition.x < -(CustomParallaxLayer.TileWidth * 2) && layer.objects[layer.curObjectIndex].transform.childCount > 0)
        {
            // The recycled holder gets the next prefab and moves right by three widths. The root
            // is reset to minus one width and the other three holders move left by one width. Only
            // one holder is recycled per call.
            layer.lastLoaded = (layer.lastLoaded + 1) % layer.tilePrefabs.Length;
            Destroy(layer.objects[layer.curObjectIndex].transform.GetChild(0).gameObject);
            GameObject gameobj = GameObject.Instantiate(layer.tilePrefabs[layer.lastLoaded]);
            gameobj.transform.parent = layer.objects[layer.curObjectIndex].transform;
            gameobj.transform.localPosition = new Vector3(0f, 0f, 0f);
            gameobj.transform.localScale = new Vector3(1f, 1f, 1f);
            layer.objects[layer.curObjectIndex].transform.localPosition += new Vector3(CustomParallaxLayer.TileWidth * 3, 0, 0);
            layer.objects[(layer.curObjectIndex + 1) % 4].transform.localPosition -= new Vector3(CustomParallaxLayer.TileWidth, 0, 0);
            layer.objects[(layer.curObjectIndex + 2) % 4].transform.localPosition -= new Vector3(CustomParallaxLayer.TileWidth, 0, 0);
            layer.objects[(layer.curObjectIndex + 3) % 4].transform.localPosition -= new Vector3(CustomParallaxLayer.TileWidth, 0, 0);
            layer.layerRoot.transform.localPosition = new Vector3(-CustomParallaxLayer.TileWidth, 0, 0);
            // Rebases lastPosition so that lastPosition minus this call's shift equals the reset
            // root, which keeps later calls with the same running xDelta continuous.
            layer.lastPosition = new Vector3(layer.layerRoot.transform.position.x + layerShift, layer.layerRoot.transform.position.y, 0);
            layer.curObjectIndex = (layer.curObjectIndex + 1) % 4;
        }
    }

    public void LoadTrajectoryTiles()
    {
        PlaceSprites(trajectoryLayer);
        // A freshly loaded trajectory starts at point 0 of holder 0.
        currentTileHolder = 0;
        currentNode = 0;
    }

    /// <summary>
    /// Puts prefabs 0 to 3 into holders 0 to 3. Setting lastLoaded to 3 makes the first recycle use
    /// prefab 4, wrapping at the prefab count.
    /// </summary>
    public void PlaceSprites(CustomParallaxLayer layer)
    {
        for (int i = 0; i < 4; i++)
        {
            GameObject gameobj = GameObject.Instantiate(layer.tilePrefabs[i]);
            gameobj.transform.parent = layer.objects[i].transform;
            gameobj.transform.localPosition = new Vector3(0f, 0f, 0f);
            gameobj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
        layer.lastLoaded = 3;
        layer.curObjectIndex = 0;
    }
}
