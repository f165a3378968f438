-- The shipped game data, loaded into both databases (SQLite: CasualDatabase.db; PostgreSQL: the content
-- database). Plain SQL that both accept: TRUE/FALSE for booleans, no uppercase "SET" and no "true"/"false"
-- inside texts (PostgreManager.CreateDump drops lines with SET and rewrites true/false as 1/0).
-- Names and descriptions are keys of Assets/Resources/locale.txt. Ids that the code names: resources 172,
-- 174, 175 (personality), 513 (review reward), 514 (ending); equipment 38 (default weapon), 142 (fist).

-- Resources: an item row of type 1 whose external_id is the resource id.
INSERT INTO item (id, type, external_id, name, description, weight, icon_path) VALUES
	(1, 1, 10, 'res_battery', 'res_battery_desc', 1, 'Icons/Resources/battery'),
	(2, 1, 11, 'res_metal', 'res_metal_desc', 1, 'Icons/Resources/metal'),
	(3, 1, 12, 'res_chip', 'res_chip_desc', 1, 'Icons/Resources/chip'),
	(4, 1, 13, 'res_key', 'res_key_desc', 1, 'Icons/Resources/key'),
	(5, 1, 172, 'res_resolve', 'res_resolve_desc', 0, 'Icons/Resources/resolve'),
	(6, 1, 174, 'res_insight', 'res_insight_desc', 0, 'Icons/Resources/insight'),
	(7, 1, 175, 'res_goodwill', 'res_goodwill_desc', 0, 'Icons/Resources/goodwill'),
	(8, 1, 513, 'res_thanks', 'res_thanks_desc', 0, 'Icons/Resources/thanks'),
	(9, 1, 514, 'res_memory', 'res_memory_desc', 0, 'Icons/Resources/memory');
-- special_type: 0 gadget, 1 character, 2 artefact, 3 equipmentmod.
INSERT INTO resource (id, invisible, special_item, special_type) VALUES
	(10, FALSE, FALSE, 0),
	(11, FALSE, FALSE, 0),
	(12, FALSE, FALSE, 0),
	(13, FALSE, FALSE, 0),
	(172, FALSE, TRUE, 1),
	(174, FALSE, TRUE, 1),
	(175, FALSE, TRUE, 1),
	(513, FALSE, TRUE, 2),
	(514, FALSE, TRUE, 2);

-- Equipment: an item row of type 0 whose external_id is the equip id.
-- equip_type: 0 staff, 1 pistol, 2 grenade, 3 heal, 4 rifle, 5 fisting.
INSERT INTO item (id, type, external_id, name, description, weight, icon_path) VALUES
	(10, 0, 38, 'eq_pistol', 'eq_pistol_desc', 2, 'Icons/Equipment/pistol'),
	(11, 0, 40, 'eq_medkit', 'eq_medkit_desc', 1, 'Icons/Equipment/medkit'),
	(12, 0, 41, 'eq_rifle', 'eq_rifle_desc', 3, 'Icons/Equipment/rifle'),
	(13, 0, 142, 'eq_fist', 'eq_fist_desc', 0, 'Icons/Equipment/fist');
INSERT INTO equip (id, cooldown, rechargable, max_uses, resource_cost, equip_type, effect_path, icon_path, graphics_path,
	charge_resource_id, charge_resource_cost) VALUES
	(38, 0, FALSE, 0, 0, 1, 'Effects/shot', 'Icons/Equipment/pistol', 'Weapons/pistol', 0, 0),
	(40, 0, FALSE, 0, 0, 3, 'Effects/heal', 'Icons/Equipment/medkit', 'Weapons/medkit', 0, 0),
	(41, 2, TRUE, 3, 0, 4, 'Effects/shot', 'Icons/Equipment/rifle', 'Weapons/rifle', 10, 1),
	(142, 0, FALSE, 0, 0, 5, 'Effects/punch', 'Icons/Equipment/fist', 'Weapons/fist', 0, 0);

-- stat_id (UnitParametrs): 0 HpMax, 1 HpCurrent, 2 Damage (fire), 3 Armor, 4 WeightMax, 6 MovesMax,
-- 9 ScramCurrent (scrap), 10 StunTime, 11 Shield, 12 DamageArmor, 13 DamageShield, 14 DamageNeutral.
INSERT INTO active_effect (id, stat_id, delta, is_self, duration, chance, name, icon_path) VALUES
	(1, 14, 10, FALSE, 0, 100, 'effect_shot', 'Icons/Effects/shot'),
	(2, 1, 30, TRUE, 1, 100, 'effect_heal', 'Icons/Effects/heal'),
	(3, 2, 5, FALSE, 3, 100, 'effect_burn', 'Icons/Effects/burn'),
	(4, 10, 1, FALSE, 2, 50, 'effect_stun', 'Icons/Effects/stun');
INSERT INTO equip_effect (equip_id, effect_id) VALUES (38, 1), (40, 2), (41, 1), (41, 3), (142, 1), (142, 4);

INSERT INTO passive_effect (id, stat_id, delta, name, icon_path, description) VALUES
	(1, 0, 20, 'passive_hp_bonus', 'Icons/Passive/hp_bonus', 'passive_hp_bonus_desc');

-- base_improvements.parameter_id (BaseImprovementType): 0 MaxKnowledge, 1 MaxWorkersCount, 2 MaxScrap.
INSERT INTO base_improvements (id, parameter_id, delta, name, icon_path, description) VALUES
	(1, 0, 50, 'improvement_library', 'Icons/Improvements/library', 'improvement_library_desc');

INSERT INTO gear (id, output_resource_id, min_output, max_output, time_to_gain, name, icon_path) VALUES
	(1, 11, 1, 3, 10, 'gear_sieve', 'Icons/Gears/sieve');

-- A program turns its cost set (resource_to_craft) into output_count of out_resource_id.
INSERT INTO program (id, out_resource_id, resource_to_craft, output_count, name, icon_path) VALUES
	(1, 12, 3, 1, 'program_chip', 'Icons/Programs/chip');

-- Cost sets: resource_id is a resource id, or an equip id where is_equip.
INSERT INTO resource_set (set_id, resource_id, count, is_equip) VALUES
	(1, 11, 3, FALSE), (1, 12, 1, FALSE),
	(2, 11, 2, FALSE),
	(3, 11, 2, FALSE),
	(4, 12, 1, FALSE),
	(5, 10, 2, FALSE),
	(6, 11, 5, FALSE), (6, 38, 1, TRUE),
	(7, 11, 1, FALSE);

-- item_type (DataType): 0 Equipment, 1 Resources, 2 PassiveEffect, 3 Gear, 4 Program, 9 BaseImprovement.
-- reciepe_holder: 0 Workbrench, 1 DroidBay, 3 Generator. unlock_requirement lists recipe ids.
INSERT INTO reciepe (id, item_type, item_id, cost_knowledge, unlock_requirement, resource_set, reciepe_holder) VALUES
	(1, 0, 41, 10, '{}', 1, 0),
	(2, 3, 1, 5, '{}', 2, 0),
	(3, 4, 1, 5, '{}', 4, 0),
	(4, 2, 1, 15, '{1}', 5, 0),
	(5, 9, 1, 20, '{1,2}', 6, 0),
	(6, 0, 40, 0, '{}', 7, 1);

-- item_type in case and interactive items is a DataType (0 Equipment, 1 Resources); chance is in percent.
INSERT INTO cases (id, need_key, key_id, name, description, image_path) VALUES
	(1, TRUE, 13, 'case_locked', 'case_locked_desc', 'Icons/Cases/locked'),
	(2, FALSE, 0, 'case_box', 'case_box_desc', 'Icons/Cases/box');
INSERT INTO case_items (case_id, item_type, item_id, min_count, max_count, chance) VALUES
	(1, 0, 40, 1, 1, 40), (1, 1, 10, 1, 3, 60),
	(2, 1, 11, 1, 2, 100);

-- A random object gives one weighted drop (requirement: the key resource it takes); two items or more
-- without is_random offer a choice of the first two; none gives only its text.
INSERT INTO interactive_objects (id, is_random, requirement, name, bubble_text) VALUES
	(1, TRUE, 13, 'io_chest', 'io_chest_text'),
	(2, FALSE, 0, 'io_crossroads', 'io_crossroads_text'),
	(3, FALSE, 0, 'io_sign', 'io_sign_text');
INSERT INTO interactive_items (case_id, item_type, item_id, min_count, max_count, chance) VALUES
	(1, 1, 10, 1, 2, 50), (1, 0, 40, 1, 1, 50),
	(2, 0, 40, 1, 1, 100), (2, 1, 10, 2, 2, 100);

-- Row 1: the global map (GlobalMapNew), its main branch first. Row 2: the new-game template
-- (GlobalGameSettings): the player's starting stats and travel items, and the default weapon.
INSERT INTO global_settings (id, description) VALUES
	(1, '<GlobalMapNew xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance"><branchList><Branch><nodeList>
<MapNode><Id>0</Id><NodeName>node_camp</NodeName><dialogID>1</dialogID><isSave>true</isSave><forwardNode>1</forwardNode></MapNode>
<MapNode><Id>1</Id><NodeName>node_dunes</NodeName><dialogID>1</dialogID><forwardNode>2</forwardNode></MapNode>
<MapNode><Id>2</Id><NodeName>node_ruins</NodeName><dialogID>1</dialogID><isSave>true</isSave></MapNode>
</nodeList></Branch></branchList><lastID>3</lastID></GlobalMapNew>'),
	(2, '<GlobalGameSettings xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance"><Player><UnitParametrs>
<SaveUnitParametrs><Parametrs>HpMax</Parametrs><Value>100</Value></SaveUnitParametrs>
<SaveUnitParametrs><Parametrs>HpCurrent</Parametrs><Value>100</Value></SaveUnitParametrs>
<SaveUnitParametrs><Parametrs>Damage</Parametrs><Value>1</Value></SaveUnitParametrs>
<SaveUnitParametrs><Parametrs>Armor</Parametrs><Value>0</Value></SaveUnitParametrs>
<SaveUnitParametrs><Parametrs>Shield</Parametrs><Value>0</Value></SaveUnitParametrs>
<SaveUnitParametrs><Parametrs>WeightMax</Parametrs><Value>30</Value></SaveUnitParametrs>
<SaveUnitParametrs><Parametrs>MovesMax</Parametrs><Value>10</Value></SaveUnitParametrs>
<SaveUnitParametrs><Parametrs>ScramMax</Parametrs><Value>100</Value></SaveUnitParametrs>
<SaveUnitParametrs><Parametrs>ScramCurrent</Parametrs><Value>10</Value></SaveUnitParametrs>
</UnitParametrs><TravelItems>
<ItemData><Type>Equipment</Type><ItemId>40</ItemId><Count>2</Count></ItemData>
</TravelItems></Player><DefaultWeapon>38</DefaultWeapon><DefaultStartNode>0</DefaultStartNode></GlobalGameSettings>');

-- Journey (the map): gadgets, special items that the bag lists with the equipment (enough to fill a
-- second page of it).
INSERT INTO item (id, type, external_id, name, description, weight, icon_path) VALUES
	(601, 1, 601, 'res_lamp', 'res_lamp_desc', 0, 'Icons/Resources/lamp'),
	(602, 1, 602, 'res_compass', 'res_compass_desc', 0, 'Icons/Resources/compass'),
	(603, 1, 603, 'res_radio', 'res_radio_desc', 0, 'Icons/Resources/radio'),
	(604, 1, 604, 'res_scanner', 'res_scanner_desc', 0, 'Icons/Resources/scanner'),
	(605, 1, 605, 'res_flask', 'res_flask_desc', 0, 'Icons/Resources/flask');
INSERT INTO resource (id, invisible, special_item, special_type) VALUES
	(601, FALSE, TRUE, 0),
	(602, FALSE, TRUE, 0),
	(603, FALSE, TRUE, 0),
	(604, FALSE, TRUE, 0),
	(605, FALSE, TRUE, 0);
