/*
 * Keeps a character object pinned to an anchor's local position every frame and starts background
 * slides by firing Animator triggers. BattleLayer is a serializable settings record for one layer.
 */
using UnityEngine;

[System.Serializable]
public class BattleLayer
{
    public GameObject layerObj;
    public float deltaY;
    public float deltaX;
    public bool isStretch;
    public float stretchDeltaY;
    [HideInInspector]
    public Vector3 startPos;
    [HideInInspector]
    public Vector3 endPos;
    [HideInInspector]
    public Vector2 startSize;
    [HideInInspector]
    public Vector2 endSize;
}

public class BattleBackground : MonoBehaviour
{
    [HideInInspector]
    public Transform charObject;
    public Transform charAnchor;
    public float charDeltaX;
    public float charDeltaY;

    private Vector3 charStartPos;
    private Vector3 charEndPos;
    
    public float oneSideTime;
    private bool isSliding;
    private float timer;

    private BackgroundSlide state;


    // Update is called once per frame
    void Update ()
    {
        // charObject must be set through SetCharRoot before the first Update, since it is
        // dereferenced here every frame.
        charObject.localPosition = charAnchor.localPosition;
    }

    public void SetCharRoot(Transform root)
    {
        charObject = root;
    }

    

    public void SlideRight()
    {
        // Needs an Animator on the same GameObject with a trigger of this name.
        GetComponent<Animator>().SetTrigger("TriggerRight");
    }

    public void SlideLeft()
    {
        GetComponent<Animator>().SetTrigger("TriggerLeft");
    }

    
}
