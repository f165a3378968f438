-- The endings (same format as rows.sql and dialogs.sql): each ending's resource, which the ending hall
-- (EndingHall, entries 801-803) opens when the player holds it, and the dialogs of the endings' stops
-- (Scenery: EndingDialog, NewLineDialog, ReviewDialog, FinalDialog, HomeDialog). Their texts are the d90..d93 and
-- ending_* lines of Assets/Resources/locale.txt.
INSERT INTO item (id, type, external_id, name, description, weight, icon_path) VALUES
	(801, 1, 801, 'ending_801', 'ending_801_summary', 0, 'Icons/Endings/801'),
	(802, 1, 802, 'ending_802', 'ending_802_summary', 0, 'Icons/Endings/802'),
	(803, 1, 803, 'ending_803', 'ending_803_summary', 0, 'Icons/Endings/803');
INSERT INTO resource (id, invisible, special_item, special_type) VALUES
	(801, FALSE, TRUE, 2),
	(802, FALSE, TRUE, 2),
	(803, FALSE, TRUE, 2);

-- Dialog 90, an ending: a replica, the ending's resource, its screen (whose continue leads to the hall),
-- then the next-stop button (which autosaves the resource).
INSERT INTO dialog (id, description) VALUES (90, '<Dialog xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance"><Nodes>
<DialogNodeBase xsi:type="DialogNodeStart"><Id>0</Id><Targets><int>1</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeReplica"><Id>1</Id><Targets><int>2</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeAddItem"><Id>2</Id><Targets><int>3</int></Targets><Item><Type>Resource</Type><ItemId>801</ItemId><Count>1</Count></Item></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeInstantiate"><Id>3</Id><Targets><int>4</int></Targets><prefabPath>endingprefabs/ending801</prefabPath><playerParent>0</playerParent></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeNextNode"><Id>4</Id></DialogNodeBase>
</Nodes></Dialog>');

-- Dialog 91, the first stop of a new line: the chapter's title card, a replica, the next-stop button.
INSERT INTO dialog (id, description) VALUES (91, '<Dialog xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance"><Nodes>
<DialogNodeBase xsi:type="DialogNodeStart"><Id>0</Id><Targets><int>1</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeInstantiate"><Id>1</Id><Targets><int>2</int></Targets><prefabPath>journeyprefabs/chaptertitle</prefabPath><playerParent>0</playerParent></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeReplica"><Id>2</Id><Targets><int>3</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeNextNode"><Id>3</Id></DialogNodeBase>
</Nodes></Dialog>');

-- Dialog 92: a replica, the review window, the next-stop button.
INSERT INTO dialog (id, description) VALUES (92, '<Dialog xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance"><Nodes>
<DialogNodeBase xsi:type="DialogNodeStart"><Id>0</Id><Targets><int>1</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeReplica"><Id>1</Id><Targets><int>2</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeInstantiate"><Id>2</Id><Targets><int>3</int></Targets><prefabPath>journeyprefabs/reviewwindow</prefabPath><playerParent>0</playerParent></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeNextNode"><Id>3</Id></DialogNodeBase>
</Nodes></Dialog>');

-- Dialog 93, the final ending: a replica, its resource, the final cutscene (whose button shows the credits,
-- then leads to the hall), the next-stop button.
INSERT INTO dialog (id, description) VALUES (93, '<Dialog xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance"><Nodes>
<DialogNodeBase xsi:type="DialogNodeStart"><Id>0</Id><Targets><int>1</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeReplica"><Id>1</Id><Targets><int>2</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeAddItem"><Id>2</Id><Targets><int>3</int></Targets><Item><Type>Resource</Type><ItemId>802</ItemId><Count>1</Count></Item></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeInstantiate"><Id>3</Id><Targets><int>4</int></Targets><prefabPath>endingprefabs/endcutscene</prefabPath><playerParent>0</playerParent></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeNextNode"><Id>4</Id></DialogNodeBase>
</Nodes></Dialog>');

-- The four truths that the developer's grant (TestingFeatures: Left Ctrl and Backspace) gives with the fist.
INSERT INTO item (id, type, external_id, name, description, weight, icon_path) VALUES
	(475, 1, 475, 'res_truth_1', 'res_truth_desc', 0, 'Icons/Resources/truth1'),
	(476, 1, 476, 'res_truth_2', 'res_truth_desc', 0, 'Icons/Resources/truth2'),
	(477, 1, 477, 'res_truth_3', 'res_truth_desc', 0, 'Icons/Resources/truth3'),
	(478, 1, 478, 'res_truth_4', 'res_truth_desc', 0, 'Icons/Resources/truth4');
INSERT INTO resource (id, invisible, special_item, special_type) VALUES
	(475, FALSE, TRUE, 2),
	(476, FALSE, TRUE, 2),
	(477, FALSE, TRUE, 2),
	(478, FALSE, TRUE, 2);

-- Dialog 94, the new line's last stop: a replica, then home to the base.
INSERT INTO dialog (id, description) VALUES (94, '<Dialog xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance"><Nodes>
<DialogNodeBase xsi:type="DialogNodeStart"><Id>0</Id><Targets><int>1</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeReplica"><Id>1</Id><Targets><int>2</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeGoHome"><Id>2</Id></DialogNodeBase>
</Nodes></Dialog>');
