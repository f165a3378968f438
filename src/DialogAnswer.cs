/*
 * Builds and drives one answer row of a dialog: OnCreate fills it from a DialogNodeAnswer, sets
 * its text, flag icons, requirement icon and row height, and greys it out when the answer can't be
 * taken. The stored _canUse then gates both the approve button and OnClick. OnClick completes the
 * stored node after the parent AnswerPanel marks every answer inactive. The flagImages table maps
 * flags to sprites for placing icons, and maps a hovered icon's sprite back to a flag for its
 * tooltip.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// Pairs one answer flag with its icon. The same table is read flag-to-sprite when icons are placed
/// and sprite-to-flag when a tooltip is shown.
/// </summary>
[Serializable]
public class FlagImage
{
    public AnswerFlags flag;
    public Sprite sprite;
}

public class DialogAnswer : MonoBehaviour {

    private OnSelectAnswer _onSelectAnswer;
    public Text Label;	
    public Text flagTooltip;
    public int symbolsInLine;
    public Button button;    
    public Sprite chosenSprite;
    public Color activatedTextColor;
    public Color inactiveTextColor;
    /// <summary>
    /// Set once in OnCreate; ShowApproveButton and OnClick do nothing while it is false.
    /// </summary>
    private bool _canUse;
    public float oneLineHeight;
    public float twoLineHeight;
    public Image requirementIcon;
    public Material grayscaleMaterial;
    public Image[] imgObjects;

    public GameObject approveButton;

    public FlagImage[] flagImages;
    public DialogNodeAnswer node;

    /// <summary>
    /// Hides the approve button on every answer under the same AnswerPanel, this one included, and
    /// only then shows this one's. At most one approve button is therefore visible at a time;
    /// reversing the two steps would hide the button just shown.
    /// </summary>
    public void ShowApproveButton()
    {
        if (_canUse)
        {
            foreach (var ans in GetComponentInParent<AnswerPanel>().Answers)
            {
                ans.HideApproveButton();
            }
            approveButton.SetActive(true);
        }
    }

    public void HideApproveButton()
    {
        approveButton.SetActive(false);
    }

    // возвращает количество линий ответа
    public float OnCreate(DialogNodeAnswer answNode, bool canAnswer, AnswerFlags flags, List<ItemData> requirement)
    {
        node = answNode;
        _canUse = canAnswer;
        if (!canAnswer)
            MarkInactive();
        Label.text = answNode.Text;        
        SetFlags(flags);
        SetRequirement(requirement);
        // Rows are sized by character count, not by measured text. With symbolsInLine 40, a
        // 45-character answer gets twoLineHeight and returns 1.5, while a 40-character one gets
        // oneLineHeight and returns 1.0.
        if (answNode.Text.ToCharArray().Length > symbolsInLine)
        {
            GetComponent<LayoutElement>().preferredHeight = twoLineHeight;
            return 1.5f;
        } 
        else        
        {
            GetComponent<LayoutElement>().preferredHeight = oneLineHeight;
            return 1.0f;
        }
    }

    /// <summary>
    /// Entries in imgObjects and the requirement icon may be null, so each one is checked before
    /// the grayscale material is applied.
    /// </summary>
    public void MarkInactive()
    {
        button.interactable = false;
        Label.color = inactiveTextColor;
        foreach (var item in imgObjects)
        {
            if (item != null)
                item.material = grayscaleMaterial;
        }
        if (requirementIcon != null)
            requirementIcon.material = grayscaleMaterial;
    }

    public void SetWidth(float f)
    {
        GetComponent<LayoutElement>().preferredWidth = f;
    }

    public float GetWidth()
    {
        return GetComponent<LayoutElement>().preferredWidth;
    }

    private void SetRequirement(List<ItemData> requirement)
    {
        // An empty list shifts the label 90 units left into the icon's space and hides the icon.
        // An invisible resource does the same and returns at once, so any later requirements are
        // skipped. Otherwise each requirement overwrites the icon sprite, and the last one in the
        // list is what shows.
        if (requirement.Count > 0)
        {
            foreach (var req in requirement)
            {
                Item item = DataBaseManager.GetElement(req.ItemId, Item.ItemTypeToDataType(req.Type)) as Item;
                if (item is Resource)
                {
                    Resource res = item as Resource;
                    if (res.invisible)
                    {
                        Label.gameObject.transform.localPosition -= new Vector3(90, 0, 0);
                        requirementIcon.gameObject.SetActive(false);
                        return;
                    }
                }
                requirementIcon.sprite = Resources.Load<Sprite> (item.ImagePath);
            }
        }
        else
        {
            Label.gameObject.transform.localPosition -= new Vector3(90, 0, 0);
            requirementIcon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills the imgObjects slots left to right in the fixed order checked below, not in the enum's
    /// order. A slot is used only for a flag that is set. Once the slots run out, later flags are
    /// dropped. For example, Fight|Quest with three slots puts Fight in slot 0 and Quest in slot 1,
    /// and leaves slot 2 untouched. Slots not used here are never deactivated by this method.
    /// </summary>
    private void SetFlags(AnswerFlags flags)
    {
        int index = 0;
        if (index < imgObjects.Length)
        {
            if ((flags & AnswerFlags.Artefact) == AnswerFlags.Artefact)
            {
                imgObjects[index].sprite = GetSprite (AnswerFlags.Artefact);
                imgObjects[index].gameObject.SetActive(true);
                index++;
            }
        }

        if (index < imgObjects.Length)
        if ((flags & AnswerFlags.Fight) == AnswerFlags.Fight)
        {
            imgObjects[index].sprite = GetSprite (AnswerFlags.Fight);
            imgObjects[index].gameObject.SetActive(true);
            index++;
        }

        if (index < imgObjects.Length)
        if ((flags & AnswerFlags.Home) == AnswerFlags.Home)
        {
            imgObjects[index].sprite = GetSprite (AnswerFlags.Home);
            imgObjects[index].gameObject.SetActive(true);
            index++;
        }

        if (index < imgObjects.Length)        
        if ((flags & AnswerFlags.Next) == AnswerFlags.Next)
        {
            imgObjects[index].sprite = GetSprite (AnswerFlags.Next);
            imgObjects[index].gameObject.SetActive(true);
            index++;
        }

        if (index < imgObjects.Length)
        if ((flags & AnswerFlags.Random) == AnswerFlags.Random)
        {
            imgObjects[index].sprite = GetSprite (AnswerFlags.Random);
            imgObjects[index].gameObject.SetActive(true);
            index++;
        }

        if (index < imgObjects.Length)
        if ((flags & AnswerFlags.Resource) == AnswerFlags.Resource)
        {
            imgObjects[index].sprite = GetSprite (AnswerFlags.Resource);
            imgObjects[index].gameObject.SetActive(true);
            index++;
        }

        if (index < imgObjects.Length)
        if ((flags & AnswerFlags.Scrap) == AnswerFlags.Scrap)
        {
            imgObjects[index].sprite = GetSprite (AnswerFlags.Scrap);
            imgObjects[index].gameObject.SetActive(true);
            index++;
        }

        if (index < imgObjects.Length)
        if ((flags & AnswerFlags.Quest) == AnswerFlags.Quest)
        {
            imgObjects[index].sprite = GetSprite (AnswerFlags.Quest);
            imgObjects[index].gameObject.SetActive(true);
            index++;
        }

        if (index < imgObjects.Length)
        if ((flags & AnswerFlags.Equip) == AnswerFlags.Equip)
        {
            imgObjects[index].sprite = GetSprite (AnswerFlags.Equip);
            imgObjects[index].gameObject.SetActive(true);
            index++;
        }

        if (index < imgObjects.Length)
        if ((flags & AnswerFlags.Explore) == AnswerFlags.Explore)
        {
            imgObjects[index].sprite = GetSprite (AnswerFlags.Explore);
            imgObjects[index].gameObject.SetActive(true);
            index++;
        }

        if (index < imgObjects.Length)
        if ((flags & AnswerFlags.Lore) == AnswerFlags.Lore)
        {
            imgObjects[index].sprite = GetSprite (AnswerFlags.Lore);
            imgObjects[index].gameObject.SetActive(true);
            index++;
        }

        if (index < imgObjects.Length)
        if ((flags & AnswerFlags.Knowledge) == AnswerFlags.Knowledge)
        {
            imgObjects[index].sprite = GetSprite (AnswerFlags.Knowledge);
            imgObjects[index].gameObject.SetActive(true);
            index++;
        }
    }

    /// <summary>
    /// The hovered icon is identified by comparing its sprite with each FlagImage. If several
    /// entries share that sprite, each match rewrites the tooltip and the last match decides the
    /// text. A flag with no case below shows the tooltip with its previous text.
    /// </summary>
    public void OnEnterFlag(int index)
    {
        foreach (var flag in flagImages)
        {
            if (flag.sprite == imgObjects[index].sprite)
            {
                flagTooltip.gameObject.SetActive(true);
                switch (flag.flag) {
                case AnswerFlags.Artefact:
                    flagTooltip.text = "Choosing this answer will grant a rare item";
                    break;
                case AnswerFlags.Fight:
                    flagTooltip.text = "Choosing this answer will lead to combat";
                    break;
                case AnswerFlags.Home:
                    flagTooltip.text = "Choosing this answer will teleport you back to base";
                    break;
                case AnswerFlags.Next:
                    flagTooltip.text = "Choosing this answer you will continue your journey";
                    break;
                case AnswerFlags.Random:
                    flagTooltip.text = "Choosing this answer might lead you to different events";
                    break;
                case AnswerFlags.Resource:
                    flagTooltip.text = "Choosing this answer will grant you some resources";
                    break;
                case AnswerFlags.Scrap:
                    flagTooltip.text = "Choosing this answer will grant you some scrap";
                    break;
                case AnswerFlags.Knowledge:
                    flagTooltip.text = "Choosing this answer will grant you some knowledge";
                    break;
                case AnswerFlags.Quest:
                    flagTooltip.text = "Choose this answer for the main story line";
                    break;
                case AnswerFlags.Explore:
                    flagTooltip.text = "Explore this opportunity";
                    break;
                case AnswerFlags.Equip:
                    flagTooltip.text = "Choosing this answer will grant you an equipment";
                    break;
                case AnswerFlags.Lore:
                    flagTooltip.text = "Find out more about the world";
                    break;
                }
            }
        }
    }

    /// <summary>
    /// The index is not used; leaving any flag hides the single shared tooltip.
    /// </summary>
    public void OnExitFlag(int index)
    {
        flagTooltip.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the first entry's sprite for the flag, or null when none matches, which leaves the
    /// slot's image without a sprite.
    /// </summary>
    private Sprite GetSprite (AnswerFlags flag)
    {
        foreach(var img in flagImages)
        {
            if (img.flag == flag)
                return img.sprite;
        }
        return null;
    }

    public void OnClick()
    {
        if (_canUse)
        {
            // A fresh SpriteState replaces the whole state, so only disabledSprite is set. Once
            // this button is no longer interactable it shows chosenSprite, and the chosen answer
            // stays distinct from the others.
            SpriteState st = new SpriteState();
            st.disabledSprite = chosenSprite;        
            button.spriteState = st;            
            GetComponentInParent<AnswerPanel>().MarkAnswersInactive();
            // The label colour is set after the panel call. If MarkAnswersInactive recolours
            // labels, this answer still ends up with activatedTextColor.
            Label.color = activatedTextColor;
            node.OnCompleteNode();
        }        
    }
}
