/*
 * Drops a base prefab into view from high above the spawner and then lets it bob in place.
 * SpawnBase loads the prefab as a child of this transform. It moves the prefab and all its
 * children onto the parallax layer and starts the appear phase. Update then lowers the base for
 * one second, calls OnReturnToHouse on the event map controller and switches to the floating
 * phase. Both phases share one timer, which is reset at each switch.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class BaseSpawner : MonoBehaviour
{
    Transform basePos;
    Transform baseTransform;
    bool isFloating;
    bool isAppearing;
    float timer;

    public void SpawnBase()
    {
        // Calls made while the drop is still running are ignored. Once floating starts,
        // isAppearing is false, so a further call spawns a second base.
        if (isAppearing)
            return;
        EventMapController.Instance.musicPlayer.FadeOutFast();
        basePos = this.transform;
        string assetName = "mapnodesprefab/baseprefab/BasePrefabJourney";
        if (basePos != null)
        {
            GameObject go = (GameObject)Instantiate(Resources.Load(assetName, typeof(GameObject)));
            go.transform.SetParent(basePos.transform);
            go.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            go.transform.localPosition = new Vector3(0f, 5000f, 0f);
            baseTransform = go.transform;

            go.layer = EventMapController.Instance.parallax.gameObject.layer;
            foreach(Transform child in go.GetComponentsInChildren<Transform>(true))
            {
                child.gameObject.layer = EventMapController.Instance.parallax.gameObject.layer;
            }

            isAppearing = true;
            timer = 0;
        }
    }

    private void Update()
    {
        if (baseTransform!=null)
        {
            if (isFloating)
            {
                timer += Time.deltaTime;
                float height = baseTransform.localPosition.y + Mathf.Sin(timer*2) / 3;
                float x = baseTransform.localPosition.x;
                baseTransform.localPosition = new Vector3(x, height, 0);
            }
            if (isAppearing)
            {
                timer += Time.deltaTime;
                if (timer < 1f)
                {
                    // Height follows |sin(t)| from 5000 toward 4000. At t = 0.5, sin is about
                    // 0.479, giving a height of about 4521. The phase ends at t = 1, where the
                    // height is about 4159, so the base never reaches 4000.
                    float animTimer = Mathf.Abs(Mathf.Sin(timer));
                    float height = Mathf.Lerp(5000, 4000, animTimer);
                    float x = baseTransform.localPosition.x;
                    baseTransform.localPosition = new Vector3(x, height, 1f);
                }
                else
                {
                    // Runs once per spawn, on the first frame after the one-second drop.
                    EventMapController.Instance.OnReturnToHouse();
                    isAppearing = false;
                    isFloating = true;
                    timer = 0;
                }
            }
        }
    }
}
