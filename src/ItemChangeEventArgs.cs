using System;

/// <summary>
/// Which item moved in or out of an inventory, and how many of it.
/// </summary>
public class ItemChangeEventArgs : EventArgs
{
	public Item item;
	public int count;

	public ItemChangeEventArgs(Item it, int cnt)
	{
		item = it;
		count = cnt;
	}
}
