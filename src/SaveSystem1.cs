/*
 * Writes game state to files under Application.persistentDataPath with BinaryFormatter and reads
 * it back. Each Save method builds a plain data object from a live component (PlayerData from
 * PlayerMovement, SunData from SunMovement, and so on) and overwrites one file. Each Load method
 * rebuilds the same path, logs and returns null when the file is absent, and otherwise
 * deserializes through SaveDataBinder, which refuses every type outside its list. A save method
 * and its loader must build identical paths, so they share the same prefix and saveName or slot
 * suffix. Map and seed files also depend on the shared MapPath, which must hold the right value
 * before either kind is saved or loaded.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;


public static class SaveSystem1
{

    static public int ColliderSaveNumber;


    /// <summary>
    /// Part of every map and seed file name, placed between the slot folder and saveName; SaveMap,
    /// SaveSeed, LoadMap and LoadSeed all read it at call time, so it must match between a save and
    /// the later load.
    /// </summary>
    static public string MapPath = "100000";

    #region Save
    /// <summary>
    /// Writes slot one's player file; SavePlayer2 and SavePlayer3 differ only in the suffix, data51
    /// and data52, and LoadPlayer1 to 3 read the same three names.
    /// </summary>
    public static void SavePlayer1 (PlayerMovement player)
    {
        BinaryFormatter formatter = new BinaryFormatter();
        string path = Application.persistentDataPath + "/player.data50";
        // FileMode.Create truncates an existing file, so each save replaces the slot's previous
        // data rather than appending to it.
        FileStream stream = new FileStream(path, FileMode.Create);

        PlayerData data = new PlayerData(player);

        formatter.Serialize(stream, data);
        stream.Close();

    }

    public static void SavePlayer2(PlayerMovement player)
    {
        BinaryFormatter formatter = new BinaryFormatter();
        string path = Application.persistentDataPath + "/player.data51";
        FileStream stream = new FileStream(path, FileMode.Create);

        PlayerData data = new PlayerData(player);

        formatter.Serialize(stream, data);
        stream.Close();

    }
    public static void SavePlayer3(PlayerMovement player)
    {
        BinaryFormatter formatter = new BinaryFormatter();
        string path = Application.persistentDataPath + "/player.data52";
        FileStream stream = new FileStream(path, FileMode.Create);

        PlayerData data = new PlayerData(player);

        formatter.Serialize(stream, data);
        stream.Close();

    }

    public static void SaveGameSelection(Load load)
    {
        BinaryFormatter formatter = new BinaryFormatter();
        string path = Application.persistentDataPath + "/gameSelection.data10";
        FileStream stream = new FileStream(path, FileMode.Create);

        GameSelectionData data = new GameSelectionData(load);

        formatter.Serialize(stream, data);
        stream.Close();

    }

    /// <summary>
    /// saveName is appended straight after data2 with no separator: SunMovement passes "1", "2" or
    /// "3", giving sunData.data21, sunData.data22 or sunData.data23, the same names its LoadData
    /// checks before loading.
    /// </summary>
    public static void SaveSunData(SunMovement sunMovement, string saveName)
    {
        BinaryFormatter formatter = new BinaryFormatter();
        string path = Application.persistentDataPath + "/sunData.data2" + saveName;
        FileStream stream = new FileStream(path, FileMode.Create);

        SunData data = new SunData(sunMovement);

        formatter.Serialize(stream, data);
        stream.Close();

    }

    public static void SaveInventory(Inventory inventory, string saveName)
    {
        BinaryFormatter formatter = new BinaryFormatter();
        // Here a dot separates the prefix from saveName, so saveName "2" gives hudData.2.
        string path = Application.persistentDataPath + "/hudData." + saveName;
        FileStream stream = new FileStream(path, FileMode.Create);

        InventoryData data = new InventoryData(inventory);

        formatter.Serialize(stream, data);
        stream.Close();

    }

    public static void SavePlayerLook(PlayerEditor playerEditor, string saveName)
    {
        BinaryFormatter formatter = new BinaryFormatter();
        string path = Application.persistentDataPath + "/playerLookData." + saveName;
        FileStream stream = new FileStream(path, FileMode.Create);

        PlayerLookData data = new PlayerLookData(playerEditor);

        formatter.Serialize(stream, data);
        stream.Close();

    }

    /// <summary>
    /// newGame picks the folder, and MapPath plus saveName pick the file: newGame 1 with MapPath
    /// "100000" gives mapData1/100000 followed by a dot and saveName. FileStream does not create
    /// folders, so the folder for that slot must already exist.
    /// </summary>
    public static void SaveMap(Chunk chunk, string saveName, int newGame)
    {
        SaveMapData(new MapData(chunk), Application.persistentDataPath + "/mapData" + newGame + "/" + MapPath + "." + saveName);
    }

    /// <summary>
    /// Uses the same layout as SaveMap but under a seedData folder, so a seed and a chunk with
    /// equal names never share a file.
    /// </summary>
    public static void SaveSeed(Generation generation, string saveName, int newGame)
    {
        SaveMapData(new MapData(generation), Application.persistentDataPath + "/seedData" + newGame + "/" + MapPath + "." + saveName);
    }

    // A chunk's tiles and a slot's seed are both kept as MapData; only their folders differ.
    static void SaveMapData(MapData data, string path)
    {
        BinaryFormatter formatter = new BinaryFormatter();
        FileStream stream = new FileStream(path, FileMode.Create);

        formatter.Serialize(stream, data);
        stream.Close();

    }

    #endregion

    #region Load
    //Load
    public static PlayerData LoadPlayer1()
    {
        string path = Application.persistentDataPath + "/player.data50";
        // A missing file is not an error: the method logs the path and returns null, so callers
        // must handle null before reading fields.
        if (File.Exists(path))
        {
            // The binder limits which types the stream may name; a file naming any other type
            // makes Deserialize throw a SerializationException, which is not caught here and
            // reaches the caller.
            BinaryFormatter formatter = new BinaryFormatter { Binder = new SaveDataBinder() };
            using FileStream stream = new FileStream(path, FileMode.Open);

            // The as cast yields null instead of throwing when the file holds a different allowed
            // save class, for example a SunData written to this path.
            PlayerData data = formatter.Deserialize(stream) as PlayerData;
            stream.Close();

            return data;
        }

        else
        {
            Debug.Log("Save file not found" + path);
            return null;
        }
    }
    public static PlayerData LoadPlayer2()
    {
        string path = Application.persistentDataPath + "/player.data51";
        if (File.Exists(path))
        {
            BinaryFormatter formatter = new BinaryFormatter { Binder = new SaveDataBinder() };
            using FileStream stream = new FileStream(path, FileMode.Open);

            PlayerData data = formatter.Deserialize(stream) as PlayerData;
            stream.Close();

            return data;
        }

        else
        {
            Debug.Log("Save file not found" + path);
            return null;
        }
    }
    public static PlayerData LoadPlayer3()
    {
        string path = Application.persistentDataPath + "/player.data52";
        if (File.Exists(path))
        {
            BinaryFormatter formatter = new BinaryFormatter { Binder = new SaveDataBinder() };
            using FileStream stream = new FileStream(path, FileMode.Open);

            PlayerData data = formatter.Deserialize(stream) as PlayerData;
            stream.Close();

            return data;
        }

        else
        {
            Debug.Log("Save file not found" + path);
            return null;
        }
    }

    public static GameSelectionData LoadGameSelection()
    {
        string path = Application.persistentDataPath + "/gameSelection.data10";
        if (File.Exists(path))
        {
            BinaryFormatter formatter = new BinaryFormatter { Binder = new SaveDataBinder() };
            using FileStream stream = new FileStream(path, FileMode.Open);

            GameSelectionData data = formatter.Deserialize(stream) as GameSelectionData;
            stream.Close();

            return data;
        }

        else
        {
            Debug.Log("Save file not found" + path);
            return null;
        }
    }

    public static SunData LoadSunData(string saveName)
    {
        // Must build the same name as SaveSunData, data2 followed directly by saveName, or a saved
        // sun time is never found.
        string path = Application.persistentDataPath + "/sunData.data2" + saveName;
        if (File.Exists(path))
        {
            BinaryFormatter formatter = new BinaryFormatter { Binder = new SaveDataBinder() };
            using FileStream stream = new FileStream(path, FileMode.Open);

            SunData data = formatter.Deserialize(stream) as SunData;
            stream.Close();

            return data;
        }

        else
        {
            Debug.Log("Save file not found" + path);
            return null;
        }
    }

    public static InventoryData LoadInventory(string saveName)
    {
        string path = Application.persistentDataPath + "/hudData." + saveName;
        if (File.Exists(path))
        {
            BinaryFormatter formatter = new BinaryFormatter { Binder = new SaveDataBinder() };
            using FileStream stream = new FileStream(path, FileMode.Open);

            InventoryData data = formatter.Deserialize(stream) as InventoryData;
            stream.Close();

            return data;
        }

        else
        {
            Debug.Log("Save file not found" + path);
            return null;
        }
    }

    public static PlayerLookData LoadPlayerLook(string saveName)
    {
        string path = Application.persistentDataPath + "/playerLookData." + saveName;
        if (File.Exists(path))
        {
            BinaryFormatter formatter = new BinaryFormatter { Binder = new SaveDataBinder() };
            using FileStream stream = new FileStream(path, FileMode.Open);

            PlayerLookData data = formatter.Deserialize(stream) as PlayerLookData;
            stream.Close();

            return data;
        }

        else
        {
            Debug.Log("Save file not found" + path);
            return null;
        }
    }

    /// <summary>
    /// Reads the file SaveMap wrote for the same saveName, slot and current MapPath; a changed
    /// MapPath points at another file and gives null.
    /// </summary>
    public static MapData LoadMap(string saveName, int newGame)
    {
        return LoadMapData(Application.persistentDataPath + "/mapData" + newGame + "/" + MapPath + "." + saveName);
    }

    public static MapData LoadSeed(string saveName, int newGame)
    {
        return LoadMapData(Application.persistentDataPath + "/seedData" + newGame + "/" + MapPath + "." + saveName);
    }

    /// <summary>
    /// Shared by LoadMap and LoadSeed, so both follow the same missing-file and unexpected-type
    /// rules as the other loaders.
    /// </summary>
    static MapData LoadMapData(string path)
    {
        if (File.Exists(path))
        {
            BinaryFormatter formatter = new BinaryFormatter { Binder = new SaveDataBinder() };
            using FileStream stream = new FileStream(path, FileMode.Open);

            MapData data = formatter.Deserialize(stream) as MapData;
            stream.Close();

            return data;
        }

        else
        {
            Debug.Log("Save file not found" + path);
            return null;
        }
    }
    #endregion

    // The loaders read only the save classes and the lists they hold, whatever type a file names.
    sealed class SaveDataBinder : SerializationBinder
    {
        /// <summary>
        /// Lists every type a save file may contain; the two generic lists are matched by a name
        /// prefix rather than by exact name.
        /// </summary>
        static readonly System.Type[] saved = { typeof(PlayerData), typeof(GameSelectionData), typeof(SunData), typeof(InventoryData), typeof(PlayerLookData), typeof(MapData), typeof(List<int>), typeof(List<string>) };

        /// <summary>
        /// assemblyName is not compared, so a type is accepted by its full name alone, whatever
        /// assembly the stream records.
        /// </summary>
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            foreach (System.Type type in saved)
            {
                // For List<int> this builds System.Collections.Generic.List`1[[System.Int32, which
                // is the part of the serialized name before the argument's assembly details, so
                // StartsWith accepts the list whatever version follows; non-generic types need an
                // exact match.
                string name = type.IsGenericType ? type.GetGenericTypeDefinition().FullName + "[[" + type.GetGenericArguments()[0].FullName + "," : type.FullName;
                if (type.IsGenericType ? typeName.StartsWith(name) : typeName == name)
                    return type;
            }
            // Reached when no listed type matches; the exception stops the whole Deserialize call,
            // so no partial object is returned.
            throw new SerializationException("A save file holds an unexpected type: " + typeName);
        }
    }
}
