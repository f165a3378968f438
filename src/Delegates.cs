/*
 * Declares callback signatures: three pass a sender plus an argument object, and the selection
 * callbacks pass nothing, an item or a save name.
 */
using UnityEngine;

public delegate void OnItemChange(object objectSender, ItemChangeEventArgs args);

public delegate void OnScrapChanged(object sender, ScrapArgs  args);

public delegate void OnSelect();

public delegate void OnSelectAnswer();

public delegate void OnSelectItem(ItemData item);

public delegate void OnSelectSave(string saveName);

public delegate void OnScrapCountChanged(object sender, ScrapCountArgs args);
