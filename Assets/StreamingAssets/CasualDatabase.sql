-- The game database that SQLiteManager reads: Assembly-CSharp.csproj builds CasualDatabase.db from this
-- schema and the rows in data/*.sql (the same rows that the content database holds, see ContentDatabase.sql).
-- Mono.Data.Sqlite converts by the declared type: BOOLEAN gives bool and INT gives Int32, as the readers
-- unbox them. Column order follows ContentDatabase.sql.
CREATE TABLE item (id INT PRIMARY KEY, type INT, external_id INT, name TEXT, description TEXT, weight INT, icon_path TEXT);
CREATE TABLE resource (id INT PRIMARY KEY, invisible BOOLEAN, special_item BOOLEAN, special_type INT);
CREATE TABLE equip (id INT PRIMARY KEY, cooldown INT, rechargable BOOLEAN, max_uses INT, resource_cost INT, equip_type INT,
	effect_path TEXT, icon_path TEXT, graphics_path TEXT, charge_resource_id INT, charge_resource_cost INT);
CREATE TABLE active_effect (id INT PRIMARY KEY, stat_id INT, delta INT, is_self BOOLEAN, duration INT, chance INT, name TEXT, icon_path TEXT);
CREATE TABLE equip_effect (equip_id INT, effect_id INT);
CREATE TABLE passive_effect (id INT PRIMARY KEY, stat_id INT, delta INT, name TEXT, icon_path TEXT, description TEXT);
CREATE TABLE resource_set (set_id INT, resource_id INT, count INT, is_equip BOOLEAN DEFAULT FALSE);
CREATE TABLE reciepe (id INT PRIMARY KEY, item_type INT, item_id INT, cost_knowledge INT, unlock_requirement TEXT, resource_set INT, reciepe_holder INT);
CREATE TABLE program (id INT PRIMARY KEY, out_resource_id INT, resource_to_craft INT, output_count INT, name TEXT, icon_path TEXT);
CREATE TABLE gear (id INT PRIMARY KEY, output_resource_id INT, min_output INT, max_output INT, time_to_gain INT, name TEXT, icon_path TEXT);
CREATE TABLE base_improvements (id INT PRIMARY KEY, parameter_id INT, delta INT, name TEXT, icon_path TEXT, description TEXT);
CREATE TABLE cases (id INT PRIMARY KEY, need_key BOOLEAN, key_id INT, name TEXT, description TEXT, image_path TEXT);
CREATE TABLE case_items (case_id INT, item_type INT, item_id INT, min_count INT, max_count INT, chance INT);
CREATE TABLE interactive_objects (id INT PRIMARY KEY, is_random BOOLEAN, requirement INT, name TEXT, bubble_text TEXT);
CREATE TABLE interactive_items (case_id INT, item_type INT, item_id INT, min_count INT, max_count INT, chance INT);
CREATE TABLE dialog (id INT PRIMARY KEY, description TEXT);
CREATE TABLE global_settings (id INT PRIMARY KEY, description TEXT);

-- Only here: LoadPostgresDump leaves this table alone, so what UpdateGameParameters stores outlives a copy.
CREATE TABLE game_parameter (id INT PRIMARY KEY, description TEXT);
INSERT INTO game_parameter (id, description) VALUES (1, '');
