/*
 * Stores PlayerData as JSON in one file under the persistent data path, named after the
 * application identifier. A single instance survives scene loads, and its first Awake writes the
 * Inspector-set playerData only when no file exists, so saved progress is kept on later runs. Save
 * overwrites the whole file, and Load returns a newly deserialized copy, or null when there is no
 * file.
 */
using System.IO;
using UnityEngine;

public class DataManager : MonoBehaviour {
    public static DataManager instance;
    public PlayerData playerData;
    private string path;

    void Awake() {
        path = Application.persistentDataPath + "/" + Application.identifier + ".dat";
        if (instance == null) {
            DontDestroyOnLoad(gameObject);
            instance = this;
            CreateSave();
        } else if (instance != this) {
            Destroy(gameObject);
        }
    }

    public void CreateSave() {
        if (File.Exists(path)) {
            return;
        }
        File.WriteAllText(path, JsonUtility.ToJson(playerData));
        Debug.Log("File created");
    }

    public void Save(PlayerData data) {
        File.WriteAllText(path, JsonUtility.ToJson(data));
    }

    public PlayerData Load() {
        if (File.Exists(path)) {
            return JsonUtility.FromJson<PlayerData>(File.ReadAllText(path));
        }
        Debug.Log("No file is Saved");
        return null;
    }
}
