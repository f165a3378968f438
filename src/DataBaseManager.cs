/*
 * A static facade over two lazily created managers. Adding, removing and updating elements, and
 * saving global settings, go through the Postgres manager. Single and listed element reads, plus
 * the global settings and map, come from the SQLite manager. CopyDBToSQLite fills SQLite from a
 * Postgres dump. Each public method calls Connect first, then switches on DataType to the matching
 * typed call. Unknown types are logged as errors, and read methods return null for them. Dialog
 * reads add localized text parsed from the "locale" text resource.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataBaseManager
{
    /// <summary>
    /// Public and static. Created by Connect or ChangeDBName on first use.
    /// </summary>
    public static PostgreManager PostgreManager;
    public static SQLiteManager SQLiteManager;

    public static Dictionary<string, string> LoadedNames = new Dictionary<string, string>(4);
    /// <summary>
    /// Passed to PostgreManager only through ChangeDBName. Connect builds the manager with its
    /// parameterless constructor.
    /// </summary>
    private static string dbName = "CasualStoryTest";

    public static string GetDBName()
    {
        return dbName;
    }
    
    /// <summary>
    /// Redirects an existing Postgres manager or creates one with the new name. The SQLite manager
    /// is not touched.
    /// </summary>
    public static void ChangeDBName(string name)
    {
        dbName = name;
        Debug.Log("DB changed to: " + name);
        if (PostgreManager == null)
        {
            PostgreManager = new PostgreManager(dbName);
        } 
        else
        {
            PostgreManager.SetDBName(dbName);
        }
    }
    
    /// <summary>
    /// Creates only the managers that are still null, so calling it repeatedly is harmless. Every
    /// public method calls it so that callers need no setup step.
    /// </summary>
    public static void Connect()
    {
        if (PostgreManager == null)
        {
            PostgreManager = new PostgreManager();
        }
        if (SQLiteManager == null)
        {
            SQLiteManager = new SQLiteManager();
        }
    }

    public static string GetGlobalGameSettings()
    {
        Connect();
        return SQLiteManager.GetGlobalSettings();
    }

    public static string GetGlobalMap()
    {
        Connect();
        return SQLiteManager.GetGlobalMap();
    }

    /// <summary>
    /// Connect runs first so the SQLite manager exists before the dump is loaded.
    /// </summary>
    public static void CopyDBToSQLite()
    {
        Connect();
        SQLiteManager.LoadPostgresDump();
    }
    
    /// <summary>
    /// Inserts a new row through Postgres and returns a fresh in-memory object carrying only the
    /// returned ID. The ID field differs by type, and all other fields keep their constructor
    /// defaults. An unknown type logs an error and returns null.
    /// </summary>
    public static IDataBase AddElement(DataType type)
    {
        Connect();
        switch (type)
        {
            case DataType.Resources:
                {
                    var data = new Resource();
                    data.External_id = PostgreManager.AddResource();
                    return data;
                }
            case DataType.Equipment:
                {
                    var data = new Equipment();
                    data.External_id = PostgreManager.AddEquip();
                    return data;
                }
            case DataType.Cases:
            {
                var data = new Case();
                data.caseID = PostgreManager.AddCase();
                return data;
            }
            case DataType.InteractiveObject:
            {
                var data = new InteractiveObject();
                data.interactiveID = PostgreManager.AddInteractiveObject();
                return data;
            }
            case DataType.Gear:
            {
                var data = new Gear();
                data.GearID = PostgreManager.AddGear();
                return data;
            }
            case DataType.Reciepe:
            {
                var data = new Reciepe();
                data.ReciepeId = PostgreManager.AddReciepe();
                return data;
            }
            case DataType.Program:
            {
                var data = new Program();
                data.ProgramId = PostgreManager.AddProgram();
                return data;
            }
            case DataType.PassiveEffect:
            {
                var data = new PassiveEffect();
                data.EffectID = PostgreManager.AddPassiveEffect();
                return data;
            }
            case DataType.BaseImprovement:
            {
                var data = new BaseImprovement();
                data.ImprovementID = PostgreManager.AddBaseImprovement();
                return data;
            }
            case DataType.ActiveEffect:
            {
                var data = new ActiveEffect();
                data.EffectID = PostgreManager.AddActiveEffect();
                return data;
            }
            case DataType.Dialog:
            {
                var data = new Dialog();
                data.Id = PostgreManager.AddDialog();
                return data;
            }
            default:
                Debug.LogError("Error database type: " + type);
                break;
        }
        return null;
    }

    /// <summary>
    /// Reads one element from SQLite by ID. Dialogs are the exception: after loading, their text
    /// fields are filled from the locale resource for the current language.
    /// </summary>
    public static IDataBase GetElement(int id, DataType type, bool raw = false)
    {
        Connect();
        switch (type)
        {
            case DataType.Resources:
                return SQLiteManager.GetResource(id);
            case DataType.Equipment:
                return SQLiteManager.GetEquipment(id);
            case DataType.Gear:
                return SQLiteManager.GetGear(id);
            case DataType.Reciepe:
                return SQLiteManager.GetReciepe(id);
            case DataType.Program:
                return SQLiteManager.GetProgram(id);
            case DataType.PassiveEffect:
                return SQLiteManager.GetPassiveEffect(id);
            case DataType.BaseImprovement:
                return SQLiteManager.GetBaseImprovement(id);
            case DataType.ActiveEffect:
                return SQLiteManager.GetActiveEffect(id);
            case DataType.Dialog:
            {
                var dialog = SQLiteManager.GetDialog(id);

                Debug.Log("SQLITE Getting text for dlg" + id + " CurDB: " + DataBaseManager.GetDBName());

                // Each locale line is tab-separated. Field 0 is a key, field 1 holds the Russian
                // text, and field 2 holds the text used for both English and Italian. Other
                // languages set no text.
                TextAsset locale = Resources.Load("locale") as TextAsset;
                string[] lines = locale.text.Split(new char[] { '\n' });
                foreach (var line in lines)
                {
                    // A line that fails to parse, such as a key with no '_', a non-numeric ID, a
                    // missing column or an empty line, is logged and skipped without stopping the
                    // loop.
                    try
                    {
                        string[] fields = line.Split(new char[] { '\t' });

                        // Worked example for the key "d12_title": index is 3 and numberString is
                        // "d12". Dropping the first character gives the number 12, and textID
                        // becomes "title".
                        int index = fields[0].IndexOf('_');
                        var numberString = fields[0].Substring(0, index);
                        int number = int.Parse(numberString.Remove(0, 1).Trim());

                        // Matches against the loaded dialog's own Id and skips lines that belong
                        // to other dialogs.
                        if (number != dialog.Id)
                            continue;

                        var textID = fields[0].Substring(index + 1, fields[0].Length - index - 1);
                        switch (Language.CurrentLanguage())
                        {
                            case LanguageCode.RU:
                                // Stored text writes line breaks as the literal "char(10)". These
                                // are turned into real newlines before the field is set.
                                dialog.SetTextField(textID, fields[1].Replace("char(10)", "\n"));
                                break;
                            case LanguageCode.EN:
                            case LanguageCode.IT:
                                dialog.SetTextField(textID, fields[2].Replace("char(10)", "\n"));
                                break;
                        }
                    }
                    catch (Exception)
                    {
                        Debug.Log("Failed to parse dialog text. Src: " + line);
                    }
                }

                // Runs after all text fields are set for this dialog.
                dialog.CalculateMaxID();
                return dialog;
            }
            case DataType.Cases:
                return SQLiteManager.GetCase(id);
            case DataType.InteractiveObject:
                return SQLiteManager.GetInteractiveObject(id);
            default:
                Debug.LogError("Error database type: " + type);
                break;
        }
        return null;
    }

    /// <summary>
    /// Deletes only through Postgres. Nothing here touches the SQLite copy. Removing a resource is
    /// logged at error level.
    /// </summary>
    public static void RemoveElement(int id, DataType type)
    {
        Connect();
        switch (type)
        {
            case DataType.Resources:
                Debug.LogError("Remove: " + id);
                PostgreManager.RemoveResource(id);
                break;
            case DataType.Equipment:
                PostgreManager.RemoveEquip(id);
                break;
            case DataType.Cases:
                PostgreManager.RemoveCase(id);
                break;
            case DataType.InteractiveObject:
                PostgreManager.RemoveInteractiveObject(id);
                break;
            case DataType.Gear:
                PostgreManager.RemoveGear(id);
                break;
            case DataType.Reciepe:
                PostgreManager.RemoveReciepe(id);
                break;
            case DataType.Program:
                PostgreManager.RemoveProgram(id);
                break;
            case DataType.PassiveEffect:
                PostgreManager.RemovePassiveEffect(id);
                break;
            case DataType.BaseImprovement:
                PostgreManager.RemoveBaseImprovement(id);
                break;
            case DataType.ActiveEffect:
                PostgreManager.RemoveActiveEffect(id);
                break;
            case DataType.Dialog:
                PostgreManager.RemoveDialog(id);
                break;
            default:
                Debug.LogError("Error database type: " + type);
                break;
        }
    }

    /// <summary>
    /// Copies the typed list from SQLite into a List&lt;IDataBase&gt;. If the source returns null,
    /// the result is null rather than an empty list. Dialogs get CalculateMaxID but no locale text
    /// here, unlike in GetElement.
    /// </summary>
    public static List<IDataBase> GetElements(DataType type)
    {
        Connect();
        var result = new List<IDataBase>();

        switch (type)
        {
            case DataType.Resources:
                {
                    var resources = SQLiteManager.GetAllResources();
                    if (resources == null) return null;
                    foreach (var resource in resources)
                    {
                        result.Add(resource);
                    }

                    return result;
                }
            case DataType.Equipment:
                {
                    var equipment = SQLiteManager.GetAllEquipment();
                    if (equipment == null) return null;
                    foreach (var item in equipment)
                    {
                        result.Add(item);
                    }

                    return result;
                }
            case DataType.Gear:
                {
                    var gear = SQLiteManager.GetAllGear();
                    if (gear == null) return null;
                    foreach (var item in gear)
                    {
                        result.Add(item);
                    }

                    return result;
                }
            case DataType.Reciepe:
                {
                    var reciepe = SQLiteManager.GetAllReciepes();
                    if (reciepe == null) return null;
                    foreach (var item in reciepe)
                    {
                        result.Add(item);
                    }

                    return result;
                }
            case DataType.Program:
                {
                    var programs = SQLiteManager.GetAllPrograms();
                    if (programs == null) return null;
                    foreach (var item in programs)
                    {
                        result.Add(item);
                    }

                    return result;
                }
            case DataType.Cases:
                {
                    var cases = SQLiteManager.GetAllCases();
                    if (cases == null) return null;
                    foreach (var item in cases)
                    {
                        result.Add(item);
                    }

                    return result;
                }
            case DataType.InteractiveObject:
                {
                    var elements = SQLiteManager.GetAllInteractiveObjects();
                    if (elements == null) return null;
                    foreach (var item in elements)
                    {
                        result.Add(item);
                    }

                    return result;
                }
            case DataType.PassiveEffect:
                {
                    var effects = SQLiteManager.GetAllPassiveEffects();
                    if (effects == null) return null;
                    foreach (var effect in effects)
                    {
                        result.Add(effect);
                    }

                    return result;
                }
            case DataType.ActiveEffect:
                {
                    var effects = SQLiteManager.GetAllActiveEffects();
                    if (effects == null) return null;
                    foreach (var effect in effects)
                    {
                        result.Add(effect);
                    }

                    return result;
                }
            case DataType.BaseImprovement:
                {
                    var improvements = SQLiteManager.GetAllBaseImprovements();
                    if (improvements == null) return null;
                    foreach (var imp in improvements)
                    {
                        result.Add(imp);
                    }

                    return result;
                }
            case DataType.Dialog:
                {
                    var dialogs = SQLiteManager.GetALLDialogs();
                    if (dialogs == null) return null;
                    foreach (var dialog in dialogs)
                    {
                        dialog.CalculateMaxID();
                        result.Add(dialog);
                    }

                    return result;
                }
            default:
                Debug.LogError("Error database type: " + type);
                break;
        }
        return null;
    }

    /// <summary>
    /// An overload keyed by an int ID that reads from Postgres, not SQLite. Each key/value pair
    /// becomes a ReciepePrice with false as the third argument. Null from the manager gives null.
    /// </summary>
    public static List<ReciepePrice> GetElements(int id)
    {
        Connect();
        var result = new List<ReciepePrice>();        
        var resourcesSet = PostgreManager.GetResourcesSet(id);

        if (resourcesSet == null) return null;

        foreach (var item in resourcesSet)
        {
            result.Add(new ReciepePrice(item.Key, item.Value, false));
        }

        return result;
    }

    /// <summary>
    /// Casts with 'as', so data whose type does not match the DataType is passed on as null. All
    /// updates go to Postgres.
    /// </summary>
    public static void UpdateElement(IDataBase data, DataType type)
    {
        Connect();
        switch (type)
        {
            case DataType.Resources:
                var resource = data as Resource; 
                PostgreManager.UpdateResource(resource);
                break;
            case DataType.Equipment:
                var equipment = data as Equipment;
                PostgreManager.UpdateEquipment(equipment);
                break;
            case DataType.Cases:
                var c = data as Case;
                PostgreManager.UpdateCase(c);
                break;
            case DataType.InteractiveObject:
                var elem = data as InteractiveObject;
                PostgreManager.UpdateInteractiveObject(elem);
                break;
            case DataType.Gear:
                var gear = data as Gear;
                PostgreManager.UpdateGear(gear);
                break;
            case DataType.Reciepe:
                var reciepe = data as Reciepe;
                PostgreManager.UpdateReciepe(reciepe);
                break;
            case DataType.Program:
                var program = data as Program;
                PostgreManager.UpdateProgram(program);
                break;
            case DataType.PassiveEffect:
                var passive = data as PassiveEffect;
                PostgreManager.UpdatePassiveEffect(passive);
                break;
            case DataType.ActiveEffect:
                var active = data as ActiveEffect;
                PostgreManager.UpdateActiveEffect(active);
                break;
            case DataType.BaseImprovement:
                var imp = data as BaseImprovement;
                PostgreManager.UpdateBaseImprovement(imp);
                break;
            case DataType.Dialog:
                var dialog = data as Dialog;
                PostgreManager.UpdateDialog(dialog);
                break;
            default:
                Debug.LogError("Error database type: " + type);
                break;
        }
    }
}
