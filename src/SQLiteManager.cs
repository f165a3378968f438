/*
 * Maps the game's content tables in a local SQLite file to game objects, and can replace that
 * content with SQL produced by PostgreManager.CreateDump. Each read method builds its own
 * connection from connectionString, runs one SELECT, copies columns by position (GetGear by name)
 * into a new object, and disposes everything when the using blocks end. An exception inside the
 * row loop is logged and turns the whole result into null, while an empty table yields an empty
 * array or an unfilled object. Cases, interactive objects, equipment, recipes and programs are
 * finished after their own connection closes by calling the child loaders (GetCaseItems,
 * GetInteractiveItems, GetActiveEffectsForEquip, GetResourcesSet), which each open another
 * connection per parent. On Android, AndroidConnect copies the packaged database into persistent
 * storage.
 */
using Mono.Data.Sqlite;
using Npgsql;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
/// <summary>
/// The only state is Path, so one instance can serve any number of calls in any order; no method
/// keeps a connection open between calls.
/// </summary>
public class SQLiteManager
{

    #region DB INIT

    /// <summary>
    /// Public and writable. connectionString reads it on every access, so a new value takes effect
    /// on the next connection any method opens.
    /// </summary>
    public string Path;
    /// <summary>
    /// Points Path at the database file under the project's StreamingAssets folder inside
    /// Application.dataPath.
    /// </summary>
    public SQLiteManager()
    {

        Path = Application.dataPath + "/StreamingAssets/CasualDatabase.db";
    }

    /// <summary>
    /// Built fresh on each read. For example, a Path ending in /StreamingAssets/CasualDatabase.db
    /// gives "Data Source=" followed by that path and a closing semicolon.
    /// </summary>
    public string connectionString
    {
        get
        {


            // Restores the constructor's default when a caller has set Path to null or empty, so a
            // connection never gets an empty Data Source.
            if (string.IsNullOrEmpty(Path))
            {
                Path = Application.dataPath + "/StreamingAssets/CasualDatabase.db";
            }

            return string.Format("Data Source={0};", Path);
        }
    }
    /// <summary>
    /// Copies the database packed in the Android archive to Application.persistentDataPath, but
    /// only when no file exists there yet, so an existing copy is never overwritten. It leaves Path
    /// as it is; connectionString keeps using Path.
    /// </summary>
    public void AndroidConnect()
    {
        string persistentpath = Application.persistentDataPath + "/CasualDatabase.db";
        if (!File.Exists(persistentpath))
        {
            WWW wwwLoader = new WWW("jar:file://" + Application.dataPath + "!/assets/CasualDatabase.db");
            // Spins on the calling thread until the request finishes; nothing else runs on that
            // thread during the copy.
            while (!wwwLoader.isDone)
            { }
            // Writes whatever bytes the request returned, creating the file; after this the
            // File.Exists check above skips the copy on later calls.
            File.WriteAllBytes(persistentpath, wwwLoader.bytes);
        }
    }
    #endregion

    /// <summary>
    /// Empties every content table and then runs the dump SQL, so afterwards the tables hold only
    /// what the dump inserts.
    /// </summary>
    public void LoadPostgresDump()
    {
        SqliteConnection connection = new SqliteConnection(connectionString);
        // Seventeen DELETE statements in one command text, one per table. game_parameter, which
        // UpdateGameParameters writes, is not in this list.
        string clearQuery = string.Format("delete from active_effect;" +
                                           "delete from dialog;" +
                                              "delete from equip;" +
                                              "delete from equip_effect;" +
                                              "delete from gear;" +
                                              "delete from item;" +
                                              "delete from passive_effect;" +
                                              "delete from program;" +
                                              "delete from reciepe;" +
                                              "delete from resource;" +
                                              "delete from resource_set;" +
                                              "delete from global_settings;" +
                                              "delete from base_improvements;" +
                                              "delete from cases;" +
                                              "delete from case_items;" +
                                              "delete from interactive_objects;" +
                                              "delete from interactive_items;"
                                              );

        SqliteCommand clearCommand = new SqliteCommand(clearQuery, connection);
        // CreateDump runs before the connection is opened, so the complete dump text exists before
        // any row is deleted.
        string dumpQuerString = PostgreManager.CreateDump();
        SqliteCommand dumpCommand = new SqliteCommand(dumpQuerString, connection);
        // Both commands share one open connection and run in order, delete first, in one
        // transaction. If either command throws, the deletes are rolled back and the connection
        // is still closed.
        connection.Open();
        SqliteTransaction transaction = connection.BeginTransaction();
        try
        {
            clearCommand.ExecuteNonQuery();
            dumpCommand.ExecuteNonQuery();
            transaction.Commit();
        }
        finally
        {
            connection.Dispose();
        }

    }


    /// <summary>
    /// Returns every case with its items, or null when reading the cases fails; a table with no
    /// rows gives an empty array.
    /// </summary>
    public Case[] GetAllCases()
    {
        // Sorted by name, so the returned array is in alphabetical order of name rather than id
        // order.
        string query = string.Format(@"SELECT id, need_key, key_id, name, description, image_path FROM cases ORDER BY name ");
        List<Case> result = new List<Case>();
        using (SqliteConnection connection = new SqliteConnection(connectionString))
        {
            using (SqliteCommand command = new SqliteCommand(query, connection))
            {
                // Open and ExecuteReader sit outside the try below, so a missing file or table
                // throws to the caller instead of returning null.
                connection.Open();
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    // Only the row loop is guarded. A bad value in any row discards the rows
                    // already read and the method returns null.
                    try
                    {
                        while (reader.Read())
                        {
                            Case addCase = new Case();
                            // Going through ToString lets int.Parse accept whatever numeric type
                            // the provider boxes. A NULL column becomes an empty string, int.Parse
                            // throws FormatException, and the catch returns null.
                            addCase.caseID = int.Parse(reader[0].ToString());
                            // An unboxing cast: it succeeds only when the provider hands back a
                            // boxed bool, which depends on the column's declared type; any other
                            // type throws InvalidCastException and the method returns null.
                            addCase.needKey = (bool)reader[1];
                            addCase.keyID = int.Parse(reader[2].ToString());
                            addCase.name = reader[3].ToString();
                            addCase.description = reader[4].ToString();
                            addCase.imagePath = reader[5].ToString();

                            result.Add(addCase);
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex);
                        // Returning inside the using blocks still disposes the reader, command and
                        // connection.
                        return null;
                    }
                }


            }

        }

        // Runs after the cases connection is closed. GetCaseItems opens one more connection per
        // case, so ten cases cost eleven queries. If it returns null on a read error, iterating it
        // throws NullReferenceException out of this method.
        foreach (Case c in result)
        {
            foreach (CaseItem it in GetCaseItems(c.caseID))
            {
                c.AddCaseItem(it);
            }
        }

        return result.ToArray();
    }

    /// <summary>
    /// Same flow as GetAllCases on interactive_objects: rows sorted by name, null on a row error,
    /// then each object's items loaded with its own query.
    /// </summary>
    public InteractiveObject[] GetAllInteractiveObjects()
    {
        string query = string.Format(@"SELECT id, is_random, requirement, name, bubble_text FROM interactive_objects ORDER BY name ");
        List<InteractiveObject> result = new List<InteractiveObject>();
        using (SqliteConnection connection = new SqliteConnection(connectionString))
        {
            using (SqliteCommand command = new SqliteCommand(query, connection))
            {
                connection.Open();
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        while (reader.Read())
                        {
                            InteractiveObject addCase = new InteractiveObject();
                            addCase.interactiveID = int.Parse(reader[0].ToString());
                            addCase.isRandom = (bool)reader[1];
                            addCase.requirementID = int.Parse(reader[2].ToString());
                            addCase.name = reader[3].ToString();
                            addCase.bubbleText = reader[4].ToString();
                            result.Add(addCase);
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex);
                        return null;
                    }
                }


            }

        }

        foreach (InteractiveObject c in result)
        {
            // Items are matched on interactiveID, the id just read, and attached through the same
            // AddCaseItem call the cases use.
            foreach (InteractiveItem it in GetInteractiveItems(c.interactiveID))
            {
                c.AddCaseItem(it);
            }
        }

        return result.ToArray();
    }

    #region Dialogs
    /// <summary>
    /// Each dialog row's description column holds the XML form of a Dialog. An XML error in any row
    /// is caught like a column error, so the method returns null instead of a partial array.
    /// </summary>
    public Dialog[] GetALLDialogs()
    {
        string query = string.Format(@"select id, description from dialog");
        List<Dialog> result = new List<Dialog>();
        using (SqliteConnection connection = new SqliteConnection(connectionString))
        {
            using (SqliteCommand command = new SqliteCommand(query, connection))
            {
                connection.Open();
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    string xml = string.Empty;
                    int dialID = 0;
                    try
                    {
                        while (reader.Read())
                        {
                            dialID = int.Parse(reader[0].ToString());
                            xml = reader[1].ToString();
                            // A new serializer is built for every row.
                            XmlSerializer deserializer = new XmlSerializer(typeof(Dialog));

                            TextReader textReader = new StringReader(xml);
                            Dialog newDialog = (Dialog)deserializer.Deserialize(textReader);
                            // The id column overrides any Id the XML carried, so the returned Id
                            // always matches the table row.
                            newDialog.Id = dialID;
                            result.Add(newDialog);

                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex);
                        return null;
                    }
                }

            }

        }

        return result.ToArray();
    }

    #endregion

    #region GetALL
    public Resource[] GetAllResources()
    {
        // Only items of type 1 that have a matching resource row are returned; items of type 1
        // without one are dropped by the inner join.
        string query = string.Format(@"SELECT it.id, it.name, it.description, it.weight, it.external_id, res.invisible, it.icon_path, res.special_item, res.special_type FROM item it INNER JOIN resource res on res.id = it.external_id WHERE it.type = 1");
        List<Resource> result = new List<Resource>();
        using (SqliteConnection connection = new SqliteConnection(connectionString))
        {
            using (SqliteCommand command = new SqliteCommand(query, connection))
            {
                connection.Open();
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        while (reader.Read())
                        {
                            Resource addItem = new Resource();
                            // Id is the item table's id, while External_id is the resource table's
                            // id; GetResource and GetResourcesSet look resources up by the latter.
                            addItem.Id = int.Parse(reader[0].ToString());
                            addItem.Name = reader[1].ToString();
                            addItem.Description = reader[2].ToString();
                            addItem.Weight = int.Parse(reader[3].ToString());
                            addItem.External_id = int.Parse(reader[4].ToString());
                            addItem.invisible = (bool)reader[5];
                            // Set in code rather than read, since the WHERE clause only admits
                            // type 1 items.
                            addItem.Type = Item.ItemType.Resource;
                            addItem.ImagePath = reader[6].ToString();
                            addItem.specialItem = (bool)reader[7];
                            // Any integer is accepted here, including one with no named member in
                            // ResourceSpecialType.
                            addItem.specialType = (ResourceSpecialType)int.Parse(reader[8].ToString());
                            result.Add(addItem);

                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex);
                        return null;
                    }
                }

            }

        }

        return result.ToArray();
    }

    /// <summary>
    /// Returns every type 0 item joined to its equip row, each with its active effects attached, or
    /// null when reading the rows fails.
    /// </summary>
    public Equipment[] GetAllEquipment()
    {
        // Fifteen columns; the index used for each field below must match its place in this list.
        string query = string.Format(@"SELECT item.id, name, item.description, item.weight, item.external_id,equip.cooldown, equip.rechargable, equip.max_uses, equip.resource_cost, equip.equip_type, equip.effect_path, item.icon_path, equip.graphics_path, equip.charge_resource_id, equip.charge_resource_cost FROM item INNER JOIN equip on equip.id = item.external_id WHERE item.type = 0 ");
        List<Equipment> result = new List<Equipment>();
        using (SqliteConnection connection = new SqliteConnection(connectionString))
        {
            using (SqliteCommand command = new SqliteCommand(query, connection))
            {
                connection.Open();
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        while (reader.Read())
                        {
                            Equipment addItem = new Equipment();
                            addItem.Id = int.Parse(reader[0].ToString());
                            addItem.Name = reader[1].ToString();
                            addItem.Description = reader[2].ToString();
                            addItem.Weight = int.Parse(reader[3].ToString());
                            addItem.External_id = int.Parse(reader[4].ToString());
                            addItem.Cooldown = int.Parse(reader[5].ToString());
                            addItem.Rechargable = (bool)reader[6];
                            addItem.MaxUses = int.Parse(reader[7].ToString());
                            addItem.ResourceCostID = int.Parse(reader[8].ToString());
                            addItem.EquipType = (EquipmentType)int.Parse(reader[9].ToString());
                            addItem.EffectPath = reader[10].ToString();
                            addItem.ImagePath = reader[11].ToString();
                            addItem.graphicsPath = reader[12].ToString();
                            addItem.chargeResourceID = int.Parse(reader[13].ToString());
                            addItem.chargeResourceCost = int.Parse(reader[14].ToString());
                            result.Add(addItem);

                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex);
                        return null;
                    }
                }

            }

        }

        foreach (Equipment e in result)
        {
            // Effects are looked up by External_id, which is equip.id, the key that
            // equip_effect.equip_id refers to. One extra connection is opened per equipment row.
            e.AddActiveEffects(GetActiveEffectsForEquip(e.External_id));
        }

        return result.ToArray();
    }

    /// <summary>
    /// Returns every recipe with its unlock list and resource cost filled in, or null when reading
    /// the rows fails.
    /// </summary>
    public Reciepe[] GetAllReciepes()
    {
        string query = string.Format("SELECT id, item_type, item_id, cost_knowledge, unlock_requirement, resource_set, reciepe_holder FROM reciepe");
        List<Reciepe> result = new List<Reciepe>();
        using (SqliteConnection connection = new SqliteConnection(connectionString))
        {
            using (SqliteCommand command = new SqliteCommand(query, connection))
            {
                connection.Open();
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        while (reader.Read())
                        {
                            Reciepe addItem = new Reciepe();
                            addItem.ReciepeId = int.Parse(reader[0].ToString());
                            addItem.ItType = (DataType)int.Parse(reader[1].ToString());
                            addItem.ItemID = int.Parse(reader[2].ToString());
                            addItem.KnowledgeCost = int.Parse(reader[3].ToString());
                            addItem.UnlockRequirement = new List<int>();
                            addItem.ResourceCostID = int.Parse(reader[5].ToString());
                            addItem.reciepeHolder = (RECIEPE_HOLDER)int.Parse(reader[6].ToString());
                            // Reads the same column as index 4, by name. For example "{3,7}"
                            // passes the length check and becomes the list 3, 7.
                            string requirements = reader["unlock_requirement"].ToString();
                            // Anything of two characters or fewer is skipped, which covers an
                            // empty value and "{}". A bare value such as "12" is also skipped,
                            // while "{5}" (three characters) yields 5.
                            if (requirements.Length > 2)
                            {
                                addItem.UnlockRequirement.AddRange(ParseIntArray(requirements));
                            }
                            result.Add(addItem);

                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex);
                        return null;
                    }
                }

            }

        }

        foreach (Reciepe re in result)
        {
            // resource_set (ResourceCostID) is a set id: all resource_set rows sharing it make up
            // the recipe's cost.
            Dictionary<Item, int> pairs = GetResourcesSet(re.ResourceCostID);
            foreach (var pair in pairs)
            {
                // Each item and count pair from the set becomes one cost entry, with false passed
                // as the third argument for every entry.
                ReciepePrice item = new ReciepePrice(pair.Key, pair.Value, false);
                re.AddResourceToCost(item);
            }
        }
        return result.ToArray();
    }

    /// <summary>
    /// Returns the active effects linked to one equip row through equip_effect, an empty array when
    /// it has none, or null on a row error.
    /// </summary>
    public ActiveEffect[] GetActiveEffectsForEquip(int equipID)
    {
        // equipID is an int, so the formatted WHERE clause always contains a plain number.
        string query = string.Format(@"SELECT active_effect.id, active_effect.stat_id, active_effect.delta, active_effect.is_self, active_effect.duration, active_effect.chance, active_effect.name, active_effect.icon_path from active_effect JOIN equip_effect on equip_effect.effect_id = active_effect.id WHERE equip_effect.equip_id = {0}", equipID);
        List<ActiveEffect> result = new List<ActiveEffect>();
        using (SqliteConnection connection = new SqliteConnection(connectionString))
        {
            using (SqliteCommand command = new SqliteCommand(query, connection))
            {
                connection.Open();
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        while (reader.Read())
                        {
                            ActiveEffect effect = new ActiveEffect();
                            effect.EffectID = int.Parse(reader[0].ToString());
                            effect.StatID = (UnitParametrs)int.Parse(reader[1].ToString());
                            effect.Delta = int.Parse(reader[2].ToString());
                            effect.IsSelf = (bool)reader[3];
                            effect.Duration = int.Parse(reader[4].ToString());
                            effect.Chance = int.Parse(reader[5].ToString());
                            effect.EffectName = reader[6].ToString();
                            effect.ImagePath = reader[7].ToString();
                            result.Add(effect);

                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex);
                        return null;
                    }
                }

            }

        }
        return result.ToArray();
    }

    /// <summary>
    /// Reads every active effect regardless of which equipment uses it.
    /// </summary>
    public ActiveEffect[] GetAllActiveEffects()
    {
        string query = string.Format(@"SELECT id, stat_id, delta, is_self, duration, chance, name, icon_path from active_effect");
        List<ActiveEffect> result = new List<ActiveEffect>();
        using (SqliteConnection connection = new SqliteConnection(connectionString))
        {
            using (SqliteCommand command = new SqliteCommand(query, connection))
            {
                connection.Open();
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        while (reader.Read())
                        {
                            ActiveEffect effect = new ActiveEffect();
                            effect.EffectID = int.Parse(reader[0].ToString());
                            // Unlike the other effect readers this unboxes reader[1] to int
                            // directly, so it succeeds only when the provider returns a boxed
                            // Int32 for stat_id; a boxed Int64 throws and the method returns null.
                            effect.StatID = (UnitParametrs)(int)reader[1];
                            effect.Delta = int.Parse(reader[2].ToString());
                            effect.IsSelf = (bool)reader[3];
                            effect.Duration = int.Parse(reader[4].ToString());
                            effect.Chance = int.Parse(reader[5].ToString());
                            effect.EffectName = reader[6].ToString();
                            effect.ImagePath = reader[7].ToString();
                            result.Add(effect);

                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex);
                        return null;
                    }
                }

            }

        }
        return result.ToArray();
    }

    /// <summary>
    /// Reads every passive effect, or returns null on a row error.
    /// </summary>
    public PassiveEffect[] GetAllPassiveEffects()
    {
        // Here delta precedes stat_id and name comes last; GetPassiveEffect selects name,
        // icon_path and description in a different order, and each method's indexes follow its own
        // SELECT.
        string query = string.Format("select id, delta, stat_id, icon_path, description, name from passive_effect");
        List<PassiveEffect> result = new List<PassiveEffect>();
        using (SqliteConnection connection = new SqliteConnection(connectionString))
        {
            using (SqliteCommand command = new SqliteCommand(query, connection))
            {
                connection.Open();
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        while (reader.Read())
                        {
                            PassiveEffect eff = new PassiveEffect();
                            eff.EffectID = int.Parse(reader[0].ToString());
                            eff.Delta = int.Parse(reader[1].ToString());
                            eff.StatID = (UnitParametrs)int.Parse(reader[2].ToString());
                            eff.ImagePath = reader[3].ToString();
                            eff.Description = reader[4].ToString();
                            eff.Name = reader[5].ToString();
                            result.Add(eff);

                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex);
                        return null;
                    }
                }

            }

        }

        return result.ToArray();
    }

    /// <summary>
    /// Returns every program with its resource cost attached, or null when reading the rows fails.
    /// </summary>
    public Program[] GetAllPrograms()
    {
        string query = string.Format("select id, out_resource_id, resource_to_craft, output_count, name, icon_path FROM program");
        List<Program> result = new List<Program>();
        using (SqliteConnection connection = new SqliteConnection(connectionString))
        {
            using (SqliteCommand command = new SqliteCommand(query, connection))
            {
                connection.Open();
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        while (reader.Read())
                        {
                            Program program = new Program();
                            program.ProgramId = int.Parse(reader[0].ToString());
                            program.OutResourceID = int.Parse(reader[1].ToString());
                            // resource_to_craft holds a resource_set id, which the loop after the
                            // read expands into cost entries.
                            program.ResourceCostID = int.Parse(reader[2].ToString());
                            program.OutputCount = int.Parse(reader[3].ToString());
                            program.Name = reader[4].ToString();
                            program.ImagePath = reader[5].ToString();
                            result.Add(program);

                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex);
                        return null;
                    }
                }

            }

        }

        foreach (Program program in result)
        {
            Dictionary<Item, int> pairs = GetResourcesSet(program.ResourceCostID);
            foreach (var pair in pairs)
            {
                ReciepePrice item = new ReciepePrice(pair.Key, pair.Value, false);
                program.AddResourceToCost(item);
            }
        }
        return result.ToArray();
    }

    /// <summary>
    /// Reads every gear row; gear carries no cost set, so no follow-up query runs.
    /// </summary>
    public Gear[] GetAllGear()
    {
        string query = string.Format("select id, output_resource_id, min_output, max_output, time_to_gain, name, icon_path FROM gear");
        List<Gear> result = new List<Gear>();
        using (SqliteConnection connection = new SqliteConnection(connectionString))
        {
            using (SqliteCommand command = new SqliteCommand(query, connection))
            {
                connection.Open();
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        while (reader.Read())
                        {
                            Gear gear = new Gear();
                            gear.GearID = int.Parse(reader[0].ToString());
                            gear.OutResourceID = int.Parse(reader[1].ToString());
                            gear.MinCount = int.Parse(reader[2].ToString());
                            gear.MaxCount = int.Parse(reader[3].ToString());
                            gear.TimeToGain = int.Parse(reader[4].ToString());
                            gear.Name = reader[5].ToString();
                            gear.ImagePath = reader[6].ToString();
                            result.Add(gear);

                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex);
                        return null;
                    }
                }

            }

        }
        return result.ToArray();
    }

    /// <summary>
    /// Reads every base improvement, or returns null on a row error.
    /// </summary>
    public BaseImprovement[] GetAllBaseImprovements()
    {
        string query = string.Format("select id, parameter_id, delta, name, icon_path, description FROM base_improvements");
        List<BaseImprovement> result = new List<BaseImprovement>();
        using (SqliteConnection connection = new SqliteConnection(connectionString))
        {
            using (SqliteCommand command = new SqliteCommand(query, connection))
            {
                connection.Open();
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        while (reader.Read())
                        {
                            BaseImprovement improvement = new BaseImprovement();
                            improvement.ImprovementID = int.Parse(reader[0].ToString());
                            // parameter_id is read as a BaseImprovementType, with any integer
                            // accepted.
                            improvement.Type = (BaseImprovementType)int.Parse(reader[1].ToString());
                            improvement.Delta = int.Parse(reader[2].ToString());
                            improvement.Name = reader[3].ToString();
                            improvement.ImagePath = reader[4].ToString();
                            improvement.Description = reader[5].ToString();
                            result.Add(improvement);

                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex);
                        return null;
                    }
                }

            }

        }
        return result.ToArray();
    }
    #endregion

    /// <summary>
    /// Returns the case with this id and its items. When no row matches, the new Case is returned
    /// with only its items lookup run; null means a read error, not a missing case.
    /// </summary>
    public Case GetCase(int caseID)
    {
        string query = string.Format(@"SELECT id, need_key, key_id, name, description, image_path FROM cases WHERE id = {0} ", caseID);
        Case addCase = new Case();
        using (SqliteConnection connection = new SqliteConnection(connectionString))
        {
            using (SqliteCommand command = new SqliteCommand(query, connection))
            {
                connection.Open();
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        // Each row overwrites the fields; with id as the key at most one row is
                        // expected.
                        while (reader.Read())
                        {
                            addCase.caseID = int.Parse(reader[0].ToString());
                            addCase.needKey = (bool)reader[1];
                            addCase.keyID = int.Parse(reader[2].ToString());
                            addCase.name = reader[3].ToString();
                            addCase.description = reader[4].ToString();
                            addCase.imagePath = reader[5].ToString();

                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex);
                        return null;
                    }
                }

            }

        }

        // Uses addCase.caseID, not the argument, so when no row matched the lookup runs with
        // whatever id a fresh Case holds.
        foreach (CaseItem item in GetCaseItems(addCase.caseID))
        {
            addCase.AddCaseItem(item);
        }
        return addCase;
    }

    /// <summary>
    /// Same as GetCase for interactive_objects; the parameter named caseID is an interactive object
    /// id.
    /// </summary>
    public InteractiveObject GetInteractiveObject(int caseID)
    {
        string query = string.Format(@"SELECT id, is_random, requirement, name, bubble_text FROM interactive_objects WHERE id = {0} ", caseID);
        InteractiveObject addCase = new InteractiveObject();
        using (SqliteConnection connection = new SqliteConnection(connectionString))
        {
            using (SqliteCommand command = new SqliteCommand(query, connection))
            {
                connection.Open();
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        while (reader.Read())
                        {
                            addCase.interactiveID = int.Parse(reader[0].ToString());
                            addCase.isRandom = (bool)reader[1];
                            addCase.requirementID = int.Parse(reader[2].ToString());
                            addCase.name = reader[3].ToString();
                            addCase.bubbleText = reader[4].ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex);
                        return null;
                    }
                }

            }

        }

        // Keyed by the id stored from the row, as in GetCase.
        foreach (InteractiveItem item in GetInteractiveItems(addCase.interactiveID))
        {
            addCase.AddCaseItem(item);
        }
        return addCase;
    }

    /// <summary>
    /// Reads the reward rows of one case; used only by the case loaders, which attach the result to
    /// their Case objects.
    /// </summary>
    CaseItem[] GetCaseItems(int caseID)
    {
        // The implicit join on cases only returns items whose case row exists; an unknown caseID
        // gives an empty array.
        string query = string.Format(@"SELECT it.item_type, it.item_id, it.min_count, it.max_count, it.chance FROM cases cs, case_items it WHERE  it.case_id = cs.id AND cs.id = {0}", caseID);
        List<CaseItem> result = new List<CaseItem>();
        using (SqliteConnection connection = new SqliteConnection(connectionString))
        {
            using (SqliteCommand command = new SqliteCommand(query, connection))
            {
                connection.Open();
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        while (reader.Read())
                        {
                            CaseItem item = new CaseItem();
                            item.itemType = (DataType)int.Parse(reader[0].ToString());
                            item.itemID = int.Parse(reader[1].ToString());
                            item.itemMinCount = int.Parse(reader[2].ToString());
                            item.itemMaxCount = int.Parse(reader[3].ToString());
                            item.chance = int.Parse(reader[4].ToString());
                            result.Add(item);

                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex);
                        return null;
                    }
                }

            }

        }
        return result.ToArray();
    }

    /// <summary>
    /// Reads the rows of interactive_items whose case_id column points at the given interactive
    /// object.
    /// </summary>
    InteractiveItem[] GetInteractiveItems(int caseID)
    {
        string query = string.Format(@"SELECT it.item_type, it.item_id, it.min_count, it.max_count, it.chance FROM interactive_objects cs, interactive_items it WHERE  it.case_id = cs.id AND cs.id = {0}", caseID);
        List<InteractiveItem> result = new List<InteractiveItem>();
        using (SqliteConnection connection = new SqliteConnection(connectionString))
        {
            using (SqliteCommand command = new SqliteCommand(query, connection))
            {
                connection.Open();
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        while (reader.Read())
                        {
                            InteractiveItem item = new InteractiveItem();
                            item.itemType = (DataType)int.Parse(reader[0].ToString());
                            item.itemID = int.Parse(reader[1].ToString());
                            item.itemMinCount = int.Parse(reader[2].ToString());
                            item.itemMaxCount = int.Parse(reader[3].ToString());
                            item.chance = int.Parse(reader[4].ToString());
                            result.Add(item);

                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex);
                        return null;
                    }
                }

            }

        }
        return result.ToArray();
    }

    #region GetSingle

    /// <summary>
    /// Returns the description text of global_settings row 1: an empty string if that row is
    /// missing, null on a read error.
    /// </summary>
    public string GetGlobalMap()
    {
        SqliteConnection connection = new SqliteConnection(connectionString);

        string query = string.Format("select description from global_settings WHERE id = 1");
        SqliteCommand command = new SqliteCommand(query, connection);
        connection.Open();
        // Open and ExecuteReader are outside the try, so their exceptions reach the caller.
        SqliteDataReader reader = command.ExecuteReader();

        string result = string.Empty;
        try
        {
            // If several rows matched, the last one read wins.
            while (reader.Read())
            {
                result = reader[0].ToString();
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
            connection.Dispose();
            return null;
        }

        // The connection is disposed on both paths. The reader and command are not wrapped in
        // using.
        connection.Dispose();
        return result;
    }

    /// <summary>
    /// Same as GetGlobalMap but reads global_settings row 2.
    /// </summary>
    public string GetGlobalSettings()
    {
        SqliteConnection connection = new SqliteConnection(connectionString);

        string query = string.Format("select description from global_settings WHERE id = 2");
        SqliteCommand command = new SqliteCommand(query, connection);
        connection.Open();
        SqliteDataReader reader = command.ExecuteReader();

        string result = string.Empty;
        try
        {
            while (reader.Read())
            {
                result = reader[0].ToString();
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
            connection.Dispose();
            return null;
        }

        connection.Dispose();
        return result;
    }

    /// <summary>
    /// Returns the improvement with this id, an unfilled BaseImprovement when none matches, or null
    /// on a row error.
    /// </summary>
    public BaseImprovement GetBaseImprovement(int improvementID)
    {
        string query = string.Format("select id, parameter_id, delta, name, icon_path,description FROM base_improvements WHERE id = {0}", improvementID);
        BaseImprovement result = new BaseImprovement();
        using (SqliteConnection connection = new SqliteConnection(connectionString))
        {
            using (SqliteCommand command = new SqliteCommand(query, connection))
            {
                connection.Open();
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        while (reader.Read())
                        {
                            result.ImprovementID = int.Parse(reader[0].ToString());
                            result.Type = (BaseImprovementType)int.Parse(reader[1].ToString());
                            result.Delta = int.Parse(reader[2].ToString());
                            result.Name = reader[3].ToString();
                            result.ImagePath = reader[4].ToString();
                            result.Description = reader[5].ToString();

                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex);
                        return null;
                    }
                }

            }

        }
        return result;
    }


    /// <summary>
    /// Returns the dialog with this id rebuilt from its XML. Unlike GetALLDialogs, deserialization
    /// runs outside any catch, so bad XML throws to the caller.
    /// </summary>
    public Dialog GetDialog(int dialID)
    {
        string query = string.Format(@"select id, description from dialog WHERE id = {0}",dialID);
        string xml = string.Empty;
        int dialogID = 0;
        using (SqliteConnection connection = new SqliteConnection(connectionString))
        {
            using (SqliteCommand command = new SqliteCommand(query, connection))
            {
                connection.Open();
                using (SqliteDataReader reader = command.ExecuteReader())
                {

                    try
                    {
                        // Only the id and raw XML are kept here; parsing waits until the
                        // connection is closed.
                        while (reader.Read())
                        {
                            dialogID = int.Parse(reader[0].ToString());
                            xml = reader[1].ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex);
                        return null;
                    }
                }

            }

        }
        // When no row matched, xml is still string.Empty and Deserialize throws
        // InvalidOperationException, so an unknown id raises an exception rather than returning
        // null.
        XmlSerializer deserializer = new XmlSerializer(typeof(Dialog));

        using (TextReader textReader = new StringReader(xml))
        {
            try {
                Dialog d = (Dialog)deserializer.Deserialize(textReader);
                d.Id = dialogID;
                return d;
            } finally
            {
                textReader.Dispose();
            }
        }

        
    }

    /// <summary>
    /// Looks a resource up by the resource table id. For example GetResource(4) matches the type 1
    /// item whose external_id is 4, and the returned Id is that item's own id.
    /// </summary>
    public Resource GetResource(int resourceID)
    {
        Resource addItem = new Resource();
        // The filter is on it.external_id, not it.id, which is why callers pass the same value
        // held in External_id.
        string query = string.Format(@"SELECT it.id, it.name, it.description, it.weight, it.external_id, res.invisible, it.icon_path, res.special_item, res.special_type FROM item it INNER JOIN resource res on res.id = it.external_id WHERE it.type = 1 AND it.external_id = {0}", resourceID);
        using (SqliteConnection connection = new SqliteConnection(connectionString))
        {
            using (SqliteCommand command = new SqliteCommand(query, connection))
            {
                connection.Open();
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        while (reader.Read())
                        {
                            addItem.Id = int.Parse(reader[0].ToString());
                            addItem.Name = reader[1].ToString();
                            addItem.Description = reader[2].ToString();
                            addItem.Weight = int.Parse(reader[3].ToString());
                            addItem.External_id = int.Parse(reader[4].ToString());
                            addItem.invisible = (bool)reader[5];
                            addItem.Type = Item.ItemType.Resource;
                            addItem.ImagePath = reader[6].ToString();
                            addItem.specialItem = (bool)reader[7];
                            addItem.specialType = (ResourceSpecialType)int.Parse(reader[8].ToString());

                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex);
                        return null;
                    }
                }

            }

        }

        return addItem;
    }

    /// <summary>
    /// Looks equipment up by equip.id and attaches its active effects; null on a row error.
    /// </summary>
    public Equipment GetEquipment(int equipID)
    {
        string query = string.Format(@"SELECT item.id, name, item.description, item.weight, item.external_id,equip.cooldown, equip.rechargable, equip.max_uses, equip.resource_cost, equip.equip_type, equip.effect_path, item.icon_path, equip.graphics_path, equip.charge_resource_id, equip.charge_resource_cost FROM item INNER JOIN equip on equip.id = item.external_id WHERE item.type = 0 AND equip.id = {0} ", equipID);
        Equipment addItem = new Equipment();
        using (SqliteConnection connection = new SqliteConnection(connectionString))
        {
            using (SqliteCommand command = new SqliteCommand(query, connection))
            {
                connection.Open();
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        while (reader.Read())
                        {
                            addItem.Id = int.Parse(reader[0].ToString());
                            addItem.Name = reader[1].ToString();
                            addItem.Description = reader[2].ToString();
                            addItem.Weight = int.Parse(reader[3].ToString());
                            addItem.External_id = int.Parse(reader[4].ToString());
                            addItem.Cooldown = int.Parse(reader[5].ToString());
                            addItem.Rechargable = (bool)reader[6];
                            addItem.MaxUses = int.Parse(reader[7].ToString());
                            addItem.ResourceCostID = int.Parse(reader[8].ToString());
                            addItem.EquipType = (EquipmentType)int.Parse(reader[9].ToString());
                            addItem.EffectPath = reader[10].ToString();
                            addItem.ImagePath = reader[11].ToString();
                            addItem.graphicsPath = reader[12].ToString();
                            addItem.chargeResourceID = int.Parse(reader[13].ToString());
                            addItem.chargeResourceCost = int.Parse(reader[14].ToString());
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex);
                        return null;
                    }
                }
                // Runs while this method's connection is still open, after its reader is disposed;
                // the effect lookup opens its own second connection.
                addItem.AddActiveEffects(GetActiveEffectsForEquip(addItem.External_id));
            }

        }
        return addItem;
    }

    /// <summary>
    /// Same mapping as GetAllReciepes for one id, followed by the cost lookup; returns null on a
    /// row error.
    /// </summary>
    public Reciepe GetReciepe(int recID)
    {
        string query = string.Format("SELECT id, item_type, item_id, cost_knowledge, unlock_requirement, resource_set, reciepe_holder FROM reciepe WHERE id = {0} ", recID);
        Reciepe addItem = new Reciepe();
        using (SqliteConnection connection = new SqliteConnection(connectionString))
        {
            using (SqliteCommand command = new SqliteCommand(query, connection))
            {
                connection.Open();
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        while (reader.Read())
                        {
                            addItem.ReciepeId = int.Parse(reader[0].ToString());
                            addItem.ItType = (DataType)int.Parse(reader[1].ToString());
                            addItem.ItemID = int.Parse(reader[2].ToString());
                            addItem.KnowledgeCost = int.Parse(reader[3].ToString());
                            addItem.UnlockRequirement = new List<int>();
                            // Parsed before columns 5 and 6, so a malformed list such as "{1,x}"
                            // aborts the row and the method returns null. Spaces are fine: "{1,
                            // 2}" gives 1 and 2.
                            string requirements = reader["unlock_requirement"].ToString();
                            if (requirements.Length > 2)
                            {
                                addItem.UnlockRequirement.AddRange(ParseIntArray(requirements));
                            }
                            addItem.ResourceCostID = int.Parse(reader[5].ToString());
                            addItem.reciepeHolder = (RECIEPE_HOLDER)int.Parse(reader[6].ToString());

                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex);
                        return null;
                    }
                }

            }

        }
        Dictionary<Item, int> pairs = GetResourcesSet(addItem.ResourceCostID);
        foreach (var pair in pairs)
        {
            ReciepePrice item = new ReciepePrice(pair.Key, pair.Value, false);
            addItem.AddResourceToCost(item);
        }
        return addItem;
    }

    /// <summary>
    /// Turns a brace-wrapped, comma-separated list into ints. For example "{3,7}" becomes "3,7",
    /// then the pieces "3" and "7", then 3 and 7.
    /// </summary>
    int[] ParseIntArray(string str)
    {
        str = str.Replace("{", string.Empty);
        str = str.Replace("}", string.Empty);
        // An empty piece, as in "{3,}" or "{,3}", reaches int.Parse as an empty string and throws
        // FormatException; callers catch it and return null.
        string[] arr = str.Split(new char[] { ',' });
        // int.Parse allows surrounding whitespace, so " 7" converts to 7.
        return Array.ConvertAll(arr, int.Parse);
    }
    /// <summary>
    /// Returns one active effect by id, an unfilled ActiveEffect when none matches, or null on a
    /// row error.
    /// </summary>
    public ActiveEffect GetActiveEffect(int effectID)
    {
        string query = string.Format(@"SELECT id, stat_id, delta, is_self, duration, chance, name, icon_path from active_effect WHERE id = {0}", effectID);
        ActiveEffect effect = new ActiveEffect();
        using (SqliteConnection connection = new SqliteConnection(connectionString))
        {
            using (SqliteCommand command = new SqliteCommand(query, connection))
            {
                connection.Open();
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        while (reader.Read())
                        {
                            effect.EffectID = int.Parse(reader[0].ToString());
                            effect.StatID = (UnitParametrs)int.Parse(reader[1].ToString());
                            effect.Delta = int.Parse(reader[2].ToString());
                            effect.IsSelf = (bool)reader[3];
                            effect.Duration = int.Parse(reader[4].ToString());
                            effect.Chance = int.Parse(reader[5].ToString());
                            effect.EffectName = reader[6].ToString();
                            effect.ImagePath = reader[7].ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex);
                        return null;
                    }
                }

            }

        }

        return effect;
    }

    /// <summary>
    /// Returns one passive effect by id, or null on a row error.
    /// </summary>
    public PassiveEffect GetPassiveEffect(int effectID)
    {
        // Column order differs from GetAllPassiveEffects: name is index 3 here, and the reads
        // below follow this order.
        string query = string.Format("select id, delta, stat_id, name, icon_path, description from passive_effect WHERE id = {0}", effectID);
        PassiveEffect eff = new PassiveEffect();
        using (SqliteConnection connection = new SqliteConnection(connectionString))
        {
            using (SqliteCommand command = new SqliteCommand(query, connection))
            {
                connection.Open();
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        while (reader.Read())
                        {
                            eff.EffectID = int.Parse(reader[0].ToString());
                            eff.Delta = int.Parse(reader[1].ToString());
                            eff.StatID = (UnitParametrs)int.Parse(reader[2].ToString());
                            eff.Name = reader[3].ToString();
                            eff.ImagePath = reader[4].ToString();
                            eff.Description = reader[5].ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex);
                        return null;
                    }
                }

            }

        }
        return eff;
    }

    /// <summary>
    /// Returns one program by id with its resource cost attached, or null on a row error.
    /// </summary>
    public Program GetProgram(int programID)
    {
        string query = string.Format("select id, out_resource_id, resource_to_craft, output_count, name, icon_path FROM program WHERE id = {0}", programID);
        Program program = new Program();
        using (SqliteConnection connection = new SqliteConnection(connectionString))
        {
            using (SqliteCommand command = new SqliteCommand(query, connection))
            {
                connection.Open();
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        while (reader.Read())
                        {
                            program.ProgramId = int.Parse(reader[0].ToString());
                            program.OutResourceID = int.Parse(reader[1].ToString());
                            program.ResourceCostID = int.Parse(reader[2].ToString());
                            program.OutputCount = int.Parse(reader[3].ToString());
                            program.Name = reader[4].ToString();
                            program.ImagePath = reader[5].ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex);
                        return null;
                    }
                }

            }

        }

        // Runs even when no row matched, with the ResourceCostID a fresh Program holds.
        Dictionary<Item, int> pairs = GetResourcesSet(program.ResourceCostID);
        foreach (var pair in pairs)
        {
            ReciepePrice item = new ReciepePrice(pair.Key, pair.Value, false);
            program.AddResourceToCost(item);
        }
        return program;
    }

    /// <summary>
    /// Returns one gear row by id, or null on a row error.
    /// </summary>
    public Gear GetGear(int gearID)
    {
        string query = string.Format("select id, output_resource_id, min_output, max_output, time_to_gain, name, icon_path FROM gear WHERE id = {0}", gearID);
        Gear gear = new Gear();
        using (SqliteConnection connection = new SqliteConnection(connectionString))
        {
            using (SqliteCommand command = new SqliteCommand(query, connection))
            {
                connection.Open();
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        while (reader.Read())
                        {
                            // Columns are read by name here, so reordering the SELECT list does
                            // not change the mapping, but renaming a column does.
                            gear.GearID = int.Parse(reader["id"].ToString());
                            gear.OutResourceID = int.Parse(reader["output_resource_id"].ToString());
                            gear.MinCount = int.Parse(reader["min_output"].ToString());
                            gear.MaxCount = int.Parse(reader["max_output"].ToString());
                            gear.TimeToGain = int.Parse(reader["time_to_gain"].ToString());
                            gear.Name = reader["name"].ToString();
                            gear.ImagePath = reader["icon_path"].ToString();

                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex);
                        return null;
                    }
                }

            }

        }
        return gear;
    }

    /// <summary>
    /// Expands a resource_set id into item and count pairs. resource_id points at an equip id or a
    /// resource id depending on is_equip.
    /// </summary>
    public Dictionary<Item, int> GetResourcesSet(int set_id)
    {
        // The condition pairs is_equip = 1 with type 0 items and is_equip = 0 with type 1 items.
        // For example a row (set 4, is_equip 0, resource_id 2, count 5) matches the type 1 item
        // whose external_id is 2 and yields that item mapped to 5.
        string query = string.Format(@"SELECT it.id, it.name, it.description, it.weight, it.external_id, res.is_equip, it.icon_path, res.count FROM item it, resource_set res WHERE  res.resource_id = it.external_id AND ((res.is_equip = 1 AND it.type = 0) OR (res.is_equip = 0 AND it.type = 1)) AND res.set_id = {0}", set_id);
        Dictionary<Item, int> result = new Dictionary<Item, int>();
        using (SqliteConnection connection = new SqliteConnection(connectionString))
        {
            using (SqliteCommand command = new SqliteCommand(query, connection))
            {
                connection.Open();
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        while (reader.Read())
                        {
                            Item addItem = new Item();
                            addItem.Id = int.Parse(reader[0].ToString());
                            addItem.Name = reader[1].ToString();
                            addItem.Description = reader[2].ToString();
                            addItem.Weight = int.Parse(reader[3].ToString());
                            addItem.External_id = int.Parse(reader[4].ToString());
                            // The type is derived from is_equip, which the WHERE clause has
                            // already matched to the item's type column.
                            addItem.Type = (bool)reader[5] ? Item.ItemType.Equipment : Item.ItemType.Resource;
                            addItem.ImagePath = reader[6].ToString();
                            // Dictionary.Add throws on a key already present; the catch turns that
                            // into a null result for the whole set.
                            result.Add(addItem, int.Parse(reader[7].ToString()));

                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex);
                        return null;
                    }
                }

            }

        }

        return result;
    }
    #endregion


    /// <summary>
    /// Writes the given JSON text into the description column of the game_parameter table.
    /// </summary>
    public void UpdateGameParameters(string json)
    {
        SqliteConnection connection = new SqliteConnection(connectionString);
        connection.Open();

        // There is no WHERE clause, so every row in game_parameter receives the same description.
        string sql = string.Format("update {0} SET description = @description", "game_parameter");
        Debug.Log(sql);
        SqliteCommand command = new SqliteCommand(sql, connection);
        // Bound as a parameter, so quotes inside the JSON need no escaping; the logged SQL shows
        // the placeholder, not the JSON.
        command.Parameters.AddWithValue("@description", json);
        command.ExecuteNonQuery();

        connection.Dispose();
    }
}
