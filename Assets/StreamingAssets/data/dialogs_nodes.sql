-- Dialogs that use every node type but the battle (see dialogs.sql for the form; booleans are 1 or 0).
-- Their texts are the d60..d68 lines of Assets/Resources/locale.txt.

-- The wound that dialog 61 deals (stat 1: HpCurrent).
INSERT INTO active_effect (id, stat_id, delta, is_self, duration, chance, name, icon_path) VALUES
	(60, 1, -30, TRUE, 1, 100, 'effect_wound', 'Icons/Effects/wound');

-- Dialog 60: the intro and its image, then a replica whose answers need a key, 50 scrap or 5 armor, or
-- give goodwill and lead to a replica with only "...", then the next-stop button.
INSERT INTO dialog (id, description) VALUES (60, '<Dialog xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance"><DialogImagePath>DialogImages/stranger</DialogImagePath><Nodes>
<DialogNodeBase xsi:type="DialogNodeStart"><Id>0</Id><Targets><int>1</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeReplica"><Id>1</Id><Targets><int>2</int><int>3</int><int>4</int><int>5</int></Targets><enemyAvatarPath>DialogImages/Avatars/stranger</enemyAvatarPath></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeAnswer"><Id>2</Id><Targets><int>6</int><int>7</int></Targets><NeedItems><ItemData><Type>Resource</Type><ItemId>13</ItemId><Count>1</Count></ItemData></NeedItems><artefact>1</artefact></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeAnswer"><Id>3</Id><Targets><int>6</int><int>7</int></Targets><NeedGold>50</NeedGold><scrap>1</scrap></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeAnswer"><Id>4</Id><Targets><int>6</int><int>7</int></Targets><NeedParametr><NeedUnitParametrs><Parametrs>Armor</Parametrs><Value>5</Value></NeedUnitParametrs></NeedParametr><fight>1</fight></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeAnswer"><Id>5</Id><Targets><int>7</int></Targets><characterReward>GOODWILL</characterReward><next>1</next><lore>1</lore></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeReplica"><Id>6</Id><Targets><int>8</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeReplica"><Id>7</Id><Targets><int>8</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeNextNode"><Id>8</Id></DialogNodeBase>
</Nodes></Dialog>');

-- Dialog 61: a rifle found, a medkit used up, 15 scrap, a wound, the bag hidden, a sand storm on the
-- traveller, on foot, the moves refilled, then dialog 62.
INSERT INTO dialog (id, description) VALUES (61, '<Dialog xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance"><Nodes>
<DialogNodeBase xsi:type="DialogNodeStart"><Id>0</Id><Targets><int>1</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeAddItem"><Id>1</Id><Targets><int>2</int></Targets><Item><Type>Equipment</Type><ItemId>41</ItemId><Count>1</Count></Item></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeAddItem"><Id>2</Id><Targets><int>3</int></Targets><Item><Type>Equipment</Type><ItemId>40</ItemId><Count>-1</Count></Item></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeAddGold"><Id>3</Id><Targets><int>4</int></Targets><Gold>15</Gold></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeAddEffect"><Id>4</Id><Targets><int>5</int></Targets><EffectId>60</EffectId></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeUI"><Id>5</Id><Targets><int>6</int></Targets><iface>inventory</iface><enable>0</enable></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeInstantiate"><Id>6</Id><Targets><int>7</int></Targets><prefabPath>journeyprefabs/sandstorm</prefabPath><playerParent>1</playerParent></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeSwitchJourneyMode"><Id>7</Id><Targets><int>8</int></Targets><mode>walker</mode><walkerScale>45</walkerScale></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeReestablishParametr"><Id>8</Id><Targets><int>9</int></Targets><Parametrses><UnitParametrs>MovesCurrent</UnitParametrs></Parametrses></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeStartNewDialog"><Id>9</Id><NewDialogId>62</NewDialogId></DialogNodeBase>
</Nodes></Dialog>');

-- Dialog 62: the desert scenery, a replica, the next-stop button.
INSERT INTO dialog (id, description) VALUES (62, '<Dialog xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance"><Nodes>
<DialogNodeBase xsi:type="DialogNodeStart"><Id>0</Id><Targets><int>1</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeSwitchParallax"><Id>1</Id><Targets><int>2</int></Targets><parallaxPrefab>journeyparallaxprefab/desertparallax</parallaxPrefab></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeReplica"><Id>2</Id><Targets><int>3</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeNextNode"><Id>3</Id></DialogNodeBase>
</Nodes></Dialog>');

-- Dialog 63: two medkits or not; 50 scrap or not; else a trail drawn 30 to 70.
INSERT INTO dialog (id, description) VALUES (63, '<Dialog xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance"><Nodes>
<DialogNodeBase xsi:type="DialogNodeStart"><Id>0</Id><Targets><int>1</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeHaveItem"><Id>1</Id><Targets><int>2</int><int>3</int></Targets><Item><Type>Equipment</Type><ItemId>40</ItemId><Count>2</Count></Item></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeHaveGold"><Id>2</Id><Targets><int>4</int><int>5</int></Targets><Gold>50</Gold></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeReplica"><Id>3</Id><Targets><int>8</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeReplica"><Id>4</Id><Targets><int>8</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeRandom"><Id>5</Id><Targets><int>6</int><int>7</int></Targets><Chances><float>30</float><float>70</float></Chances></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeReplica"><Id>6</Id><Targets><int>8</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeReplica"><Id>7</Id><Targets><int>8</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeNextNode"><Id>8</Id></DialogNodeBase>
</Nodes></Dialog>');

-- Dialog 64: a fork of two ways (the first open with insight held, the second with a key).
INSERT INTO dialog (id, description) VALUES (64, '<Dialog xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance"><Nodes>
<DialogNodeBase xsi:type="DialogNodeStart"><Id>0</Id><Targets><int>1</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeFork"><Id>1</Id><choiseList>
<ForkChoise><imgPath>Forks/canyon</imgPath><passedResID>174</passedResID><targetNodeID>2</targetNodeID></ForkChoise>
<ForkChoise><imgPath>Forks/ridge</imgPath><passedResID>13</passedResID><targetNodeID>3</targetNodeID></ForkChoise>
</choiseList></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeReplica"><Id>2</Id><Targets><int>4</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeReplica"><Id>3</Id><Targets><int>4</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeNextNode"><Id>4</Id></DialogNodeBase>
</Nodes></Dialog>');

-- Dialog 65: a lock of two steps, two tries: a battery (paid) on the left, then the right side.
INSERT INTO dialog (id, description) VALUES (65, '<Dialog xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance"><Nodes>
<DialogNodeBase xsi:type="DialogNodeStart"><Id>0</Id><Targets><int>1</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeMinigame"><Id>1</Id><Targets><int>2</int><int>3</int></Targets><tries>2</tries><stepList>
<MinigameStep><leftID>10</leftID><leftType>Resources</leftType><leftCount>1</leftCount><rightID>11</rightID><rightType>Resources</rightType><rightCount>0</rightCount><leftIsTrue>1</leftIsTrue></MinigameStep>
<MinigameStep><leftID>12</leftID><leftType>Resources</leftType><leftCount>0</leftCount><rightID>11</rightID><rightType>Resources</rightType><rightCount>0</rightCount><leftIsTrue>0</leftIsTrue></MinigameStep>
</stepList></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeReplica"><Id>2</Id><Targets><int>4</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeReplica"><Id>3</Id><Targets><int>4</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeNextNode"><Id>4</Id></DialogNodeBase>
</Nodes></Dialog>');

-- Dialog 66: a case of two batteries and a medkit, then a case of one to three drawn items.
INSERT INTO dialog (id, description) VALUES (66, '<Dialog xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance"><Nodes>
<DialogNodeBase xsi:type="DialogNodeStart"><Id>0</Id><Targets><int>1</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeOpenCase"><Id>1</Id><Targets><int>2</int></Targets><Items><ItemData><Type>Resource</Type><ItemId>10</ItemId><Count>2</Count></ItemData><ItemData><Type>Equipment</Type><ItemId>40</ItemId><Count>1</Count></ItemData></Items></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeOpenCase"><Id>2</Id><Targets><int>3</int></Targets><isRandom>1</isRandom><minItems>1</minItems><maxItems>3</maxItems></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeNextNode"><Id>3</Id></DialogNodeBase>
</Nodes></Dialog>');

-- Dialog 67: a trophy of text, a rifle to take, the box case to take home.
INSERT INTO dialog (id, description) VALUES (67, '<Dialog xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance"><Nodes>
<DialogNodeBase xsi:type="DialogNodeStart"><Id>0</Id><Targets><int>1</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeTrophy"><Id>1</Id><Targets><int>2</int></Targets><trophyImagePath>Trophies/idol</trophyImagePath></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeTrophy"><Id>2</Id><Targets><int>3</int></Targets><isItem>1</isItem><Item><Type>Equipment</Type><ItemId>41</ItemId><Count>1</Count></Item></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeCase"><Id>3</Id><Targets><int>4</int></Targets><caseID>2</caseID></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeNextNode"><Id>4</Id></DialogNodeBase>
</Nodes></Dialog>');

-- Dialog 68: a replica whose answers leave: a final replica, moving on at once, back to the last
-- point, the end, home.
INSERT INTO dialog (id, description) VALUES (68, '<Dialog xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance"><Nodes>
<DialogNodeBase xsi:type="DialogNodeStart"><Id>0</Id><Targets><int>1</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeReplica"><Id>1</Id><Targets><int>2</int><int>3</int><int>4</int><int>5</int><int>6</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeAnswer"><Id>2</Id><Targets><int>7</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeAnswer"><Id>3</Id><Targets><int>8</int></Targets><next>1</next></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeAnswer"><Id>4</Id><Targets><int>9</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeAnswer"><Id>5</Id><Targets><int>10</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeAnswer"><Id>6</Id><Targets><int>11</int></Targets><home>1</home></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeNextNode"><Id>7</Id></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeNextNode"><Id>8</Id><moveInstantly>1</moveInstantly></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeRevertToLastPoint"><Id>9</Id></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeEnd"><Id>10</Id></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeGoHome"><Id>11</Id></DialogNodeBase>
</Nodes></Dialog>');
