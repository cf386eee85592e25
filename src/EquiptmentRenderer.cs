using System;
using UnityEngine;

/// <summary>
/// The sprite renderers of a fighter that show its outfit.
/// </summary>
[Serializable]
public class EquiptmentRenderer
{
    public SpriteRenderer face;
    public SpriteRenderer hair;
    public SpriteRenderer[] gloves;
    public SpriteRenderer[] shoes;
    public ClothRenderer shirt;
    public ClothRenderer pant;
}

/// <summary>
/// A garment's renderers: the body piece and the upper and lower limb pieces.
/// </summary>
[Serializable]
public class ClothRenderer
{
    public SpriteRenderer sprBody;
    public SpriteRenderer[] sprUppers;
    public SpriteRenderer[] sprLowers;
}
