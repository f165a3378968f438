/*
 * Swaps the weapon image on a Spine skeleton. The sprite loaded from Resources becomes a region
 * attachment placed in the "weapon" slot, or in "weapon2" for bazookas.
 */
using Spine;
using Spine.Unity;
using Spine.Unity.Modules;
using UnityEngine;

public class WeaponAttacher : MonoBehaviour
{
	private SpriteAttacher attacher;

	private SpriteAttachmentLoader loader;

	private RegionAttachment attachment;

	private Sprite sprite;

	private string slot;

	private void Start()
	{
		attacher = GetComponent<SpriteAttacher>();
	}

	public void ReplaceSprite(string path, bool isBazooka = false)
	{
		sprite = Resources.Load<Sprite>(path);
		slot = isBazooka ? "weapon2" : "weapon";
		SkeletonRenderer skeletonRenderer = GetComponent<SkeletonRenderer>();
		loader = new SpriteAttachmentLoader(sprite, Shader.Find("Sprites/Default"));
		attachment = loader.NewRegionAttachment(null, sprite.name, string.Empty);
		// Only this slot's attachment changes; other slots keep theirs.
		skeletonRenderer.skeleton.FindSlot(slot).Attachment = attachment;
	}
}
