/*
 * Stores an array for each cosmetic part and offers, per part, an index lookup and a count;
 * EnemyDataset uses the counts as the exclusive upper bounds when it rolls enemy appearances.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Dataset/Equiptment")]
public class EquiptmentDataset : ScriptableObject 
{
    public Skin[] skins;
    public Face[] faces;
    public Hair[] hairs;
    public Shirt[] shirts;
    public Glove[] gloves;
    public Pant[] pants;
    public Shoe[] shoes;

    public Skin GetSkin(int index)
    {
        // An index at or past the array length yields a freshly constructed default instead of an
        // element; every part getter follows this pattern, e.g. with three skins, GetSkin(3)
        // returns new Skin().
        Skin data = new Skin();
        if (index < skins.Length)
        {
            data = skins[index];
        }
        return data;
    }
    public Face GetFace(int index)
    {
        Face data = new Face();
        if (index < faces.Length)
        {
            data = faces[index];
        }
        return data;
    }
    public Hair GetHair(int index)
    {
        Hair data = new Hair();
        if (index < hairs.Length)
        {
            data = hairs[index];
        }
        return data;
    }
    public Shirt GetShirt(int index)
    {
        Shirt data = new Shirt();
        if (index < shirts.Length)
        {
            data = shirts[index];
        }
        return data;
    }
    public Glove GetGlove(int index)
    {
        Glove data = new Glove();
        if (index < gloves.Length)
        {
            data = gloves[index];
        }
        return data;
    }
    public Pant GetPant(int index)
    {
        Pant data = new Pant();
        if (index < pants.Length)
        {
            data = pants[index];
        }
        return data;
    }
    public Shoe GetShoe(int index)
    {
        Shoe data = new Shoe();
        if (index < shoes.Length)
        {
            data = shoes[index];
        }
        return data;
    }

    /// <summary>
    /// The parameterless overloads return array lengths, not elements; a count of zero makes
    /// Random.Range(0, 0) in EnemyDataset return 0.
    /// </summary>
    public int GetSkin()
    {
        return skins.Length;
    }
    public int GetFace()
    {
        return faces.Length;
    }
    public int GetHair()
    {
        return hairs.Length;
    }
    public int GetShirt()
    {
        return shirts.Length;
    }
    public int GetGlove()
    {
        return gloves.Length;
    }
    public int GetPant()
    {
        return pants.Length;
    }
    public int GetShoe()
    {
        return shoes.Length;
    }
}
