/*
 * Unit tests for SaveController's travel bag and for the PlayerSaveInfo copy constructor, using a
 * bare component and no scene.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SaveControllerTests : TestEngine
{
	[Fact]
	public void TravelItemsStackByIdAndTypeAndLeaveWhenEmptied()
	{
		var save = new GameObject("SaveController").AddComponent<SaveController>();
		save.CurrentInfo = new PlayerSaveInfo();
		save.CurrentInfo.TravelItems = new List<ItemData>();

		// Items stack only when both ItemId and Type match: the two Resource entries merge to 2 +
		// 3 = 5, while the Equipment entry with the same id stays separate.
		save.AddTravelItem(new ItemData { ItemId = 7, Type = Item.ItemType.Resource, Count = 2 });
		save.AddTravelItem(new ItemData { ItemId = 7, Type = Item.ItemType.Resource, Count = 3 });
		save.AddTravelItem(new ItemData { ItemId = 7, Type = Item.ItemType.Equipment, Count = 1 });

		List<ItemData> bag = save.GetTravelItems();
		Assert.Equal(2, bag.Count);
		Assert.Equal(5, bag[0].Count);
		Assert.Equal(Item.ItemType.Equipment, bag[1].Type);

		// Retrieval takes from a stack that holds enough, and an emptied stack leaves the bag.
		Assert.False(save.RetrieveTravelItem(new ItemData { ItemId = 7, Type = Item.ItemType.Resource, Count = 6 }));
		Assert.True(save.RetrieveTravelItem(new ItemData { ItemId = 7, Type = Item.ItemType.Resource, Count = 5 }));
		// bag is the same list GetTravelItems returned above, so the removal shows in it.
		Assert.Single(bag);
		Assert.Equal(Item.ItemType.Equipment, bag[0].Type);
	}

	[Fact]
	public void ACopyOfASaveSharesItsMapCasesAndBase()
	{
		var info = new PlayerSaveInfo();
		// The copy constructor shares these members by reference, so changes made through the copy
		// also show in the original.
		var copy = new PlayerSaveInfo(info);
		Assert.Same(info.MapNodes, copy.MapNodes);
		Assert.Same(info.cases, copy.cases);
		Assert.Same(info.interactiveObjects, copy.interactiveObjects);
		Assert.Same(info.baseState, copy.baseState);
	}
}
