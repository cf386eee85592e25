/*
 * Loads the equipment dataset from Resources each time the component is enabled and exposes item
 * lookups by index for each category (skin, face, hair, shirt, glove, pant, shoe). GetNumber
 * returns the figure for each category from the dataset's parameterless overloads. Every getter
 * returns a newly built default item when the dataset failed to load, so callers always get an
 * object.
 */
using System;
using UnityEngine;

public class EquiptmentManger : MonoBehaviour
{
    private EquiptmentDataset equiptmentDataset;

    private void OnEnable()
    {
        var path = "Dataset/Equiptment Dataset";
        equiptmentDataset = Resources.Load<EquiptmentDataset>(path);
    }

    /// <summary>
    /// Each item getter follows the same pattern: it builds a default item first and replaces it
    /// with the dataset's entry only if the dataset loaded. Any out-of-range index is handled by
    /// the dataset.
    /// </summary>
    public Skin GetSkin(int index) {
        var result = new Skin();
        if (equiptmentDataset != null) {
            result = equiptmentDataset.GetSkin(index);
        }
        return result;
    }

    public Face GetFace(int index) {
        var result = new Face();
        if (equiptmentDataset != null) {
            result = equiptmentDataset.GetFace(index);
        }
        return result;
    }

    public Hair GetHair(int index) {
        var result = new Hair();
        if (equiptmentDataset != null) {
            result = equiptmentDataset.GetHair(index);
        }
        return result;
    }

    public Shirt GetShirt(int index) {
        var result = new Shirt();
        if (equiptmentDataset != null) {
            result = equiptmentDataset.GetShirt(index);
        }
        return result;
    }

    public Glove GetGlove(int index) {
        var result = new Glove();
        if (equiptmentDataset != null) {
            result = equiptmentDataset.GetGlove(index);
        }
        return result;
    }

    public Pant GetPant(int index) {
        var result = new Pant();
        if (equiptmentDataset != null) {
            result = equiptmentDataset.GetPant(index);
        }
        return result;
    }

    public Shoe GetShoe(int index) {
        var result = new Shoe();
        if (equiptmentDataset != null) {
            result = equiptmentDataset.GetShoe(index);
        }
        return result;
    }

    /// <summary>
    /// Returns 0 when the dataset is missing. An Atlas value without a case throws
    /// ArgumentOutOfRangeException, while the other methods in these managers ignore such a value.
    /// </summary>
    public int GetNumber(Atlas atlas) {
        var result = 0;
        
        if (equiptmentDataset == null) {
            return result;
        }

        switch (atlas) {
            case Atlas.skin:
                result = equiptmentDataset.GetSkin();
                break;
            case Atlas.face:
                result = equiptmentDataset.GetFace();
                break;
            case Atlas.hair:
                result = equiptmentDataset.GetHair();
                break;
            case Atlas.shirt:
                result = equiptmentDataset.GetShirt();
                break;
            case Atlas.gloves:
                result = equiptmentDataset.GetGlove();
                break;
            case Atlas.pant:
                result = equiptmentDataset.GetPant();
                break;
            case Atlas.shoes:
                result = equiptmentDataset.GetShoe();
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(atlas), atlas, null);
        }

        return result;
    }
}
