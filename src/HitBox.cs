/*
 * Resolves a hit when a fighter's hitbox collides with the opposing fighter. The owning Player or
 * Enemy is found among the parents and cached. On contact, the attacker's damage, doubled on a
 * critical roll, is taken from the victim, both bodies are knocked apart, and the victim's health
 * label is refreshed. Stun, splash and floating-number effects are then spawned through the
 * GameManager's pools. Crit and stun chances come from CharacterManager player data when the
 * player attacks, and from the enemy itself otherwise.
 */
using UnityEngine;

public class HitBox : MonoBehaviour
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

    private Player mPlayerComponent;
    /// <summary>
    /// These parent lookups decide which side this hitbox belongs to: a hitbox under a Player takes
    /// the first branch of OnCollisionEnter2D, and one under an Enemy takes the second.
    /// </summary>
    private Player PlayerComponent
    {
        get
        {
            if (mPlayerComponent == null &&
                GetComponentInParent<Player>())
            {
                mPlayerComponent = GetComponentInParent<Player>();
            }

            return mPlayerComponent;
        }
    }
    private Enemy mEnemyComponent;
    private Enemy EnemyComponent
    {
        get
        {
            if (mEnemyComponent == null &&
                GetComponentInParent<Enemy>())
            {
                mEnemyComponent = GetComponentInParent<Enemy>();
            }

            return mEnemyComponent;
        }
    }

    /// <summary>
    /// Rolls a percentage: a float in 0..100 is compared with 100 - rate. With rate 30 the roll
    /// succeeds when it lands at 70 or above, about 30 percent of the time.
    /// </summary>
    private bool IsRated(int rate)
    {
        bool isTrue = false;

        float randomValue = Random.Range(0f, 100f);
        int value = 100 - rate;

        if (randomValue >= value)
        {
            isTrue = true;
        }

        return isTrue;
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        // A hitbox touching another hitbox is not a hit, and no hits count while the revive,
        // finish or pre-show dialog is open.
        if (other.gameObject.GetComponent<HitBox>() ||
            Dialog<UIRevice>.Instance != null ||
            Dialog<UIFinish>.Instance != null ||
            Dialog<UIPreShow>.Instance != null)
        {
            return;
        }

        Vector2 direction = Vector2.one;
        // Screen position of the first contact point, used later to place the UI hit effects.
        Vector2 pos = Camera.main.WorldToScreenPoint(other.contacts[0].point);

        float damage = 0;
        int criteRate = 0;
        int stunRate = 0;
        bool isDisplay = false;
        bool isCrite = false;
        bool isStun = false;
        Transform head = null;

        if (PlayerComponent != null &&
            other.gameObject.GetComponentInParent<Enemy>())
        {
            Enemy enemy = other.gameObject.GetComponentInParent<Enemy>();

            // No damage is dealt if either body is missing or blocking.
            if (PlayerComponent.GetBody() == null ||
                PlayerComponent.GetBody().IsBlock() ||
                enemy.GetBody() == null || enemy.GetBody().IsBlock())
            {
                return;
            }

            isDisplay = true;

            if (CharacterMng != null)
            {
                criteRate = CharacterMng.GetPlayerData().critRate;
                stunRate = CharacterMng.GetPlayerData().stunRate;

                isCrite = IsRated(criteRate);
                isStun = IsRated(stunRate);
            }

            damage = PlayerComponent.GetDamage();
            // A crit doubles the damage: power 15 becomes 30, which is truncated to int for
            // OnHpMinus.
            if (isCrite) damage = PlayerComponent.GetDamage() * 2;

            enemy.OnHpMinus((int)damage);

            // Direction points from attacker to victim. The victim is pushed along it and the
            // attacker along its reverse with duration 0, and a stun makes the victim's collision
            // duration ten times the normal one.
            direction = enemy.transform.position - PlayerComponent.transform.position;

            float duration = GameConfig.collisionDuration;
            if (isStun) duration = GameConfig.collisionDuration * 10;

            enemy.GetBody().OnCollision(direction, duration);
            PlayerComponent.GetBody().OnCollision(-direction, 0);

            head = enemy.GetEquiptment().GetHead();

            // Returning here also skips every effect below, so effects appear only while the
            // gameplay dialog exists.
            if (Dialog<UIGameplay>.Instance == null) return;

            Dialog<UIGameplay>.Instance.OnLblDisplay(Character.Enemy, CharacterMng.GetEnemyMatch().name, enemy.GetHp(), enemy.GetTotalHp());
        }

        if (EnemyComponent != null&&
            other.gameObject.GetComponentInParent<Player>())
        {
            Player player = other.gameObject.GetComponentInParent<Player>();

            if (EnemyComponent.GetBody() == null ||
                EnemyComponent.GetBody().IsBlock() ||
                player.GetBody() == null || player.GetBody().IsBlock())
            {
                return;
            }

            isDisplay = true;

            // Enemy attacks use the enemy's own crit and stun rates instead of player data.
            criteRate = EnemyComponent.GetCrit();
            stunRate = EnemyComponent.GetStun();

            isCrite = IsRated(criteRate);
            isStun = IsRated(stunRate);

            damage = EnemyComponent.GetDamage();
            if (isCrite) damage = EnemyComponent.GetDamage() * 2;

            player.OnHpMinus((int)damage);

            direction = player.transform.position - EnemyComponent.transform.position;

            float duration = GameConfig.collisionDuration;
            if (isStun) duration = GameConfig.collisionDuration * 10;

            player.GetBody().OnCollision(direction, duration);
            EnemyComponent.GetBody().OnCollision(-direction, 0);

            head = player.GetEquiptment().GetHead();

            if (Dialog<UIGameplay>.Instance == null) return;

            Dialog<UIGameplay>.Instance.OnLblDisplay(Character.Player, CharacterMng.GetPlayerMatch().name, player.GetHp(), player.GetTotalHp());
        }

        GameManager manager = Singleton<GameManager>.Instance;
        // isDisplay is set only when one of the two branches landed a hit.
        if (manager == null || !isDisplay) return;

        // The stun effect is parented to the victim's head and spawned only while the head has no
        // children, so repeated stuns do not stack effects.
        if (head != null && head.childCount <= 0 && isStun)
        {
            // Vfx
            string path = "Prefab/Object/Vfx/vfx_stun";
            GameObject obj = ObjectManager.Call<GameObject>(manager.transform, head.position, path, true);
            obj.transform.SetParent(head, true);
            obj.transform.localScale = Vector3.one;
            obj.transform.position = head.position;
            obj.transform.up = head.up;
        }

        if (manager.GetUIPool() == null) return;

        // Vibration fires for each landed hit once the UI pool exists.
        Eventon<VibrateEvent>.Trigger(new VibrateEvent());

        // Vfx
        string pathHit = "Prefab/Object/Vfx/vfx_water_hit";

        GameObject displayHit = ObjectManager.Call<GameObject>(manager.GetUIPool(), pos, pathHit, true);
        displayHit.transform.SetParent(manager.transform, true);
        displayHit.transform.position = other.contacts[0].point;
        displayHit.transform.localScale = Vector3.one;

        string pathTxt = "Prefab/Object/Vfx/txt_hit";
        // Crits use a different text prefab and double the scale of both the splash and the text.
        if (isCrite)
        {
            pathTxt = "Prefab/Object/Vfx/txt_crit_hit";
            displayHit.transform.localScale = Vector3.one * 2;
        }

        GameObject txtHit = ObjectManager.Call<GameObject>(manager.GetUIPool(), pos, pathTxt, true);
        txtHit.transform.SetParent(manager.GetUIPool(), true);
        txtHit.transform.position = pos;
        txtHit.transform.localScale = Vector3.one;
        if (isCrite)
        {
            txtHit.transform.localScale = Vector3.one * 2;
        }

        if (!txtHit.GetComponent<TxtHit>()) return;

        TxtHit txt = txtHit.GetComponent<TxtHit>();

        string displayCrit = null;
        if (isCrite)
        {
            displayCrit = "CRIT ";
        }

        // Concatenating null with the number leaves only the damage, so a plain hit shows "15" and
        // a crit shows "CRIT 30".
        txt.OnDisplay(displayCrit + damage);
    }
}
