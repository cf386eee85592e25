/*
 * Drives the player-controlled fighter. Each cycle it steers the body from the on-screen stick,
 * Init builds its look and stats from stored player data, and its own death event decides between
 * a revive offer and defeat. The death handler is subscribed on appear and removed on disappear,
 * and isRevice records whether the revive chance has already been used.
 */
using UnityEngine;

[System.Serializable]
public class UnitDeathEvent
{
    public Unit unit;
}

public class Player : Unit
{
    private CharacterManager mCharacterMng;
    private CharacterManager CharacterMng
    {
        get
        {
            if (mCharacterMng == null &&
                Singleton<CharacterManager>.Instance)
            {
                mCharacterMng = Singleton<CharacterManager>.Instance;
            }

            return mCharacterMng;
        }
    }

    [SerializeField]
    private bool isRevice;

    protected override void OnAppear()
    {
        SetRevice(false);

        Eventon<UnitDeathEvent>.EventStatic += OnUnitDeathEvent;
    }

    protected override void OnCyclic()
    {
        Move();
    }

    protected override void OnDisappear()
    {
        Eventon<UnitDeathEvent>.EventStatic -= OnUnitDeathEvent;
    }

    private void OnUnitDeathEvent(UnitDeathEvent param)
    {
        // Death events for other units, or events that arrive after the finish dialog is up, are
        // ignored.
        if (!param.unit.Equals(this) || Dialog<UIFinish>.Instance != null) return;

        bool isRevice = this.isRevice;
        // A second death, after the revive was already used, ends the match as a loss.
        if (isRevice)
        {
            if (isRevice == true)
            {
                if (Dialog<UIFinish>.Instance != null) return;
                UIFinish.Show();
                Dialog<UIFinish>.Instance.OnVictory(false);
            }

            return;
        }
        else
        {
            // On the first death, the revive is marked as used and offered, and the dialog opens
            // only if it is not already shown.
            SetRevice(true);

            if (Dialog<UIRevice>.Instance == null)
            {
                UIRevice.Show();
            }
        }
    }

    public void Init()
    {
        // Reset before the early return, so a reinitialised player always gets a fresh revive
        // chance.
        SetRevice(false);

        if (Equiptment == null ||
            CharacterMng == null)
        {
            return;
        }

        PlayerData data = CharacterMng.GetPlayerData();

        Equiptment.InitSkin(data.skin);
        Equiptment.InitHair(data.hair.equipted);
        Equiptment.InitFace(data.face);
        Equiptment.InitShirt(data.shirt.equipted);
        Equiptment.InitGlove(data.glove.equipted);
        Equiptment.InitPant(data.pant.equipted);
        Equiptment.InitShoe(data.shoe.equipted);

        // Stats must be read after the Init calls above, because GetHp and GetPower sum the items
        // those calls stored.
        float hp = Equiptment.GetHp();
        float power = Equiptment.GetPower();

        this.hp = hp;
        this.power = power;

        if (Dialog<UIGameplay>.Instance == null) return;

        Dialog<UIGameplay>.Instance.OnLblDisplay(Character.Player, data.name, GetHp(), hp);
    }

    public void Move()
    {
        StickDrager stick = Singleton<StickDrager>.Instance;
        if (stick == null || Body == null) return;

        Vector2 direction = new Vector2(stick.GetDirection().x, stick.GetDirection().y);

        // Velocity is set only while the stick is held, so releasing it leaves the body's current
        // motion alone.
        if (direction != Vector2.zero)
        {
            Body.SetVelocity(direction, GameConfig.playerPower);
        }
    }

    public void SetRevice(bool isRevice)
    {
        this.isRevice = isRevice;
    }

    public void Regen()
    {
        if (Equiptment == null ||
            CharacterMng == null)
        {
            return;
        }

        PlayerData data = CharacterMng.GetPlayerData();

        // Regen refills health to the full equipment total.
        hp = Equiptment.GetHp();

        if (Body != null)
        {
            Body.OnCollision(transform.position, GameConfig.collisionDuration);
        }

        if (Dialog<UIGameplay>.Instance == null) return;
        Dialog<UIGameplay>.Instance.OnLblDisplay(Character.Player, data.name, GetHp(), Equiptment.GetHp());
    }

    /// <summary>
    /// Full health for the label, or 0 when no Equiptment component is found.
    /// </summary>
    public int GetTotalHp()
    {
        int hp = 0;
        if(Equiptment != null)
        {
            hp = Equiptment.GetHp();
        }

        return hp;
    }
}
