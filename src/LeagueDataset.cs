/*
 * Fills the champion list with enemy names, in the enemy dataset's order, loaded from Resources.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Dataset/League")]
public class LeagueDataset : ScriptableObject 
{
    [SerializeField] private string[] champions;

    public void InitDataset()
    {
        EnemyDataset enemies = Resources.Load<EnemyDataset>("Dataset/Enemy Dataset");
        // If the load fails, the previously stored champions stay unchanged.
        if (enemies == null) return;
        EnemyData[] datas = enemies.GetEnemies();
        champions = new string[datas.Length];
        for (int i = 0; i < datas.Length; i++)
        {
            champions[i] = datas[i].name;
        }
    }

    public string[] GetChampions()
    {
        return champions;
    }
}
