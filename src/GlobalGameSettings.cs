/*
 * Holds game-wide defaults: player save info, the default weapon and the default start node. They
 * round-trip as XML through XmlSerializer. Save writes the XML through the Postgres manager, while
 * Load reads it through the SQLite path.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

[System.Serializable]
public class GlobalGameSettings
{
    public PlayerSaveInfo Player;
    public int DefaultWeapon;
    public int DefaultStartNode;

    public GlobalGameSettings()
    {
        Player = new PlayerSaveInfo();
        DefaultWeapon = 0;
        DefaultStartNode = 0;
    }

    /// <summary>
    /// Copies each field by plain assignment.
    /// </summary>
    public GlobalGameSettings(GlobalGameSettings settings)
    {
        Player = settings.Player;
        DefaultWeapon = settings.DefaultWeapon;
        DefaultStartNode = settings.DefaultStartNode;
    }

    public string Serialize()
    {
        var serializer = new XmlSerializer(typeof (GlobalGameSettings));
        var sw        = new StringWriter();
        serializer.Serialize(sw, this);
        return sw.ToString();
    }

    public static GlobalGameSettings DeSerialize(string info)
    {
        var serializer = new XmlSerializer(typeof (GlobalGameSettings));
        // DTDs are ignored and no resolver is set, so the XML reader does not process DTD content
        // or resolve external entities.
        var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };

        using (TextReader reader = new StringReader(info))
        using (XmlReader xmlReader = XmlReader.Create(reader, settings))
        {
            return (GlobalGameSettings) serializer.Deserialize(xmlReader);
        }
    }

    public void Save()
    {
        string str = Serialize();
        DataBaseManager.Connect();
        DataBaseManager.PostgreManager.UpdateGlobalSettings(str);
    }

    /// <summary>
    /// Reads through SQLite, while Save writes through Postgres.
    /// </summary>
    public static GlobalGameSettings Load()
    {
        DataBaseManager.Connect();
        string str = DataBaseManager.GetGlobalGameSettings();
        return DeSerialize(str);
    }
}
