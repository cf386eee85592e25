/*
 * Loads tutorial flags on enable, falling back to all-false defaults when no saved XML file
 * exists, and on SetTutorial stores, saves and broadcasts the new data.
 */
using System.IO;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    private TutorialData data; 

    private void OnEnable() 
    {
        Load();
    }

    private void Load()
    {
        data = new TutorialData()
        {
            isUILeage = false,
            isUIPreShow = false,
            isDrag = false,
            isCritUpgrade = false,
            isStunUpgrade = false
        };
        if (File.Exists(PlatformPath.GetPath(PlatformPath.GetPlatform()) + "tutorial_data.xml"))
        {
            data = XmlPath.GetByPlatform<TutorialData>("tutorial_data");
        }
    }

    private void Save()
    {
        GameManager manager = Singleton<GameManager>.Instance;
        // Without a GameManager the data is written anyway; with one, only when IsSave returns
        // true, yet listeners are notified in both cases.
        if (manager == null || manager.IsSave())
        {
            XmlPath.SetByPlatform<TutorialData>("tutorial_data", data);
        }
        Eventon<TutorialData>.Trigger(data);
    }

    public void SetTutorial(TutorialData data)
    {
        if (data == null) return;
        this.data = data;
        Save();
    }

    public TutorialData GetData()
    {
        return data;
    }
}
