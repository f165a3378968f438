-- The base's rows (LobbyScene): the technology tree's recipes (reciepe_holder 3, the generator's bench),
-- a grenade and four more gadgets, so that the workbench's categories hold more than one page of gadget
-- recipes (with the journey's gadgets 601-605), a second passive effect of the same stat, and case 3,
-- which Inventory.TestAddBatteries grants. Same format as rows.sql.
INSERT INTO item (id, type, external_id, name, description, weight, icon_path) VALUES
	(20, 0, 43, 'eq_grenade', 'eq_grenade_desc', 1, 'Icons/Equipment/grenade'),
	(21, 1, 20, 'res_beacon', 'res_gadget_desc', 1, 'Icons/Resources/beacon'),
	(22, 1, 21, 'res_lens', 'res_gadget_desc', 1, 'Icons/Resources/lens'),
	(23, 1, 22, 'res_magnet', 'res_gadget_desc', 1, 'Icons/Resources/magnet'),
	(24, 1, 23, 'res_spring', 'res_gadget_desc', 1, 'Icons/Resources/spring');
INSERT INTO equip (id, cooldown, rechargable, max_uses, resource_cost, equip_type, effect_path, icon_path, graphics_path,
	charge_resource_id, charge_resource_cost) VALUES
	(43, 0, FALSE, 1, 0, 2, 'Effects/blast', 'Icons/Equipment/grenade', 'Weapons/grenade', 0, 0);
INSERT INTO equip_effect (equip_id, effect_id) VALUES (43, 3);
INSERT INTO resource (id, invisible, special_item, special_type) VALUES
	(20, FALSE, TRUE, 0), (21, FALSE, TRUE, 0), (22, FALSE, TRUE, 0), (23, FALSE, TRUE, 0);

INSERT INTO passive_effect (id, stat_id, delta, name, icon_path, description) VALUES
	(2, 0, 10, 'passive_hp_small', 'Icons/Passive/hp_small', 'passive_hp_small_desc');

-- The technology tree (holder 3): the gear opens the program and the grenade, the first passive effect
-- the second one and the improvement.
INSERT INTO reciepe (id, item_type, item_id, cost_knowledge, unlock_requirement, resource_set, reciepe_holder) VALUES
	(101, 3, 1, 5, '{}', 2, 3),
	(102, 4, 1, 5, '{101}', 4, 3),
	(103, 2, 1, 5, '{}', 5, 3),
	(104, 2, 2, 5, '{103}', 5, 3),
	(105, 9, 1, 10, '{103}', 6, 3),
	(106, 0, 43, 0, '{101}', 7, 0),
	(107, 0, 40, 0, '{}', 7, 0),
	(110, 1, 601, 0, '{}', 7, 0), (111, 1, 602, 0, '{}', 7, 0), (112, 1, 603, 0, '{}', 7, 0),
	(113, 1, 604, 0, '{}', 7, 0), (114, 1, 605, 0, '{}', 7, 0), (115, 1, 20, 0, '{}', 7, 0),
	(116, 1, 21, 0, '{}', 7, 0), (117, 1, 22, 0, '{}', 7, 0), (118, 1, 23, 0, '{}', 7, 0);

INSERT INTO cases (id, need_key, key_id, name, description, image_path) VALUES
	(3, FALSE, 0, 'case_supply', 'case_supply_desc', 'Icons/Cases/supply');
INSERT INTO case_items (case_id, item_type, item_id, min_count, max_count, chance) VALUES
	(3, 1, 10, 2, 4, 70), (3, 3, 1, 1, 1, 30);
