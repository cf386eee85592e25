/*
 * Shared base for fighters. It lazily caches the Equiptment and Body components, holds health and
 * power values that subclasses fill in, and handles damage, announcing death through a
 * UnitDeathEvent.
 */
using UnityEngine;

public abstract class Unit : ToggleBehaviour
{
    private Equiptment mEquiptment;
    protected Equiptment Equiptment
    {
        get
        {
            if (mEquiptment == null &&
                GetComponent<Equiptment>())
            {
                mEquiptment = GetComponent<Equiptment>();
            }

            return mEquiptment;
        }
    }

    private Body mBody;
    protected Body Body
    {
        get
        {
            if (mBody == null &&
                GetComponent<Body>())
            {
                mBody = GetComponent<Body>();
            }

            return mBody;
        }
    }

    protected float hp;
    protected float power;

    private void PlaySound()
    {
        SoundManager manager = Singleton<SoundManager>.Instance;
        if(manager != null)
        {
            manager.Play(AUDIO_KIND.SOUND, manager.sfxPunch);
        }
    }

    /// <summary>
    /// Damage is ignored when there is no GameManager or while the revive, fight or finish dialog
    /// is open. Health below 1 is clamped to 0 and raises the death event: 5 minus 8 gives -3,
    /// which is stored as 0.
    /// </summary>
    public void OnHpMinus(int value)
    {
        if (Singleton<GameManager>.Instance == null ||
            Dialog<UIRevice>.Instance != null ||
            Dialog<UIFight>.Instance != null ||
            Dialog<UIFinish>.Instance != null)
        {
            return;
        }

        PlaySound();

        hp -= value;
        if (hp >= 1) return;

        hp = 0;

        Eventon<UnitDeathEvent>.Trigger(new UnitDeathEvent { unit = this });
    }

    public Body GetBody()
    {
        return Body;
    }

    public Equiptment GetEquiptment()
    {
        return Equiptment;
    }

    public float GetHp()
    {
        return hp;
    }

    public float GetDamage()
    {
        return power;
    }
}
