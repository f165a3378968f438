-- The content database that PostgreManager edits (PostgreSQL; the database is named StarStoryEn, the name
-- that the program sets). The same tables as CasualDatabase.sql, in the same column order, with defaults so
-- that a new row reads back, and the functions that PostgreManager calls by name. New ids are the largest
-- id plus one. The rows are in data/*.sql; PostgreManager.CreateDump (db_dump.bat) copies them back out.
CREATE TABLE item (id INT PRIMARY KEY, type INT NOT NULL DEFAULT 0, external_id INT NOT NULL DEFAULT 0,
	name TEXT NOT NULL DEFAULT '', description TEXT NOT NULL DEFAULT '', weight INT NOT NULL DEFAULT 0,
	icon_path TEXT NOT NULL DEFAULT '');
CREATE TABLE resource (id INT PRIMARY KEY, invisible BOOLEAN NOT NULL DEFAULT FALSE,
	special_item BOOLEAN NOT NULL DEFAULT FALSE, special_type INT NOT NULL DEFAULT 0);
CREATE TABLE equip (id INT PRIMARY KEY, cooldown INT NOT NULL DEFAULT 0, rechargable BOOLEAN NOT NULL DEFAULT FALSE,
	max_uses INT NOT NULL DEFAULT 0, resource_cost INT NOT NULL DEFAULT 0, equip_type INT NOT NULL DEFAULT 0,
	effect_path TEXT NOT NULL DEFAULT '', icon_path TEXT NOT NULL DEFAULT '', graphics_path TEXT NOT NULL DEFAULT '',
	charge_resource_id INT NOT NULL DEFAULT 0, charge_resource_cost INT NOT NULL DEFAULT 0);
CREATE TABLE active_effect (id INT PRIMARY KEY, stat_id INT NOT NULL DEFAULT 0, delta INT NOT NULL DEFAULT 0,
	is_self BOOLEAN NOT NULL DEFAULT FALSE, duration INT NOT NULL DEFAULT 0, chance INT NOT NULL DEFAULT 0,
	name TEXT NOT NULL DEFAULT '', icon_path TEXT NOT NULL DEFAULT '');
CREATE TABLE equip_effect (equip_id INT NOT NULL, effect_id INT NOT NULL);
CREATE TABLE passive_effect (id INT PRIMARY KEY, stat_id INT NOT NULL DEFAULT 0, delta INT NOT NULL DEFAULT 0,
	name TEXT NOT NULL DEFAULT '', icon_path TEXT NOT NULL DEFAULT '', description TEXT NOT NULL DEFAULT '');
CREATE TABLE resource_set (set_id INT NOT NULL, resource_id INT NOT NULL, count INT NOT NULL DEFAULT 0,
	is_equip BOOLEAN NOT NULL DEFAULT FALSE);
CREATE TABLE reciepe (id INT PRIMARY KEY, item_type INT NOT NULL DEFAULT 0, item_id INT NOT NULL DEFAULT 0,
	cost_knowledge INT NOT NULL DEFAULT 0, unlock_requirement TEXT NOT NULL DEFAULT '{}',
	resource_set INT NOT NULL DEFAULT 0, reciepe_holder INT NOT NULL DEFAULT 0);
CREATE TABLE program (id INT PRIMARY KEY, out_resource_id INT NOT NULL DEFAULT 0, resource_to_craft INT NOT NULL DEFAULT 0,
	output_count INT NOT NULL DEFAULT 0, name TEXT NOT NULL DEFAULT '', icon_path TEXT NOT NULL DEFAULT '');
CREATE TABLE gear (id INT PRIMARY KEY, output_resource_id INT NOT NULL DEFAULT 0, min_output INT NOT NULL DEFAULT 0,
	max_output INT NOT NULL DEFAULT 0, time_to_gain INT NOT NULL DEFAULT 0, name TEXT NOT NULL DEFAULT '',
	icon_path TEXT NOT NULL DEFAULT '');
CREATE TABLE base_improvements (id INT PRIMARY KEY, parameter_id INT NOT NULL DEFAULT 0, delta INT NOT NULL DEFAULT 0,
	name TEXT NOT NULL DEFAULT '', icon_path TEXT NOT NULL DEFAULT '', description TEXT NOT NULL DEFAULT '');
CREATE TABLE cases (id INT PRIMARY KEY, need_key BOOLEAN NOT NULL DEFAULT FALSE, key_id INT NOT NULL DEFAULT 0,
	name TEXT NOT NULL DEFAULT '', description TEXT NOT NULL DEFAULT '', image_path TEXT NOT NULL DEFAULT '');
CREATE TABLE case_items (case_id INT NOT NULL, item_type INT NOT NULL DEFAULT 0, item_id INT NOT NULL DEFAULT 0,
	min_count INT NOT NULL DEFAULT 0, max_count INT NOT NULL DEFAULT 0, chance INT NOT NULL DEFAULT 0);
CREATE TABLE interactive_objects (id INT PRIMARY KEY, is_random BOOLEAN NOT NULL DEFAULT FALSE,
	requirement INT NOT NULL DEFAULT 0, name TEXT NOT NULL DEFAULT '', bubble_text TEXT NOT NULL DEFAULT '');
CREATE TABLE interactive_items (case_id INT NOT NULL, item_type INT NOT NULL DEFAULT 0, item_id INT NOT NULL DEFAULT 0,
	min_count INT NOT NULL DEFAULT 0, max_count INT NOT NULL DEFAULT 0, chance INT NOT NULL DEFAULT 0);
CREATE TABLE dialog (id INT PRIMARY KEY, description TEXT NOT NULL DEFAULT '<Dialog><Nodes /></Dialog>');
CREATE TABLE global_settings (id INT PRIMARY KEY, description TEXT NOT NULL DEFAULT '');

-- A resource and a piece of equipment are each an item row (type 1 and 0) whose external_id is the id of
-- their resource or equip row; the functions return that id.
CREATE FUNCTION add_resource() RETURNS INT LANGUAGE plpgsql AS $$
DECLARE new_id INT := (SELECT coalesce(max(id), 0) + 1 FROM resource);
BEGIN
	INSERT INTO resource (id) VALUES (new_id);
	INSERT INTO item (id, type, external_id) VALUES ((SELECT coalesce(max(id), 0) + 1 FROM item), 1, new_id);
	RETURN new_id;
END $$;

CREATE FUNCTION add_equipment() RETURNS INT LANGUAGE plpgsql AS $$
DECLARE new_id INT := (SELECT coalesce(max(id), 0) + 1 FROM equip);
BEGIN
	INSERT INTO equip (id) VALUES (new_id);
	INSERT INTO item (id, type, external_id) VALUES ((SELECT coalesce(max(id), 0) + 1 FROM item), 0, new_id);
	RETURN new_id;
END $$;

-- Recipes and programs get a cost set of their own, numbered after every set in use.
CREATE FUNCTION new_set_id() RETURNS INT LANGUAGE sql AS $$
	SELECT coalesce(max(id), 0) + 1 FROM (SELECT set_id AS id FROM resource_set UNION ALL SELECT resource_set FROM reciepe
		UNION ALL SELECT resource_to_craft FROM program) AS sets;
$$;

CREATE FUNCTION add_reciepe() RETURNS INT LANGUAGE sql AS $$
	INSERT INTO reciepe (id, resource_set) VALUES ((SELECT coalesce(max(id), 0) + 1 FROM reciepe), new_set_id()) RETURNING id;
$$;

CREATE FUNCTION add_program() RETURNS INT LANGUAGE sql AS $$
	INSERT INTO program (id, resource_to_craft) VALUES ((SELECT coalesce(max(id), 0) + 1 FROM program), new_set_id()) RETURNING id;
$$;

CREATE FUNCTION add_gear() RETURNS INT LANGUAGE sql AS $$
	INSERT INTO gear (id) VALUES ((SELECT coalesce(max(id), 0) + 1 FROM gear)) RETURNING id;
$$;

CREATE FUNCTION add_case() RETURNS INT LANGUAGE sql AS $$
	INSERT INTO cases (id) VALUES ((SELECT coalesce(max(id), 0) + 1 FROM cases)) RETURNING id;
$$;

CREATE FUNCTION add_interactive_object() RETURNS INT LANGUAGE sql AS $$
	INSERT INTO interactive_objects (id) VALUES ((SELECT coalesce(max(id), 0) + 1 FROM interactive_objects)) RETURNING id;
$$;

CREATE FUNCTION add_base_improvement() RETURNS INT LANGUAGE sql AS $$
	INSERT INTO base_improvements (id) VALUES ((SELECT coalesce(max(id), 0) + 1 FROM base_improvements)) RETURNING id;
$$;

CREATE FUNCTION add_passive_effect() RETURNS INT LANGUAGE sql AS $$
	INSERT INTO passive_effect (id) VALUES ((SELECT coalesce(max(id), 0) + 1 FROM passive_effect)) RETURNING id;
$$;

CREATE FUNCTION add_active_effect() RETURNS INT LANGUAGE sql AS $$
	INSERT INTO active_effect (id) VALUES ((SELECT coalesce(max(id), 0) + 1 FROM active_effect)) RETURNING id;
$$;

CREATE FUNCTION add_dialog() RETURNS INT LANGUAGE sql AS $$
	INSERT INTO dialog (id) VALUES ((SELECT coalesce(max(id), 0) + 1 FROM dialog)) RETURNING id;
$$;

CREATE FUNCTION add_resource_to_set(p_set INT, p_resource INT, p_count INT) RETURNS INT LANGUAGE sql AS $$
	INSERT INTO resource_set (set_id, resource_id, count) VALUES (p_set, p_resource, p_count) RETURNING set_id;
$$;

CREATE FUNCTION delete_resource_from_set(p_set INT, p_resource INT) RETURNS VOID LANGUAGE sql AS $$
	DELETE FROM resource_set WHERE set_id = p_set AND resource_id = p_resource;
$$;

CREATE FUNCTION delete_resource(p_id INT) RETURNS VOID LANGUAGE sql AS $$
	DELETE FROM item WHERE external_id = p_id AND type = 1;
	DELETE FROM resource WHERE id = p_id;
$$;

CREATE FUNCTION delete_equip(p_id INT) RETURNS VOID LANGUAGE sql AS $$
	DELETE FROM item WHERE external_id = p_id AND type = 0;
	DELETE FROM equip_effect WHERE equip_id = p_id;
	DELETE FROM equip WHERE id = p_id;
$$;

CREATE FUNCTION delete_reciepe(p_id INT) RETURNS VOID LANGUAGE sql AS $$
	DELETE FROM resource_set WHERE set_id = (SELECT resource_set FROM reciepe WHERE id = p_id);
	DELETE FROM reciepe WHERE id = p_id;
$$;

CREATE FUNCTION delete_program(p_id INT) RETURNS VOID LANGUAGE sql AS $$
	DELETE FROM resource_set WHERE set_id = (SELECT resource_to_craft FROM program WHERE id = p_id);
	DELETE FROM program WHERE id = p_id;
$$;

CREATE FUNCTION delete_gear(p_id INT) RETURNS VOID LANGUAGE sql AS $$
	DELETE FROM gear WHERE id = p_id;
$$;

CREATE FUNCTION delete_case(p_id INT) RETURNS VOID LANGUAGE sql AS $$
	DELETE FROM case_items WHERE case_id = p_id;
	DELETE FROM cases WHERE id = p_id;
$$;

CREATE FUNCTION delete_interactive(p_id INT) RETURNS VOID LANGUAGE sql AS $$
	DELETE FROM interactive_items WHERE case_id = p_id;
	DELETE FROM interactive_objects WHERE id = p_id;
$$;

CREATE FUNCTION delete_base_improvement(p_id INT) RETURNS VOID LANGUAGE sql AS $$
	DELETE FROM base_improvements WHERE id = p_id;
$$;

CREATE FUNCTION delete_passive_effect(p_id INT) RETURNS VOID LANGUAGE sql AS $$
	DELETE FROM passive_effect WHERE id = p_id;
$$;

CREATE FUNCTION delete_active_effect(p_id INT) RETURNS VOID LANGUAGE sql AS $$
	DELETE FROM equip_effect WHERE effect_id = p_id;
	DELETE FROM active_effect WHERE id = p_id;
$$;
