/*
 * Drives the player's melee swing. InitializeWeaponProperties copies the stats for the equipped
 * item's category into this component, and Update attacks on Fire1 once attackDelay has passed.
 * Each attack damages every collider on enemyLayers within attackRange of attackPoint, knocks back
 * the ones that have EnemyScript, and shows the attack sprite for about 0.1 seconds.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
    [SerializeField]
    private float attackRange;

    [SerializeField]
    private float attackDamage;

    [SerializeField]
    private Transform attackPoint;

    [SerializeField]
    private LayerMask enemyLayers;

    [SerializeField]
    private float attackSpeed;

    [SerializeField]
    private float attackDelay;

    [SerializeField]
    private float knockback;

    [SerializeField]
    private AbilitySO abilitySO;

    string tooltip;

    [SerializeField]
    public Item weaponItem;

    private SpriteRenderer attackSprite;
    private float SpriteTime, lastAttack;
    AudioClip swingAudio;
    AudioManager audioManager;

    void Awake()
    {
        // Both lookups run only once, so an object tagged Audio and an object named AttackPoint
        // must already exist in the scene when Awake runs.
        audioManager = GameObject.FindGameObjectWithTag("Audio").GetComponent<AudioManager>();
        attackSprite = GameObject.Find("AttackPoint").GetComponent<SpriteRenderer>();
        // Setting lastAttack to the current time makes the first swing wait a full attackDelay.
        SpriteTime = Time.time;
        lastAttack = Time.time;
    }

    public AbilitySO GetAbilitySO()
    {
        return abilitySO;
    }

    public void InitializeWeaponProperties()
    {
        if (weaponItem == null || weaponItem.weaponStats == null)
        {
            Debug.LogWarning("Weapon Item or Weapon Stats not assigned!");
            return;
        }
        WeaponStats.WeaponStat stats = weaponItem.weaponStats.GetWeaponStat(weaponItem.weaponCategory);
        SetWeaponProperties(stats.damage, stats.attackRange, stats.attackSpeed, stats.attackDelay, stats.attackPointPosition, stats.knockbackPower, stats.abilitySO,stats.tooltip, stats.swingAudio);
    }

    private void Update()
    {
      if(Input.GetButtonDown("Fire1")&&canAttack())
      {
        Attack();   
      }
      if(Time.time>SpriteTime+0.1f)
      {
        attackSprite.enabled=false;
      }
    }

    public void Attack()
    {
        audioManager.PlaySFX(swingAudio);
        // Hits are gathered within a circle of radius attackRange around attackPoint.
        Collider2D[] HitEnemies = Physics2D.OverlapCircleAll(attackPoint.position, attackRange, enemyLayers);
        attackSprite.enabled=true;
        SpriteTime=Time.time;
        lastAttack=Time.time;

        foreach(Collider2D enemy in HitEnemies)
        {
            // Each collider on enemyLayers is expected to carry DefensiveStats. The raw
            // attackDamage is passed as damage, so the target's def reduces it.
            enemy.GetComponent<DefensiveStats>().ChangeHealth(attackDamage,false);
            if(enemy.GetComponent<EnemyScript>()!=null)
            {
                enemy.GetComponent<EnemyScript>().IsHit(knockback);
            }

        }
    }

    void OnDrawGizmosSelected()
    {
        if (attackPoint == null)
        {
            return;
        }
        Gizmos.DrawWireCube(attackPoint.position, new Vector3(attackRange,attackRange,0));
    }

    private bool canAttack()
    {
        // The comparison is strict: with attackDelay 0.5, a click exactly 0.5 seconds after the
        // last swing is still refused.
        if(Time.time-lastAttack>attackDelay)
            return true;
        else 
            return false;
    }

    public void SetWeaponProperties(float damage, float range, float speed, float delay ,float attackPointPosition,float knockbackPower,AbilitySO ability,string tlp,AudioClip swing)
    {
        attackDamage = damage;
        attackRange = range;
        attackSpeed = speed;
        attackDelay = delay;
        knockback = knockbackPower;
        // attackPointPosition is an offset along the local y axis only.
        attackPoint.localPosition= new Vector2(0, attackPointPosition);
        abilitySO = ability;
        tooltip = tlp;
        swingAudio = swing;
    }

}
