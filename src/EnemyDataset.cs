/*
 * Holds the enemy list and can reroll each enemy's crit and stun rates and cosmetic indices,
 * drawing the cosmetic ranges from the equipment counts.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Dataset/Enemy")]
public class EnemyDataset : ScriptableObject 
{
    [SerializeField] private EquiptmentDataset equiptmentDataset;
    [SerializeField] private EnemyData[] enemies;

    public void InitData()
    {
        if (equiptmentDataset == null) return;
        for (int i = 0; i < enemies.Length; i++)
        {
            // Unity's integer Random.Range excludes the upper bound, so rates fall in 0 to 99 and
            // each part index stays below that part's count in equiptmentDataset.
            enemies[i].critRate = Random.Range(0, 100);
            enemies[i].stunRate = Random.Range(0, 100);
            enemies[i].skin = Random.Range(0, equiptmentDataset.GetSkin());
            enemies[i].face = Random.Range(0, equiptmentDataset.GetFace());
            enemies[i].hair = Random.Range(0, equiptmentDataset.GetHair());
            enemies[i].shirt = Random.Range(0, equiptmentDataset.GetShirt());
            enemies[i].glove = Random.Range(0, equiptmentDataset.GetGlove());
            enemies[i].pant = Random.Range(0, equiptmentDataset.GetPant());
            enemies[i].shoe = Random.Range(0, equiptmentDataset.GetShoe());
        }
    }

    public EnemyData GetEnemy(string name)
    {
        EnemyData data = new EnemyData();
        for (int i = 0; i < enemies.Length; i++)
        {
            // The loop does not stop at a match, so with duplicate names the last one wins; with
            // no match a fresh EnemyData is returned.
            if(enemies[i].name.Equals(name))
            {
                data = enemies[i];
            }
        }
        return data;
    }

    public EnemyData GetEnemy(int index)
    {
        EnemyData data = new EnemyData();
        if (index < enemies.Length)
        {
            data = enemies[index];
        }
        return data;
    }

    public EnemyData[] GetEnemies()
    {
        return enemies;
    }
}
