/*
 * Shows one row of a cost list: an item's icon and name with an exact amount, a range such as "2 -
 * 5", or no amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceCostLine : MonoBehaviour
{
    public Image icon;
    public Text count;
    public Text name;

    public void SetupNewItem(Item it, int value)
    {
        icon.sprite = Resources.Load<Sprite>(it.ImagePath);
        count.text = value.ToString();
        name.text = it.GetName();
    }
    public void SetupNewItem(Item it, int min, int max)
    {
        icon.sprite = Resources.Load<Sprite>(it.ImagePath);
        count.text = min.ToString() + " - " + max.ToString();
        name.text = it.GetName();
    }
    public void SetupNewItem(Item it)
    {
        icon.sprite = Resources.Load<Sprite>(it.ImagePath);
        // This hides the count object instead of clearing it. No overload here shows it again, so
        // a reused row keeps it hidden.
        count.gameObject.SetActive(false);
        name.text = it.GetName();
    }
}
