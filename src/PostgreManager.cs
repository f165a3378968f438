/*
 * Reads, writes and deletes game content rows in a PostgreSQL database through Npgsql, and can
 * export that database to a SQL script by running a batch file. Each database method builds a new
 * connection from the current connection properties, opens it, runs its commands and closes it, so
 * nothing stays open between calls. Add methods call server functions that return a new id. Update
 * methods rewrite one entity and replace its child rows by deleting and reinserting them. Get
 * methods map rows by column onto game objects and fill child lists through further queries, and
 * Remove methods delete by id. In the Get methods, errors while reading rows are logged and give a
 * null result, while errors from opening the connection or executing the command reach the caller.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

/// <summary>
/// No field holds a connection, command or reader, so the property values at the moment a method
/// runs decide which server and database that call reaches.
/// </summary>
public class PostgreManager
{
	public string Server { get; set; } = FromEnvironment("PGHOST", "127.0.0.1");
	/// <summary>
	/// The initializer runs for every constructor, so a non-numeric PGPORT makes int.Parse throw
	/// FormatException while any instance is created, including through the five-argument
	/// constructor.
	/// </summary>
	public int Port { get; set; } = int.Parse(FromEnvironment("PGPORT", "5432"));
	public string Username { get; set; } = FromEnvironment("PGUSER", "postgres");
	public string Password { get; set; } = FromEnvironment("PGPASSWORD", "");
	/// <summary>
	/// There is no initializer here; each constructor assigns Database itself.
	/// </summary>
	public string Database { get; set; }

	/// <summary>
	/// Queries go to this instance's Server, Port, Username, Password and Database. The five-argument
	/// constructor sets them all; the others take the first four from the standard PGHOST, PGPORT,
	/// PGUSER and PGPASSWORD environment (127.0.0.1, 5432, postgres and none when unset). Calling
	/// SetDBName redirects every later call.
	/// </summary>
	private string connectionString { get { return String.Format("Server={0};Port={1};User Id={2};Password={3};Database={4};Encoding=UTF8", Server, Port, Username, Password, Database); } }

	/// <summary>
	/// A variable that is missing or set but empty both give the fallback, so PGHOST set to nothing
	/// still yields 127.0.0.1.
	/// </summary>
	static string FromEnvironment(string name, string unset)
	{
		string value = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(value) ? unset : value;
	}

	public PostgreManager()
	{
		// Only the database name is fixed here; host, port, user and password keep their
		// environment-derived values.
		Database = "StarStoryEn";
	}

	public PostgreManager(string dbName)
	{	
		Database = dbName;

		// This only logs the name; no connection is opened until a query method runs.
		Debug.Log("Connecting to " + Database);
	}

	public PostgreManager(string _server, int _port, string _username, string _passwd, string _database)
	{
		// Property initializers have already read the environment before this body runs, so these
		// assignments replace those values.
		Server = _server;
		Port = _port;
		Username = _username;
		Password = _passwd;
		Database = _database;
	}

	public void SetDBName(string dbName)
	{
		Database = dbName;
	}

	public void ClearAndReplace()
	{
		// Always throws, whatever the state of the instance, and performs no database work.
		throw new Exception("ClearAndReplace was called from PostgreContentManager");
	}

	public static string CreateDump()
	{
		// Static, so it ignores the instance connection settings; the batch script in
		// StreamingAssets is expected to write pg_db_temp.sql into the same folder.
		string path = Application.dataPath + "/StreamingAssets/";

		// File.Delete does nothing when the file is absent. Removing the temp file first means
		// that if the script writes no new one, ReadAllLines below throws FileNotFoundException
		// instead of reading output from an earlier run.
		File.Delete(path + "pg_db_temp.sql");
		
		// The output file is removed as well, so after a failed run no pg_db.sql is left in the
		// folder.
		File.Delete(path + "pg_db.sql");
		// WorkingDirectory is set to StreamingAssets so that relative paths used inside the script
		// resolve against that folder.
		var process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
		{
			FileName = path + "db_dump.bat",
			WorkingDirectory = path
		});
		
		// Polls HasExited with no pause until the script ends, which blocks the calling thread for
		// the whole run; no timeout is applied.
		do {} while (!process.HasExited);

		// The filtered script is built by appending each kept line plus Environment.NewLine, so
		// the output always ends with a newline when any line is kept.
		string fileText = string.Empty;

		// The whole temporary dump is read into memory at once before filtering.
		var lines = File.ReadAllLines(path + "pg_db_temp.sql");

		// Any line starting with "SET " or a setval call is dropped. This removes session SET
		// statements and sequence positions from the exported script, and keeps data rows whose
		// text holds "SET".
		foreach (var line in lines)
			if (!line.StartsWith("SET ") && !line.StartsWith("SELECT pg_catalog.setval"))
					fileText += line + Environment.NewLine;

		// The boolean literals true and false become 1 and 0; quoted text is kept as it is.
		fileText = System.Text.RegularExpressions.Regex.Replace(fileText, "'(?:[^']|'')*'|\\btrue\\b|\\bfalse\\b",
			m => m.Value == "true" ? "1" : m.Value == "false" ? "0" : m.Value);

		// Worked example: VALUES (1, 'true story', true); is written as VALUES (1, 'true story',
		// 1); because the quoted literal matches first as a whole and is returned unchanged, and a
		// doubled quote such as 'it''s' stays inside one match.
		File.WriteAllText(path + "pg_db.sql", fileText);

		// Returns the same text that was written, so callers get the filtered script without
		// reading the file back.
		return fileText;
	}
	
	/// <summary>
	/// Calls add_equipment on the server and returns the integer in the first column of the last
	/// row read; with no rows the result stays 0. Any exception inside the loop, such as a
	/// non-numeric value, is swallowed by the empty catch and the last value parsed before it is
	/// kept, so 0 can mean either no row or a failed parse.
	/// </summary>
	public int AddEquip()
	{
		// A new connection object is created on every call; nothing is shared with other methods.
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = "select add_equipment();";
		var command = new Npgsql.NpgsqlCommand(query, connection);
		// Open and ExecuteReader are outside the try, so connection or SQL errors from them
		// propagate to the caller.
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		int result = 0;

		try{ while (data.Read())
		{
			// The value goes through its text form; for example 42 becomes "42" and parses to 42,
			// while a database null gives an empty string that int.Parse rejects inside the try.
			string num = data[0].ToString();
			Debug.Log("AddEquip result: " + num);
			result = int.Parse(num);
		}} catch {}

		// Closing also ends the open reader on this connection.
		connection.Close();
		return result;
	}

	/// <summary>
	/// Same pattern as AddEquip, calling add_resource and returning its last parsed integer or 0.
	/// </summary>
	public int AddResource()
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = "select add_resource();";
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		int result = 0;
		
		// The empty catch hides parse and read errors, so a failure here gives 0 or the last value
		// parsed before it.
		try{ while (data.Read())
		{
			string num = data[0].ToString();
			Debug.Log("AddResource result: " + num);
			result = int.Parse(num);
		}} catch {}
		
		connection.Close();
		return result;
	}

	/// <summary>
	/// Calls add_gear and returns the integer from the last row, or 0 when nothing was parsed.
	/// </summary>
	public int AddGear()
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = "select add_gear();";
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		int result = 0;
		
		try{ while (data.Read())
		{
			string num = data[0].ToString();
			Debug.Log("AddGear result: " + num);
			result = int.Parse(num);
		}} catch {}
		
		connection.Close();
		return result;
	}

	/// <summary>
	/// Calls add_case and returns the integer from the last row, or 0 when nothing was parsed.
	/// </summary>
	public int AddCase()
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = "select add_case();";
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		int result = 0;
		
		try{ while (data.Read())
		{
			string num = data[0].ToString();
			Debug.Log("AddCase result: " + num);
			result = int.Parse(num);
		}} catch {}
		
		connection.Close();
		return result;
	}

	/// <summary>
	/// Calls add_interactive_object and returns the integer from the last row, or 0 when nothing
	/// was parsed.
	/// </summary>
	public int AddInteractiveObject()
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = "select add_interactive_object();";
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		int result = 0;
		
		try{ while (data.Read())
		{
			string num = data[0].ToString();
			Debug.Log("AddInteractiveObject result: " + num);
			result = int.Parse(num);
		}} catch {}
		
		connection.Close();
		return result;
	}

	/// <summary>
	/// Calls add_base_improvement and returns the integer from the last row, or 0 when nothing was
	/// parsed.
	/// </summary>
	public int AddBaseImprovement()
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = "select add_base_improvement();";
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		int result = 0;
		
		try{ while (data.Read())
		{
			string num = data[0].ToString();
			Debug.Log("AddBaseImprovement result: " + num);
			result = int.Parse(num);
		}} catch {}
		
		connection.Close();
		return result;
	}

	/// <summary>
	/// Calls add_reciepe and returns the integer from the last row, or 0 when nothing was parsed.
	/// </summary>
	public int AddReciepe()
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = "select add_reciepe();";
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		int result = 0;
		
		try{ while (data.Read())
		{
			string num = data[0].ToString();
			Debug.Log("AddReciepe result: " + num);
			result = int.Parse(num);
		}} catch {}
		
		connection.Close();
		return result;
	}

	/// <summary>
	/// Calls add_program; the log text here says call rather than result, but the parsing and
	/// return follow AddEquip.
	/// </summary>
	public int AddProgram()
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = "select add_program();";
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		int result = 0;
		
		try{ while (data.Read())
		{
			string num = data[0].ToString();
			Debug.Log("AddProgram call: " + num);
			result = int.Parse(num);
		}} catch {}
		
		connection.Close();
		return result;
	}

	/// <summary>
	/// Calls add_dialog and returns the integer from the last row, or 0 when nothing was parsed.
	/// </summary>
	public int AddDialog()
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = "select add_dialog();";
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		int result = 0;

		try{ while (data.Read())
		{
			string num = data[0].ToString();
			Debug.Log("AddDialog call: " + num);
			result = int.Parse(num);
		}} catch {}

		connection.Close();
		return result;
	}


	/// <summary>
	/// Calls add_passive_effect and returns the integer from the last row, or 0 when nothing was
	/// parsed.
	/// </summary>
	public int AddPassiveEffect()
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = "select add_passive_effect();";
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		int result = 0;
		
		try{ while (data.Read())
		{
			string num = data[0].ToString();
			Debug.Log("AddPassiveEffect result:" + num);
			result = int.Parse(num);
		}} catch {}
		
		connection.Close();
		return result;
	}

	/// <summary>
	/// Calls add_active_effect and returns the integer from the last row, or 0 when nothing was
	/// parsed.
	/// </summary>
	public int AddActiveEffect()
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = "select add_active_effect();";
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		int result = 0;
		
		try{ while (data.Read())
		{
			string num = data[0].ToString();
			Debug.Log("AddActiveEffect result: " + num);
			result = int.Parse(num);
		}} catch {}
		
		connection.Close();
		return result;
	}

	/// <summary>
	/// Unlike the other Add methods, this one passes arguments; for example (5, 12, 3) produces
	/// select add_resource_to_set(5, 12, 3); with the three integers written straight into the SQL
	/// text.
	/// </summary>
	public int AddResourceToSet(int setID, int resourceID, int count)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("select add_resource_to_set({0}, {1}, {2});", setID, resourceID, count);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		int result = 0;
		
		try{ while (data.Read())
		{
			string num = data[0].ToString();
			Debug.Log("AddResourceToSet result: " + num);
			result = int.Parse(num);
		}} catch {}
		
		connection.Close();
		return result;
	}

	/// <summary>
	/// Runs two statements in one command: it updates the item row of type 1 whose external_id
	/// matches, then the resource row whose id equals that same external id. Text fields are bound
	/// as @ parameters, with null sent as an empty string, while numbers, flags and the special
	/// type go into the SQL text. C# formats bools as True or False, which PostgreSQL reads as
	/// boolean literals. Returns true whenever no exception is thrown.
	/// </summary>
	public bool UpdateResource(Resource res)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		// The enum is cast to int before formatting, so its numeric value is what gets stored in
		// special_type.
		string query = String.Format("update item SET (name, description, weight, icon_path) = (@name, @description, {2}, @icon_path) where external_id = {3} AND type = 1; update resource SET (invisible, special_item, special_type) = ({4}, {6}, {7}) where id = {3}", 
		                             res.Name, res.Description, res.Weight, res.External_id, res.invisible, res.ImagePath, res.specialItem, (int)res.specialType);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		command.Parameters.AddWithValue("name", res.Name ?? string.Empty);
		command.Parameters.AddWithValue("description", res.Description ?? string.Empty);
		command.Parameters.AddWithValue("icon_path", res.ImagePath ?? string.Empty);
		connection.Open();
		// The statements run when the command executes; no rows are read back.
		command.ExecuteReader();

		connection.Close();
		return true;
	}

	/// <summary>
	/// Writes the active effect row selected by EffectID, storing StatID as its integer value and
	/// binding name and icon path as parameters.
	/// </summary>
	public bool UpdateActiveEffect(ActiveEffect eff)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("update active_effect SET (stat_id, delta, is_self, duration, chance, name, icon_path) = ({0},{1}, {2}, {3}, {4}, @name, @icon_path) where id = {6}", 
		                             	(int)eff.StatID, eff.Delta, eff.IsSelf, eff.Duration, eff.Chance, eff.EffectName, eff.EffectID, eff.ImagePath);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		command.Parameters.AddWithValue("name", eff.EffectName ?? string.Empty);
		command.Parameters.AddWithValue("icon_path", eff.ImagePath ?? string.Empty);
		connection.Open();
		command.ExecuteReader();
		
		connection.Close();
		return true;
	}

	/// <summary>
	/// Logs the name before saving, then writes the passive effect row selected by EffectID with
	/// text fields bound as parameters.
	/// </summary>
	public bool UpdatePassiveEffect(PassiveEffect eff)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		Debug.Log("Saving passive with name: "+eff.Name);
		string query = String.Format("update passive_effect SET (stat_id, delta, name, icon_path, description) = ({0},{1}, @name, @icon_path, @description) where id = {3}",
		                             	(int)eff.StatID, eff.Delta, eff.Name, eff.EffectID, eff.ImagePath, eff.Description);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		command.Parameters.AddWithValue("name", eff.Name ?? string.Empty);
		command.Parameters.AddWithValue("icon_path", eff.ImagePath ?? string.Empty);
		command.Parameters.AddWithValue("description", eff.Description ?? string.Empty);
		connection.Open();
		command.ExecuteReader();
		
		connection.Close();
		return true;
	}

	/// <summary>
	/// Writes the gear row selected by GearID; the output resource id, counts and time go into the
	/// SQL text, and name and icon path are bound as parameters.
	/// </summary>
	public bool UpdateGear(Gear gear)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("update gear SET (output_resource_id, min_output, max_output, time_to_gain, name, icon_path) = ({0},{1}, {2}, {3}, @name, @icon_path) where id = {5}",
		                             	gear.OutResourceID, gear.MinCount, gear.MaxCount, gear.TimeToGain, gear.Name, gear.GearID, gear.ImagePath);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		command.Parameters.AddWithValue("name", gear.Name ?? string.Empty);
		command.Parameters.AddWithValue("icon_path", gear.ImagePath ?? string.Empty);
		connection.Open();
		command.ExecuteReader();
		
		connection.Close();
		return true;
	}

	/// <summary>
	/// The improvement Type enum is stored as its integer value in parameter_id, the column
	/// GetBaseImprovement casts back into BaseImprovementType.
	/// </summary>
	public bool UpdateBaseImprovement(BaseImprovement imp)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("update base_improvements SET (parameter_id, delta, name, icon_path, description) = ({0},{1}, @name, @icon_path, @description) where id = {3}",
		                             	(int)imp.Type, imp.Delta, imp.Name, imp.ImprovementID, imp.ImagePath, imp.Description);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		command.Parameters.AddWithValue("name", imp.Name ?? string.Empty);
		command.Parameters.AddWithValue("icon_path", imp.ImagePath ?? string.Empty);
		command.Parameters.AddWithValue("description", imp.Description ?? string.Empty);
		connection.Open();
		command.ExecuteReader();
		
		connection.Close();
		return true;
	}

	/// <summary>
	/// Runs three steps in order on one open connection: it updates the item row of type 0 and the
	/// equip row in one command, deletes every equip_effect link for this equip, then inserts one
	/// link per active effect. Because the delete comes first, the stored links end up matching
	/// GetActiveEffects; for example effects 4 and 9 leave exactly two link rows whatever was
	/// stored before.
	/// </summary>
	public bool UpdateEquipment(Equipment equip)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("update item SET " + 
		                             "(name, description, weight, icon_path) = (@name, @description, {2}, @icon_path) " + 
		                             "where external_id = {3} AND type = 0;" + 

		                             "update equip SET (cooldown, rechargable, max_uses, equip_type, effect_path, icon_path, graphics_path, charge_resource_id, charge_resource_cost) = " + 
		                             "({4},{5}, {6}, {7}, @effect_path, @icon_path, @graphics_path, {11}, {12}) " + 
		                             "where id = {3};", 

		                             	equip.Name, equip.Description, equip.Weight, equip.External_id, 
		                             	equip.Cooldown, equip.Rechargable, equip.MaxUses, (int)equip.EquipType, equip.EffectPath, equip.ImagePath, equip.graphicsPath, equip.chargeResourceID, equip.chargeResourceCost);

		var command = new Npgsql.NpgsqlCommand(query, connection);
		command.Parameters.AddWithValue("name", equip.Name ?? string.Empty);
		command.Parameters.AddWithValue("description", equip.Description ?? string.Empty);
		command.Parameters.AddWithValue("icon_path", equip.ImagePath ?? string.Empty);
		command.Parameters.AddWithValue("effect_path", equip.EffectPath ?? string.Empty);
		command.Parameters.AddWithValue("graphics_path", equip.graphicsPath ?? string.Empty);
		connection.Open();
		// ExecuteNonQuery runs both statements of the combined text before the link rows are
		// touched.
		command.ExecuteNonQuery();

		// Links are keyed by External_id, which is the same key GetActiveEffectsForEquip filters
		// on when they are read back.
		string query1 = String.Format("delete from equip_effect where equip_id = {0}", equip.External_id);
		var command1 = new Npgsql.NpgsqlCommand(query1, connection);
		command1.ExecuteNonQuery();

		// Each effect gets its own insert on the already open connection; an effect listed twice
		// is inserted twice.
		foreach(ActiveEffect eff in equip.GetActiveEffects())
		{
				string query2 = String.Format("insert into equip_effect(effect_id, equip_id) VALUES({0}, {1});",
			                              	eff.EffectID, equip.External_id);
				var command2 = new Npgsql.NpgsqlCommand(query2, connection);
				command2.ExecuteNonQuery();
		}
		
		connection.Close();
		return true;
	}

	/// <summary>
	/// Updates the program row, then replaces every resource_set row of ResourceCostID with the
	/// current cost list. These inserts leave out is_equip, so that column takes its table default.
	/// </summary>
	public bool UpdateProgram(Program prog)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("update program SET (out_resource_id,  output_count, name, icon_path) = ({0},{1}, @name, @icon_path) where id = {3}",
		                             	prog.OutResourceID, prog.OutputCount, prog.Name, prog.ProgramId, prog.ImagePath);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		command.Parameters.AddWithValue("name", prog.Name ?? string.Empty);
		command.Parameters.AddWithValue("icon_path", prog.ImagePath ?? string.Empty);
		connection.Open();
		command.ExecuteNonQuery();

		// Deleting by set id first means entries removed from the cost list in memory also
		// disappear from the table.
		string query1 = String.Format("delete from resource_set where set_id = {0}", prog.ResourceCostID);
		var command1 = new Npgsql.NpgsqlCommand(query1, connection);
		command1.ExecuteNonQuery();
		
		foreach(ReciepePrice r in prog.GetResourceCost())
		{
			string query2 = String.Format("insert into resource_set(set_id, resource_id, count) VALUES({0}, {1}, {2});",
			                              prog.ResourceCostID, r.ResourceId, r.Count);
			var command2 = new Npgsql.NpgsqlCommand(query2, connection);
			command2.ExecuteNonQuery();
		}

		connection.Close();
		return true;
	}

	/// <summary>
	/// Updates the cases row by caseID, then replaces its case_items rows with the current item
	/// list, storing each itemType as its integer value.
	/// </summary>
	public bool UpdateCase(Case cs)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("update cases SET (need_key, key_id, name, description, image_path) = ({1},{2}, @name, @description, @image_path) where id = {0}",
		                             	cs.caseID, cs.needKey, cs.keyID, cs.name, cs.description, cs.imagePath);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		command.Parameters.AddWithValue("name", cs.name ?? string.Empty);
		command.Parameters.AddWithValue("description", cs.description ?? string.Empty);
		command.Parameters.AddWithValue("image_path", cs.imagePath ?? string.Empty);
		connection.Open();
		command.ExecuteNonQuery();
		
		// All existing items of this case are removed before reinserting, so the stored list ends
		// up equal to GetCaseItems.
		string query1 = String.Format("delete from case_items where case_id = {0}", cs.caseID);
		var command1 = new Npgsql.NpgsqlCommand(query1, connection);
		command1.ExecuteNonQuery();
		
		foreach(CaseItem c in cs.GetCaseItems())
		{
			string query2 = String.Format("insert into case_items(case_id, item_id, item_type, min_count, max_count, chance) VALUES ({0}, {1}, {2}, {3}, {4}, {5});", cs.caseID, c.itemID, (int)c.itemType, c.itemMinCount, c.itemMaxCount, c.chance);
			var command2 = new Npgsql.NpgsqlCommand(query2, connection);
			command2.ExecuteNonQuery();
		}
		
		connection.Close();
		return true;
	}

	/// <summary>
	/// Updates the interactive object row, then replaces its interactive_items rows. Those rows
	/// keep the object's id in a column named case_id, the same column GetInteractiveItems filters
	/// on.
	/// </summary>
	public bool UpdateInteractiveObject(InteractiveObject cs)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("update interactive_objects SET (is_random, requirement, name, bubble_text) = ({1},{2}, @name, @bubble_text) where id = {0}",
		                             	cs.interactiveID, cs.isRandom, cs.requirementID, cs.name, cs.bubbleText);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		command.Parameters.AddWithValue("name", cs.name ?? string.Empty);
		command.Parameters.AddWithValue("bubble_text", cs.bubbleText ?? string.Empty);
		connection.Open();
		command.ExecuteNonQuery();
		
		string query1 = String.Format("delete from interactive_items where case_id = {0}", cs.interactiveID);
		var command1 = new Npgsql.NpgsqlCommand(query1, connection);
		command1.ExecuteNonQuery();
		
		foreach(InteractiveItem c in cs.GetCaseItems())
		{
			string query2 = String.Format("insert into interactive_items(case_id, item_id, item_type, min_count, max_count, chance) VALUES ({0}, {1}, {2}, {3}, {4}, {5});", cs.interactiveID, c.itemID, (int)c.itemType, c.itemMinCount, c.itemMaxCount, c.chance);
			var command2 = new Npgsql.NpgsqlCommand(query2, connection);
			command2.ExecuteNonQuery();
		}
		
		connection.Close();
		return true;
	}

	/// <summary>
	/// Serializes the whole Dialog to XML with XmlSerializer and stores that text in description.
	/// GetDialog and GetALLDialogs deserialize it back and then take Id from the row id, not from
	/// the XML.
	/// </summary>
	public bool UpdateDialog(Dialog dial)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);

		XmlSerializer serializer = new XmlSerializer(typeof(Dialog));

		StringWriter textWriter = new StringWriter();
		serializer.Serialize(textWriter, dial);
		
		string desc = textWriter.ToString();

		Debug.Log("UPDATING DIALOG ID: " + dial.Id + "\n" + desc);

		// The single-column SET (col) = ROW(value) form is how PostgreSQL accepts a parenthesized
		// column list holding just one column.
		string query = String.Format("update dialog SET (description) = ROW(@description) where id = {1}", desc, dial.Id);

		var command = new Npgsql.NpgsqlCommand(query, connection);
		command.Parameters.AddWithValue("description", desc ?? string.Empty);
		connection.Open();
		// Only PostgresException is caught; its position and context are logged and the exception
		// is thrown again, so the caller still sees the failure.
		try
		{
			command.ExecuteReader();
		}
		catch (Npgsql.PostgresException ex)
		{
			Debug.Log("ex line:" + ex.Line);
			Debug.Log("ex mess:" + ex.Message);
			Debug.Log("ex pos:" + ex.Position);
			Debug.Log("ex where:" + ex.Where);
			throw ex;
		}
		
		connection.Close();
		return true;
	}

	/// <summary>
	/// The row with id 2 holds the settings text; GetGlobalSettings reads the same row back.
	/// </summary>
	public bool UpdateGlobalSettings(string description)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);

		string query = String.Format("update global_settings SET (description) = ROW(@description) where id = 2", description);
		
		var command = new Npgsql.NpgsqlCommand(query, connection);
		command.Parameters.AddWithValue("description", description ?? string.Empty);
		connection.Open();
		command.ExecuteReader();
		
		connection.Close();
		return true;
	}

	/// <summary>
	/// The row with id 1 holds the map text; GetGlobalMap reads the same row back.
	/// </summary>
	public bool UpdateGlobalMap(string description)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		
		string query = String.Format("update global_settings SET (description) = ROW(@description) where id = 1", description);
		
		var command = new Npgsql.NpgsqlCommand(query, connection);
		command.Parameters.AddWithValue("description", description ?? string.Empty);
		connection.Open();
		command.ExecuteReader();
		
		connection.Close();
		return true;
	}

	/// <summary>
	/// Builds a PostgreSQL array literal from UnlockRequirement: for [3, 7] the loop produces {3,
	/// 7}, and for an empty list it produces {}. The literal is quoted into the update, and the
	/// reading methods skip parsing it when it is only the two braces. The recipe's resource_set
	/// rows are then replaced, this time storing is_equip for each entry.
	/// </summary>
	public bool UpdateReciepe(Reciepe rec)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string unlockRequir = "{";
		for(int i = 0; i < rec.UnlockRequirement.Count; i++)
		{
			int x = rec.UnlockRequirement[i];
			unlockRequir += x.ToString();
			// The separator is added only before the last element, so no trailing comma reaches
			// the array literal.
			if(i < rec.UnlockRequirement.Count - 1)
				unlockRequir += ", ";
		}
		unlockRequir += "}";
		// ItType and reciepeHolder are stored as their integer values, matching the int casts used
		// when recipes are read.
		string query = String.Format("update reciepe SET (item_type, item_id, cost_knowledge, unlock_requirement, reciepe_holder) = ({0},{1}, {2}, '{3}', {4}) where id = {5}",
		                             	(int)rec.ItType, rec.ItemID, rec.KnowledgeCost, unlockRequir, (int)rec.reciepeHolder, rec.ReciepeId);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		command.ExecuteNonQuery();
		
		// Removing the old cost rows first means the table ends up holding exactly the entries of
		// GetResourceCost.
		string query1 = String.Format("delete from resource_set where set_id = {0}", rec.ResourceCostID);
		var command1 = new Npgsql.NpgsqlCommand(query1, connection);
		command1.ExecuteNonQuery();
		
		foreach(ReciepePrice r in rec.GetResourceCost())
		{
			string query2 = String.Format("insert into resource_set(set_id, resource_id, count, is_equip) VALUES({0}, {1}, {2}, {3});", rec.ResourceCostID, r.ResourceId, r.Count, r.isEquip);
			var command2 = new Npgsql.NpgsqlCommand(query2, connection);
			command2.ExecuteNonQuery();
		}
		
		connection.Close();
		return true;
	}


	/// <summary>
	/// Joins items of type 1 with their resource rows through external_id and returns them ordered
	/// by item name. The casts below need the exact column types: a database null or another
	/// numeric type throws InvalidCastException, which is caught, logged and turned into a null
	/// result for the whole list.
	/// </summary>
	public Resource[] GetAllResources()
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("SELECT it.id, it.name, it.description, it.weight,  it.external_id, res.invisible, it.icon_path, res.special_item, res.special_type FROM item it INNER JOIN resource res on res.id = it.external_id WHERE type = 1 ORDER BY it.name");
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		List<Resource> ress = new List<Resource>();
		try
		{
			while (data.Read())
			{
				Resource res = new Resource();
				res.Id = (int)data[0];
				res.Name = data[1].ToString();
				res.Description = data[2].ToString();
				// Convert.ToInt32 accepts any numeric weight column type, whereas the other fields
				// use direct casts that need the column to be an int.
				res.Weight = Convert.ToInt32(data[3]);
				res.External_id = (int)data[4];
				// Type is not read from the row; every item returned here is marked as a resource.
				res.Type = Item.ItemType.Resource;
				res.invisible = (bool)data[5];
				res.ImagePath = data[6].ToString();
				res.specialItem = (bool)data[7];
				res.specialType = (ResourceSpecialType)(int)data[8];
				ress.Add(res);
			}
		}
		catch(Exception ex)
		{
			Debug.LogError(ex);
			// A single bad row gives null rather than the rows read so far, so callers have to
			// handle null.
			return null;
		}
		connection.Close();
		return ress.ToArray();
	}

	/// <summary>
	/// Reads every case ordered by name, then, after closing this connection, runs one GetCaseItems
	/// query per case to fill its item list.
	/// </summary>
	public Case[] GetAllCases()
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("SELECT id, need_key, key_id, name, description, image_path FROM cases ORDER BY name ");
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		List<Case> cs = new List<Case>();
		try
		{
			while (data.Read())
			{
				Case c = new Case();
				c.caseID = (int)data[0];
				c.needKey = (bool)data[1];
				c.keyID = (int)data[2];
				c.name = data[3].ToString();
				c.description = data[4].ToString();
				c.imagePath = data[5].ToString();
				cs.Add(c);
			}
		}
		catch(Exception ex)
		{
			Debug.LogError(ex);
			return null;
		}
		connection.Close();
		// GetCaseItems returns null when its own read fails, and enumerating that null here throws
		// NullReferenceException.
		foreach (Case c in cs)
		{
			foreach(CaseItem ci in GetCaseItems(c.caseID))
			{
				c.AddCaseItem(ci);
			}
		}
		return cs.ToArray();
	}

	/// <summary>
	/// Same shape as GetAllCases for interactive objects; here requirement is the fifth selected
	/// column, while GetInteractiveObject reads it third.
	/// </summary>
	public InteractiveObject[] GetAllInteractiveObjects()
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("SELECT id, is_random, name, bubble_text, requirement FROM interactive_objects ORDER BY name ");
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		List<InteractiveObject> cs = new List<InteractiveObject>();
		try
		{
			while (data.Read())
			{
				InteractiveObject c = new InteractiveObject();
				c.interactiveID = (int)data[0];
				c.isRandom = (bool)data[1];
				c.name = data[2].ToString();
				c.bubbleText = data[3].ToString();
				c.requirementID = (int)data[4];
				cs.Add(c);
			}
		}
		catch(Exception ex)
		{
			Debug.LogError(ex);
			return null;
		}
		connection.Close();
		foreach (InteractiveObject c in cs)
		{
			foreach(InteractiveItem ci in GetInteractiveItems(c.interactiveID))
			{
				c.AddCaseItem(ci);
			}
		}
		return cs.ToArray();
	}

	/// <summary>
	/// Each description is XML for a whole Dialog, deserialized row by row; any row that does not
	/// deserialize makes the method return null. The rows are not ordered in SQL because the name
	/// exists only inside the XML, so sorting happens after loading.
	/// </summary>
	public Dialog[] GetALLDialogs()
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("select id, description from dialog");
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		string str = string.Empty;
		int id = 0;
		List<Dialog> dialogs = new List<Dialog>();
		try
		{
			while (data.Read())
			{
				id = (int)data[0];
				str = data[1].ToString();
				// A new serializer is built for every row.
				XmlSerializer serializer = new XmlSerializer(typeof(Dialog));
				TextReader textReader = new StringReader(str);
				Dialog dialog = (Dialog)serializer.Deserialize(textReader);
				// The row id replaces whatever Id the XML carried.
				dialog.Id = id;

				dialogs.Add(dialog);
			}
		}
		catch(Exception ex)
		{
			Debug.LogError(ex);
			return null;
		}
		connection.Close();

		// String.Compare is culture-sensitive, and a null Name sorts before any non-null one.
		dialogs.Sort(delegate(Dialog x, Dialog y) { return String.Compare(x.Name, y.Name); });

		return dialogs.ToArray();
	}

	/// <summary>
	/// Joins items of type 0 with equip rows and reads equip.resource_cost into ResourceCostID.
	/// After this connection closes, each equipment's active effects are loaded with a separate
	/// query keyed by External_id.
	/// </summary>
	public Equipment[] GetAllEquipment()
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("SELECT item.id, item.name, item.description, item.weight, item.external_id, equip.cooldown, equip.rechargable, equip.max_uses, equip.resource_cost,  equip.equip_type, equip.effect_path, item.icon_path, equip.graphics_path, equip.charge_resource_id, equip.charge_resource_cost FROM item INNER JOIN equip on equip.id = item.external_id WHERE item.type = 0 ORDER BY item.name");
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		List<Equipment> equips = new List<Equipment>();
		try
		{
			while (data.Read())
			{
				Equipment equip = new Equipment();
				equip.Id = (int)data[0];
				equip.Name = data[1].ToString();
				equip.Description = data[2].ToString();
				equip.Weight = (int)data[3];
				equip.External_id = (int)data[4];
				equip.Cooldown = (int)data[5];
				equip.Rechargable = (bool)data[6];
				equip.MaxUses = (int)data[7];
				equip.ResourceCostID = (int)data[8];
				equip.EquipType = (EquipmentType)(int)data[9];
				equip.EffectPath = data[10].ToString();
				equip.ImagePath = data[11].ToString();
				equip.graphicsPath = data[12].ToString();
				equip.chargeResourceID = (int)data[13];
				equip.chargeResourceCost = (int)data[14];
				equips.Add(equip);
			}
		}
		catch(Exception ex)
		{
			Debug.LogError(ex);
			return null;
		}
		connection.Close();
		foreach (Equipment eq in equips)
		{
			eq.AddActiveEffects(GetActiveEffectsForEquip(eq.External_id));
		}
		return equips.ToArray();
	}

	/// <summary>
	/// Strips the braces, splits on commas and parses each part. For example "{3, 7}" becomes "3,
	/// 7", then "3" and " 7", then [3, 7], since int.Parse allows surrounding spaces. "{}" would
	/// leave one empty part and int.Parse would throw, which is why callers check the length first.
	/// </summary>
	private int[] ParseIntArray(string str)
	{
		str = str.Replace("{", string.Empty);
		str = str.Replace("}", string.Empty);
		string[] arr = str.Split(',');
		
		return Array.ConvertAll(arr, int.Parse);
	}

	/// <summary>
	/// Reads columns by name instead of position and orders recipes by item_type. The resource cost
	/// entries of each recipe are then loaded with one GetResourcesSet query per recipe.
	/// </summary>
	public Reciepe[] GetAllReciepes()
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("SELECT id, item_type, item_id, cost_knowledge, unlock_requirement, resource_set, reciepe_holder FROM reciepe order by item_type");
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		List<Reciepe> recs = new List<Reciepe>();
		try
		{
			while (data.Read())
			{
				Reciepe rec = new Reciepe();
				rec.ReciepeId = (int)data["id"];
				rec.ItType = (DataType)(int)data["item_type"];
				rec.ItemID = (int)data["item_id"];
				rec.KnowledgeCost = (int)data["cost_knowledge"];
				rec.UnlockRequirement = new List<int>();
				string unlRq = data["unlock_requirement"].ToString();
				// A length of 2 or less means the stored array is just the two braces, so the list
				// stays empty and ParseIntArray is not called.
				if(unlRq.Length > 2)
					rec.UnlockRequirement.AddRange(ParseIntArray(unlRq));
				rec.ResourceCostID = (int)data["resource_set"];
				rec.reciepeHolder = (RECIEPE_HOLDER)(int)data["reciepe_holder"];
				recs.Add(rec);
			}
		}
		catch(Exception ex)
		{
			Debug.LogError(ex);
			return null;
		}
		connection.Close();
		foreach (Reciepe r in recs)
		{
			// Each set entry becomes a ReciepePrice, flagged as equipment when GetResourcesSet
			// marked the item as Equipment.
			Dictionary<Item, int> set = GetResourcesSet(r.ResourceCostID);
			foreach(KeyValuePair<Item, int> kp in set)
			{
				ReciepePrice rp = new ReciepePrice(kp.Key, kp.Value, kp.Key.Type == Item.ItemType.Equipment);
				r.AddResourceToCost(rp);
			}
		}
		return recs.ToArray();
	}

	/// <summary>
	/// Reads every active effect ordered by name; a failed read returns null for the whole list.
	/// </summary>
	public ActiveEffect[] GetAllActiveEffects()
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("SELECT id, stat_id, delta, is_self, duration, chance, name, icon_path from active_effect order by name");
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		List<ActiveEffect> aes = new List<ActiveEffect>();
		try
		{
			while (data.Read())
			{
				ActiveEffect ae = new ActiveEffect();
				ae.EffectID = (int)data[0];
				ae.StatID = (UnitParametrs)(int)data[1];
				ae.Delta = (int)data[2];
				ae.IsSelf = (bool)data[3];
				ae.Duration = (int)data[4];
				ae.Chance = (int)data[5];
				ae.EffectName = data[6].ToString();
				ae.ImagePath = data[7].ToString();
				aes.Add(ae);
			}
		}
		catch(Exception ex)
		{
			Debug.LogError(ex);
			return null;
		}
		connection.Close();
		return aes.ToArray();
	}

	/// <summary>
	/// Selects the effects linked to one equipment through equip_effect, where equip_id holds the
	/// External_id that UpdateEquipment writes.
	/// </summary>
	public ActiveEffect[] GetActiveEffectsForEquip(int equipID)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("SELECT active_effect.id, active_effect.stat_id, active_effect.delta, active_effect.is_self, active_effect.duration, active_effect.chance, active_effect.name, active_effect.icon_path from active_effect JOIN equip_effect on equip_effect.effect_id = active_effect.id WHERE equip_effect.equip_id = {0}", equipID);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		List<ActiveEffect> aes = new List<ActiveEffect>();
		try
		{
			while (data.Read())
			{
				ActiveEffect ae = new ActiveEffect();
				ae.EffectID = (int)data[0];
				ae.StatID = (UnitParametrs)(int)data[1];
				ae.Delta = (int)data[2];
				ae.IsSelf = (bool)data[3];
				ae.Duration = (int)data[4];
				ae.Chance = (int)data[5];
				ae.EffectName = data[6].ToString();
				ae.ImagePath = data[7].ToString();
				aes.Add(ae);
			}
		}
		catch(Exception ex)
		{
			Debug.LogError(ex);
			return null;
		}
		connection.Close();
		return aes.ToArray();
	}

	/// <summary>
	/// Reads columns by name, so it does not depend on the order in the select list.
	/// </summary>
	public PassiveEffect[] GetAllPassiveEffects()
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("select id, delta, stat_id, name, icon_path, description from passive_effect order by name");
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		List<PassiveEffect> effects = new List<PassiveEffect>();
		try
		{
			while (data.Read())
			{
				PassiveEffect effect = new PassiveEffect();
				effect.EffectID = (int)data["id"];
				effect.Delta = (int)data["delta"];
				effect.StatID = (UnitParametrs)(int)data["stat_id"];
				effect.Name = data["name"].ToString();
				effect.ImagePath = data["icon_path"].ToString();
				effect.Description = data["description"].ToString();
				effects.Add(effect);
			}
		}
		catch(Exception ex)
		{
			Debug.LogError(ex);
			return null;
		}
		connection.Close();
		return effects.ToArray();
	}

	/// <summary>
	/// Reads resource_to_craft into ResourceCostID. The cost sets are loaded while this method's
	/// own connection is still open, and each GetResourcesSet call opens a connection of its own.
	/// </summary>
	public Program[] GetAllPrograms()
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("select id, out_resource_id, resource_to_craft, output_count, name, icon_path FROM program order by name");
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		List<Program> progs = new List<Program>();
		try
		{
			while (data.Read())
			{
				Program pr = new Program();
				pr.ProgramId = (int)data[0];
				pr.OutResourceID = (int)data[1];
				pr.ResourceCostID = (int)data[2];
				pr.OutputCount = (int)data[3];
				pr.Name = data[4].ToString();
				pr.ImagePath = data[5].ToString();
				progs.Add(pr);
			}
		}
		catch(Exception ex)
		{
			Debug.LogError(ex);
			return null;
		}
		foreach (Program p in progs)
		{
			Dictionary<Item, int> set = GetResourcesSet(p.ResourceCostID);
			foreach(KeyValuePair<Item, int> kp in set)
			{
				ReciepePrice rp = new ReciepePrice(kp.Key, kp.Value, kp.Key.Type == Item.ItemType.Equipment);
				p.AddResourceToCost(rp);
			}
		}
		connection.Close();
		return progs.ToArray();
	}

	/// <summary>
	/// Reads every gear row ordered by name; a failed read returns null.
	/// </summary>
	public Gear[] GetAllGear()
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("select id, output_resource_id, min_output, max_output, time_to_gain, name, icon_path FROM gear order by name");
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		List<Gear> gears = new List<Gear>();
		try
		{
			while (data.Read())
			{
				Gear g = new Gear();
				g.GearID = (int)data[0];
				g.OutResourceID = (int)data[1];
				g.MinCount = (int)data[2];
				g.MaxCount = (int)data[3];
				g.TimeToGain = (int)data[4];
				g.Name = data[5].ToString();
				g.ImagePath = data[6].ToString();
				gears.Add(g);
			}
		}
		catch(Exception ex)
		{
			Debug.LogError(ex);
			return null;
		}
		connection.Close();
		return gears.ToArray();
	}

	/// <summary>
	/// parameter_id is cast back into BaseImprovementType, matching what UpdateBaseImprovement
	/// stores.
	/// </summary>
	public BaseImprovement[] GetAllBaseImprovements()
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("select id, parameter_id, delta, name, icon_path, description FROM base_improvements order by name");
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		List<BaseImprovement> improvs = new List<BaseImprovement>();
		try
		{
			while (data.Read())
			{
				BaseImprovement imp = new BaseImprovement();
				imp.ImprovementID = (int)data[0];
				imp.Type = (BaseImprovementType)(int)data[1];
				imp.Delta = (int)data[2];
				imp.Name = data[3].ToString();
				imp.ImagePath = data[4].ToString();
				imp.Description = data[5].ToString();
				improvs.Add(imp);
			}
		}
		catch(Exception ex)
		{
			Debug.LogError(ex);
			return null;
		}
		connection.Close();
		return improvs.ToArray();
	}






	/// <summary>
	/// Filters on external_id, not the item id. The Resource is created before the loop, so when no
	/// row matches an empty Resource is returned rather than null, and when several rows match the
	/// last one wins. Null comes back only when reading throws.
	/// </summary>
	public Resource GetResource(int resourceID)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("SELECT it.id, it.name, it.description, it.weight, it.external_id, res.invisible, it.icon_path, res.special_item, res.special_type FROM item it INNER JOIN resource res on res.id = it.external_id WHERE type = 1 AND external_id = {0}", resourceID);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		Resource res = new Resource();
		try
		{
			while (data.Read())
			{
				res.Id = (int)data[0];
				res.Name = data[1].ToString();
				res.Description = data[2].ToString();
				res.Weight = (int)data[3];
				res.External_id = (int)data[4];
				res.invisible = (bool)data[5];
				res.Type = Item.ItemType.Resource;
				res.ImagePath = data[6].ToString();
				res.specialItem = (bool)data[7];
				res.specialType = (ResourceSpecialType)(int)data[8];
			}
		}
		catch(Exception ex)
		{
			Debug.LogError(ex);
			return null;
		}
		connection.Close();
		return res;
	}

	/// <summary>
	/// When no case row matches, the method still returns a new Case, and its items are queried
	/// with the default caseID.
	/// </summary>
	public Case GetCase(int caseID)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("SELECT id, need_key, key_id, name, description, image_path FROM cases WHERE id = {0} ", caseID);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		Case c = new Case();
		try
		{
			while (data.Read())
			{
				c.caseID = (int)data[0];
				c.needKey = (bool)data[1];
				c.keyID = (int)data[2];
				c.name = data[3].ToString();
				c.description = data[4].ToString();
				c.imagePath = data[5].ToString();
			}
		}
		catch(Exception ex)
		{
			Debug.LogError(ex);
			return null;
		}
		connection.Close();
		foreach (CaseItem ci in GetCaseItems(c.caseID))
		{
			c.AddCaseItem(ci);
		}
		return c;
	}

	/// <summary>
	/// The parameter is matched against interactive_objects.id; with no match an empty object is
	/// returned and items are looked up with its default id.
	/// </summary>
	public InteractiveObject GetInteractiveObject(int caseID)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("SELECT id, is_random, requirement, name, bubble_text FROM interactive_objects WHERE id = {0} ", caseID);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		InteractiveObject c = new InteractiveObject();
		try
		{
			while (data.Read())
			{
				c.interactiveID = (int)data[0];
				c.isRandom = (bool)data[1];
				c.requirementID= (int)data[2];
				c.name = data[3].ToString();
				c.bubbleText = data[4].ToString();
			}
		}
		catch(Exception ex)
		{
			Debug.LogError(ex);
			return null;
		}
		connection.Close();
		foreach (InteractiveItem ci in GetInteractiveItems(c.interactiveID))
		{
			c.AddCaseItem(ci);
		}
		return c;
	}

	/// <summary>
	/// Joining cases means items come back only while a case row with that id exists.
	/// </summary>
	private CaseItem[] GetCaseItems(int caseID)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("SELECT it.item_type, it.item_id, it.min_count, it.max_count, it.chance FROM cases cs, case_items it WHERE  it.case_id = cs.id AND cs.id = {0}", caseID);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		List<CaseItem> items = new List<CaseItem>(); 
		try
		{
			while (data.Read())
			{
				CaseItem ci = new CaseItem();
				ci.itemType = (DataType)(int)data[0];
				ci.itemID = (int)data[1];
				ci.itemMinCount = (int)data[2];
				ci.itemMaxCount = (int)data[3];
				ci.chance = (int)data[4];
				items.Add(ci);
			}
		}
		catch(Exception ex)
		{
			Debug.LogError(ex);
			return null;
		}
		connection.Close();
		return items.ToArray();
	}

	/// <summary>
	/// Filters interactive_items directly on case_id, with no join to the owner table.
	/// </summary>
	private InteractiveItem[] GetInteractiveItems(int caseID)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("SELECT it.item_type, it.item_id, it.min_count, it.max_count, it.chance FROM interactive_items it WHERE  it.case_id = {0}", caseID);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		List<InteractiveItem> items = new List<InteractiveItem>(); 
		try
		{
			while (data.Read())
			{
				InteractiveItem ci = new InteractiveItem();
				ci.itemType = (DataType)(int)data[0];
				ci.itemID = (int)data[1];
				ci.itemMinCount = (int)data[2];
				ci.itemMaxCount = (int)data[3];
				ci.chance = (int)data[4];
				items.Add(ci);
			}
		}
		catch(Exception ex)
		{
			Debug.LogError(ex);
			return null;
		}
		connection.Close();
		return items.ToArray();
	}

	/// <summary>
	/// Filters on equip.id, which the join makes equal to item.external_id, and then loads the
	/// active effects through that External_id.
	/// </summary>
	public Equipment GetEquipment(int equipID)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("SELECT item.id, name, item.description, item.weight, item.external_id,equip.cooldown, equip.rechargable, equip.max_uses, equip.resource_cost, equip.equip_type, equip.effect_path, item.icon_path, equip.graphics_path, equip.charge_resource_id, equip.charge_resource_cost FROM item INNER JOIN equip on equip.id = item.external_id WHERE item.type = 0 AND equip.id = {0} ", equipID);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		Equipment equip = new Equipment();
		try
		{
			while (data.Read())
			{
				equip.Id = (int)data[0];
				equip.Name = data[1].ToString();
				equip.Description = data[2].ToString();
				equip.Weight = (int)data[3];
				equip.External_id = (int)data[4];
				equip.Cooldown = (int)data[5];
				equip.Rechargable = (bool)data[6];
				equip.MaxUses = (int)data[7];
				equip.ResourceCostID = (int)data[8];
				equip.EquipType = (EquipmentType)(int)data[9];
				equip.EffectPath = data[10].ToString();
				equip.ImagePath = data[11].ToString();
				equip.graphicsPath = data[12].ToString();
				equip.chargeResourceID = (int)data[13];
				equip.chargeResourceCost = (int)data[14];
			}
		}
		catch(Exception ex)
		{
			Debug.LogError(ex);
			return null;
		}
		connection.Close();
		equip.AddActiveEffects(GetActiveEffectsForEquip(equip.External_id));
		return equip;
	}

	/// <summary>
	/// Mixes reads by position and by name; unlock_requirement is read by name but is the fifth
	/// selected column, so both forms refer to the same field.
	/// </summary>
	public Reciepe GetReciepe(int recID)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("SELECT id, item_type, item_id, cost_knowledge, unlock_requirement, resource_set, reciepe_holder FROM reciepe WHERE id = {0} ", recID);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		Reciepe rec = new Reciepe();
		try
		{
			while (data.Read())
			{
				rec.ReciepeId = (int)data[0];
				rec.ItType = (DataType)(int)data[1];
				rec.ItemID = (int)data[2];
				rec.KnowledgeCost = (int)data[3];
				rec.UnlockRequirement = new List<int>();
				string unlRq = data["unlock_requirement"].ToString();
				if(unlRq.Length > 2)
					rec.UnlockRequirement.AddRange(ParseIntArray(unlRq));
				rec.ResourceCostID = (int)data[5];
				rec.reciepeHolder = (RECIEPE_HOLDER)(int)data[6];
			}
		}
		catch(Exception ex)
		{
			Debug.LogError(ex);
			return null;
		}
		connection.Close();

		// The cost set is loaded even when no recipe row matched, using the default
		// ResourceCostID.
		Dictionary<Item, int> set = GetResourcesSet(rec.ResourceCostID);
		foreach(KeyValuePair<Item, int> kp in set)
		{
			ReciepePrice rp = new ReciepePrice(kp.Key, kp.Value, kp.Key.Type == Item.ItemType.Equipment);
			rec.AddResourceToCost(rp);
		}
		return rec;
	}

	/// <summary>
	/// Returns an empty ActiveEffect when no row matches, and null only when reading throws.
	/// </summary>
	public ActiveEffect GetActiveEffect(int effectID)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("SELECT id, stat_id, delta, is_self, duration, chance, name, icon_path from active_effect WHERE id = {0}", effectID);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		ActiveEffect ae = new ActiveEffect();
		try
		{
			while (data.Read())
			{
				ae.EffectID = (int)data[0];
				ae.StatID = (UnitParametrs)(int)data[1];
				ae.Delta = (int)data[2];
				ae.IsSelf = (bool)data[3];
				ae.Duration = (int)data[4];
				ae.Chance = (int)data[5];
				ae.EffectName = data[6].ToString();
				ae.ImagePath = data[7].ToString();
			}
		}
		catch(Exception ex)
		{
			Debug.LogError(ex);
			return null;
		}
		connection.Close();
		return ae;
	}

	/// <summary>
	/// Reads by position, which depends on the select list keeping id, delta, stat_id, name,
	/// icon_path, description in that order.
	/// </summary>
	public PassiveEffect GetPassiveEffect(int effectID)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("select id, delta, stat_id, name, icon_path, description from passive_effect WHERE id = {0}", effectID);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		PassiveEffect effect = new PassiveEffect();
		try
		{
			while (data.Read())
			{
				effect.EffectID = (int)data[0];
				effect.Delta = (int)data[1];
				effect.StatID = (UnitParametrs)(int)data[2];
				effect.Name = data[3].ToString();
				effect.ImagePath = data[4].ToString();
				effect.Description = data[5].ToString();
			}
		}
		catch(Exception ex)
		{
			Debug.LogError(ex);
			return null;
		}
		connection.Close();
		return effect;
	}

	/// <summary>
	/// Deserialization happens outside the try, so XML errors reach the caller. With no matching
	/// row the text stays empty and XmlSerializer throws InvalidOperationException.
	/// </summary>
	public Dialog GetDialog(int dialID)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("select id, description from dialog WHERE id = {0}", dialID);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		string str = string.Empty;
		int id = 0;
		try
		{
			while (data.Read())
			{
				id = (int)data[0];
				str = data[1].ToString();
			}
		}
		catch(Exception ex)
		{
			Debug.LogError(ex);
			return null;
		}
		connection.Close();

		XmlSerializer serializer = new XmlSerializer(typeof(Dialog));
		// The using block disposes the reader once the dialog has been built.
		using (TextReader textReader = new StringReader(str))
		{
			Dialog dialog = (Dialog)serializer.Deserialize(textReader);
			dialog.Id = id;

			return dialog;
		}
	}

	/// <summary>
	/// Returns the description of the row with id 1, an empty string when that row is absent, or
	/// null when reading fails.
	/// </summary>
	public string GetGlobalMap()
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("select description from global_settings WHERE id = 1");
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		string result = string.Empty;
		try
		{
			while (data.Read())
			{
				result = data[0].ToString();
			}
		}
		catch(Exception ex)
		{
			Debug.LogError(ex);
			return null;
		}
		connection.Close();
		return result;
	}

	/// <summary>
	/// Returns the description of the row with id 2, an empty string when that row is absent, or
	/// null when reading fails.
	/// </summary>
	public string GetGlobalSettings()
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("select description from global_settings WHERE id = 2");
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		string result = string.Empty;
		try
		{
			while (data.Read())
			{
				result = data[0].ToString();
			}
		}
		catch(Exception ex)
		{
			Debug.LogError(ex);
			return null;
		}
		connection.Close();
		return result;
	}

	/// <summary>
	/// Reads resource_to_craft into ResourceCostID and then adds each entry of that set as a
	/// ReciepePrice, even when no program row matched.
	/// </summary>
	public Program GetProgram(int programID)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("select id, out_resource_id, resource_to_craft, output_count, name, icon_path FROM program WHERE id = {0}", programID);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		Program prog = new Program();
		try
		{
			while (data.Read())
			{
				prog.ProgramId = (int)data[0];
				prog.OutResourceID = (int)data[1];
				prog.ResourceCostID = (int)data[2];
				prog.OutputCount = (int)data[3];
				prog.Name = data[4].ToString();
				prog.ImagePath = data[5].ToString();
			}
		}
		catch(Exception ex)
		{
			Debug.LogError(ex);
			return null;
		}
		connection.Close();

		Dictionary<Item, int> set = GetResourcesSet(prog.ResourceCostID);
		foreach(KeyValuePair<Item, int> kp in set)
		{
			ReciepePrice rp = new ReciepePrice(kp.Key, kp.Value, kp.Key.Type == Item.ItemType.Equipment);
			prog.AddResourceToCost(rp);
		}
		return prog;
	}

	/// <summary>
	/// Returns an empty Gear when no row matches, and null only when reading throws.
	/// </summary>
	public Gear GetGear(int gearID)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("select id, output_resource_id, min_output, max_output, time_to_gain, name, icon_path FROM gear WHERE id = {0}", gearID);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		Gear g = new Gear();
		try
		{
			while (data.Read())
			{
				g.GearID = (int)data[0];
				g.OutResourceID = (int)data[1];
				g.MinCount = (int)data[2];
				g.MaxCount = (int)data[3];
				g.TimeToGain = (int)data[4];
				g.Name = data[5].ToString();
				g.ImagePath = data[6].ToString();
			}
		}
		catch(Exception ex)
		{
			Debug.LogError(ex);
			return null;
		}
		connection.Close();
		return g;
	}

	/// <summary>
	/// Returns an empty BaseImprovement when no row matches, and null only when reading throws.
	/// </summary>
	public BaseImprovement GetBaseImprovement(int improvementID)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("select id, parameter_id, delta, name, icon_path, description FROM base_improvements WHERE id = {0}", improvementID);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		BaseImprovement imp = new BaseImprovement();
		try
		{
			while (data.Read())
			{
				imp.ImprovementID = (int)data[0];
				imp.Type = (BaseImprovementType)(int)data[1];
				imp.Delta = (int)data[2];
				imp.Name = data[3].ToString();
				imp.ImagePath = data[4].ToString();
				imp.Description = data[5].ToString();
			}
		}
		catch(Exception ex)
		{
			Debug.LogError(ex);
			return null;
		}
		connection.Close();
		return imp;
	}

	/// <summary>
	/// Pairs each resource_set row with the item whose external_id equals resource_id and whose
	/// type agrees with is_equip: true pairs with type 0, false with type 1. For example, a row
	/// with is_equip true and resource_id 12 matches the type 0 item with external_id 12. Each
	/// value is the stored count, and each key is a new Item built from that row.
	/// </summary>
	public Dictionary<Item, int> GetResourcesSet(int set_id)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = String.Format("SELECT it.id, it.name, it.description, it.weight, it.external_id, it.icon_path, res.is_equip, res.count " +  "FROM item it, resource_set res " + 
		                             "WHERE  res.resource_id = it.external_id AND ((res.is_equip = true AND it.type = 0) OR (res.is_equip = false AND it.type = 1)) " +
		                             "AND res.set_id = {0}", set_id);

		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		Npgsql.NpgsqlDataReader data = command.ExecuteReader();
		Dictionary<Item, int> set = new Dictionary<Item, int>();
		try
		{
			while (data.Read())
			{
				Item res = new Item();
				res.Id = (int)data[0];
				res.Name = data[1].ToString();
				res.Description = data[2].ToString();
				res.Weight = (int)data[3];
				res.External_id = (int)data[4];
				res.ImagePath = data[5].ToString();
				// Type comes from is_equip rather than the item's type column, so it can only be
				// Equipment or Resource.
				res.Type = ((bool)data[6]) == true ? Item.ItemType.Equipment : Item.ItemType.Resource;
				// count is cast with (int), so the column has to come back as a 32-bit integer or
				// the whole set is returned as null.
				set.Add(res, (int)data[7]);
			}
		}
		catch(Exception ex)
		{
			Debug.LogError(ex);
			return null;
		}
		connection.Close();
		return set;
	}

	/// <summary>
	/// Deletion is done by the server function delete_equip; nothing is returned or checked here.
	/// </summary>
	public void RemoveEquip(int id)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = string.Format("select delete_equip({0});", id);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		command.ExecuteNonQuery();
		connection.Close();
	}

	/// <summary>
	/// Passes the id to delete_case on the server and returns without reading any result.
	/// </summary>
	public void RemoveCase(int id)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = string.Format("select delete_case({0});", id);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		command.ExecuteNonQuery();
		connection.Close();
	}

	/// <summary>
	/// Passes the id to delete_interactive on the server and returns without reading any result.
	/// </summary>
	public void RemoveInteractiveObject(int id)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = string.Format("select delete_interactive({0});", id);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		command.ExecuteNonQuery();
		connection.Close();
	}

	/// <summary>
	/// Passes the id to delete_active_effect on the server and returns without reading any result.
	/// </summary>
	public void RemoveActiveEffect(int id)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = string.Format("select delete_active_effect({0});", id);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		command.ExecuteNonQuery();
		connection.Close();
	}

	/// <summary>
	/// Unlike the other Remove methods, this one runs a plain DELETE; an id with no row affects
	/// nothing and raises no error.
	/// </summary>
	public void RemoveDialog(int id)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = string.Format("delete from dialog where id = {0};", id);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		command.ExecuteNonQuery();
		connection.Close();
	}

	/// <summary>
	/// Passes the id to delete_gear on the server and returns without reading any result.
	/// </summary>
	public void RemoveGear(int id)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = string.Format("select delete_gear({0});", id);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		command.ExecuteNonQuery();
		connection.Close();
	}

	/// <summary>
	/// Passes the id to delete_base_improvement on the server and returns without reading any
	/// result.
	/// </summary>
	public void RemoveBaseImprovement(int id)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = string.Format("select delete_base_improvement({0});", id);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		command.ExecuteNonQuery();
		connection.Close();
	}

	/// <summary>
	/// Passes the id to delete_passive_effect on the server and returns without reading any result.
	/// </summary>
	public void RemovePassiveEffect(int id)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = string.Format("select delete_passive_effect({0});", id);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		command.ExecuteNonQuery();
		connection.Close();
	}

	/// <summary>
	/// Passes the id to delete_program on the server and returns without reading any result.
	/// </summary>
	public void RemoveProgram(int id)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = string.Format("select delete_program({0});", id);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		command.ExecuteNonQuery();
		connection.Close();
	}

	/// <summary>
	/// Passes the id to delete_reciepe on the server and returns without reading any result.
	/// </summary>
	public void RemoveReciepe(int id)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = string.Format("select delete_reciepe({0});", id);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		command.ExecuteNonQuery();
		connection.Close();
	}

	/// <summary>
	/// Passes the id to delete_resource on the server and returns without reading any result.
	/// </summary>
	public void RemoveResource(int id)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = string.Format("select delete_resource({0});", id);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		command.ExecuteNonQuery();
		connection.Close();
	}

	/// <summary>
	/// Both ids go to delete_resource_from_set in the order set, then resource; for example (5, 12)
	/// produces select delete_resource_from_set(5, 12);
	/// </summary>
	public void RemoveResourceFromSet(int set_id, int res_id)
	{
		var connection = new Npgsql.NpgsqlConnection(connectionString);
		string query = string.Format("select delete_resource_from_set({0}, {1});", set_id, res_id);
		var command = new Npgsql.NpgsqlCommand(query, connection);
		connection.Open();
		command.ExecuteNonQuery();
		connection.Close();
	}
}
