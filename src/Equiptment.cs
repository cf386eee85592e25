/*
 * Turns item indices into visible character parts and summed stats. Each Init method asks the
 * lazily cached manager singleton for the item at an index, keeps that item, and writes its
 * sprites or skin colour into the serialized renderers. GetHp and GetPower later read the kept
 * items, so InitShirt, InitPant, InitHair, InitGlove and InitShoe must run before them. SetHurt
 * swaps the face between the hurt sprite and the face sprite that InitFace remembered.
 */
using UnityEngine;

public class Equiptment : MonoBehaviour
{
    private EquiptmentManger mEquiptmentMng;
    /// <summary>
    /// Looks the manager up only while the cache is empty and the singleton exists. When there is
    /// no manager this returns null, and every Init method then returns without changing anything.
    /// </summary>
    private EquiptmentManger EquiptmentMng
    {
        get
        {
            if (mEquiptmentMng == null &&
                Singleton<EquiptmentManger>.Instance)
            {
                mEquiptmentMng = Singleton<EquiptmentManger>.Instance;
            }

            return mEquiptmentMng;
        }
    }

    private Color skin;
    private Face face;
    private Hair hair;
    private Shirt shirt;
    private Glove glove;
    private Pant pant;
    private Shoe shoe;

    /// <summary>
    /// The chosen face sprite is kept apart from the renderer so that SetHurt(false) can put it
    /// back after the hurt sprite replaced it.
    /// </summary>
    private Sprite sprFace;
    [SerializeField]
    private EquiptmentRenderer equiptmentRenderer;
    [SerializeField]
    private SpriteRenderer[] skins;
    [SerializeField]
    private Sprite sprFaceHurt;

    public void SetHurt(bool isHurt)
    {
        if (equiptmentRenderer.face == null) return;

        if (isHurt == true)
        {
            equiptmentRenderer.face.sprite = sprFaceHurt;
        }
        else
        {
            equiptmentRenderer.face.sprite = sprFace;
        }
    }

    public void InitFace(int index)
    {
        if (EquiptmentMng == null) return;

        face = EquiptmentMng.GetFace(index);

        if(equiptmentRenderer.face != null)
        {
            equiptmentRenderer.face.sprite = face.spr;
        }

        // Stored even when no face renderer is assigned, so the sprite SetHurt restores always
        // matches the chosen face.
        sprFace = face.spr;
    }

    public void InitHair(int index)
    {
        if (EquiptmentMng == null) return;

        hair = EquiptmentMng.GetHair(index);

        if(equiptmentRenderer.hair != null)
        {
            equiptmentRenderer.hair.sprite = hair.spr;
        }
    }

    public void InitShirt(int index)
    {
        if (EquiptmentMng == null) return;

        shirt = EquiptmentMng.GetShirt(index);

        // A shirt spans a body renderer plus upper and lower renderers; every upper renderer gets
        // the same upper sprite and every lower one gets the lower sprite.
        if(equiptmentRenderer.shirt.sprBody != null)
        {
            equiptmentRenderer.shirt.sprBody.sprite = shirt.sprBody;
        }

        foreach(SpriteRenderer renderer in equiptmentRenderer.shirt.sprUppers)
        {
            renderer.sprite = shirt.sprUpper;
        }

        foreach (SpriteRenderer renderer in equiptmentRenderer.shirt.sprLowers)
        {
            renderer.sprite = shirt.sprLower;
        }
    }

    public void InitGlove(int index)
    {
        if (EquiptmentMng == null) return;

        glove = EquiptmentMng.GetGlove(index);

        foreach(SpriteRenderer renderer in equiptmentRenderer.gloves)
        {
            renderer.sprite = glove.spr;
        }
    }

    public void InitPant(int index)
    {
        if (EquiptmentMng == null) return;

        pant = EquiptmentMng.GetPant(index);

        if(equiptmentRenderer.pant.sprBody != null)
        {
            equiptmentRenderer.pant.sprBody.sprite = pant.sprBody;
        }

        foreach (SpriteRenderer renderer in equiptmentRenderer.pant.sprUppers)
        {
            renderer.sprite = pant.sprUpper;
        }

        foreach (SpriteRenderer renderer in equiptmentRenderer.pant.sprLowers)
        {
            renderer.sprite = pant.sprLower;
        }
    }

    public void InitShoe(int index)
    {
        if (EquiptmentMng == null) return;

        shoe = EquiptmentMng.GetShoe(index);

        foreach (SpriteRenderer renderer in equiptmentRenderer.shoes)
        {
            renderer.sprite = shoe.spr;
        }
    }

    public void InitSkin(int index)
    {
        if (EquiptmentMng == null) return;

        // Only the item's colour is kept, and it tints every non-null renderer in skins instead of
        // swapping sprites.
        skin = EquiptmentMng.GetSkin(index).color;

        foreach(SpriteRenderer renderer in skins)
        {
            if(renderer != null)
            {
                renderer.color = skin;
            }
        }
    }

    /// <summary>
    /// Returns the face renderer's transform, or null when there is no face renderer; HitBox uses
    /// it to place the stun effect.
    /// </summary>
    public Transform GetHead()
    {
        if (equiptmentRenderer.face == null) return null;

        return equiptmentRenderer.face.transform;
    }

    /// <summary>
    /// Health is shirt plus pants, capped at GameConfig.maxValue: with 60 and 50 and a cap of 100,
    /// the sum 110 becomes 100.
    /// </summary>
    public int GetHp()
    {
        int hp = shirt.hp + pant.hp;
        if (hp > GameConfig.maxValue) hp = (int)GameConfig.maxValue;

        return hp;
    }

    /// <summary>
    /// Power is the sum of hair, glove and shoe, capped the same way as health.
    /// </summary>
    public int GetPower()
    {
        int power = hair.power + glove.power + shoe.power;
        if (power > GameConfig.maxValue) power = (int)GameConfig.maxValue;

        return power;
    }
}
