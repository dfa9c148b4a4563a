using UnityEngine;

/// <summary>
/// Enemy that walks toward the player, attacks on a cooldown once in range, and is pushed back for
/// a short time after being hit.
/// </summary>
public class EnemyScript : MonoBehaviour
{
    [Header("Enemy Stats")]
    [SerializeField] private float accelerationEnemy;
    [SerializeField] private float healthEnemy;
    [SerializeField] private float damageEnemyLower;
    [SerializeField] private float damageEnemyUpper;
    [SerializeField] private float defensiveEnemy;
    [SerializeField] private float attackCooldownEnemy;
    [SerializeField] private float attackRangeEnemy;
    [SerializeField] private float xpOnDeath;

    
    [Header("Knockback Settings")]
    [SerializeField] private float knockbackDuration = 0.3f;
    
    // References
    private Animator animator;
    private SpriteRenderer spriteRenderer;
    private AnimationRotaionScript animationRotaionScript;
    private GameObject player;
    private MovementScript playerMovementScript;
    private DefensiveStats playerDefensiveStats;
    
    // State variables
    private Vector2 movement;
    private Vector2 playerPosition;
    private float distance;
    private float lastAttackTime;
    private bool isHit;
    private bool isKnockback;
    private float hitStartTime;
    private float currentKnockbackForce;
    private Color originalColor;
    private AudioManager audioManager;

    // Getters and Setters
    public float GetDamageLower() => damageEnemyLower;
    public float GetDamageUpper() => damageEnemyUpper;
    public void SetDamage(float newLower, float newUpper) {
        damageEnemyLower = newLower;
        damageEnemyUpper = newUpper;
    }
    public float GetHealth() => healthEnemy;
    public void SetHealth(float health) => healthEnemy = health;

    void Start()
    {
        audioManager = GameObject.FindGameObjectWithTag("Audio").GetComponent<AudioManager>();
        animator = GetComponent<Animator>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        animationRotaionScript = GetComponent<AnimationRotaionScript>();
        player = GameObject.FindGameObjectWithTag("Player");
        
        // Player null check
        if (player != null)
        {
            playerMovementScript = player.GetComponent<MovementScript>();
            playerDefensiveStats = player.GetComponent<DefensiveStats>();
        }
        
        // Stats initialization
        GetComponent<OffensiveStats>().SetAttack(damageEnemyUpper);
        GetComponent<DefensiveStats>().SetHealth(healthEnemy, true);
        GetComponent<DefensiveStats>().setDef(defensiveEnemy);
        
        // Initialize variables
        lastAttackTime = Time.time;
        // Starting one knockback duration in the past makes the elapsed time exceed
        // knockbackDuration on the first frame. So no flash or knockback plays at spawn.
        hitStartTime = -knockbackDuration;
        originalColor = spriteRenderer.color;
    }

    void Update()
    {
        if (player == null)
            return;
            
        // Calculate movement and distance to player
        playerPosition = player.transform.position;
        movement = playerPosition - (Vector2)transform.position;
        // Normalized so chase speed depends only on accelerationEnemy, not on how far away the
        // player is.
        movement.Normalize();
        
        distance = Vector2.Distance(playerPosition, transform.position);
        
        // Attack player if in range
        EnemyAttack(distance);
        
        // Update animation based on movement
        animationRotaionScript.UpdateAnimation(movement, movement);
        
        // Handle hit effect
        ProcessHitState();
    }
    
    /// <summary>
    /// Handles the visual effect when enemy is hit
    /// </summary>
    private void ProcessHitState()
    {
        // Timeline after a hit: red until 0.1 s, original color until 0.2 s, then no change until
        // knockbackDuration has passed. After that the hit and knockback flags clear.
        float hitElapsedTime = Time.time - hitStartTime;
        
        // Flash red for first 0.1s after hit
        if (hitElapsedTime <= 0.1f && isHit)
        {
            spriteRenderer.color = Color.red;
        }
        // Then flash back to original color until 0.2s
        else if (hitElapsedTime <= 0.2f && isHit)
        {
            spriteRenderer.color = originalColor;
        }
        // Reset hit state after knockback duration
        else if (hitElapsedTime > knockbackDuration)
        {
            isHit = false;
            isKnockback = false;
            animator.enabled = true;
        }
    }

    void FixedUpdate()
    {
        // Movement when hit/knocked back
        if (isHit || isKnockback)
        {
            // Pushback lasts only the first 0.1 s. The enemy then stands still until the flags
            // clear.
            if (Time.time - hitStartTime <= 0.1f)
            {
                // Negative direction moves away from the player. With acceleration 2 and force 5,
                // the enemy moves at 10 units/s.
                transform.Translate(-movement * Time.deltaTime * accelerationEnemy * currentKnockbackForce);
                return;
            }
        }
        // Movement toward player when not in attack range
        else if (distance > attackRangeEnemy / 1.1f && 
            (Time.time - lastAttackTime) >= (attackCooldownEnemy / 2))
        {
            transform.Translate(movement * Time.deltaTime * accelerationEnemy);
        }
    }

    /// <summary>
    /// Handles enemy attack logic
    /// </summary>
    /// <param name="distance">Distance to player</param>
    private void EnemyAttack(float distance)
    {
        if (CanHit() && distance <= attackRangeEnemy)
        {
            audioManager.PlaySFX(audioManager.enemyAttack);
            
            // Integer Random.Range excludes the max, and the fractions are truncated first. So
            // bounds 3 and 6 roll 3, 4 or 5.
            int damage = Random.Range((int)damageEnemyLower, (int)damageEnemyUpper);
            
            // Apply damage and effects
            playerDefensiveStats.ChangeHealth(damage, false);
            Debug.Log("Enemy hit player for: " + damage + " damage!");
            
            lastAttackTime = Time.time;
            // Passes the enemy-to-player direction, so the player is pushed away from the enemy.
            playerMovementScript.IsHit(movement);
        }
    }
    
    /// <summary>
    /// Checks if enemy was recently hit
    /// </summary>
    /// <returns>True if hit state is active</returns>
    public bool WasHit() => isHit;
    
    /// <summary>
    /// Determines if enemy can attack
    /// </summary>
    /// <returns>True if attack conditions are met</returns>
    private bool CanHit()
    {
        // Only isHit blocks attacking. An enemy in knockback-only state can still strike.
        return (Time.time - lastAttackTime) >= attackCooldownEnemy && 
               !playerMovementScript.IsDoging() && 
               !isHit && 
               !playerMovementScript.IsInvincible();
    }
    
    /// <summary>
    /// Applies hit effect to enemy
    /// </summary>
    /// <param name="knockback">Knockback force magnitude</param>
    public void IsHit(float knockback)
    {
        isHit = true;
        hitStartTime = Time.time;
        currentKnockbackForce = knockback;
    }
    
    /// <summary>
    /// Moves like a hit but without the red flash and without blocking attacks.
    /// </summary>
    public void IsKnockback(float knockback)
    {
        isKnockback = true;
        hitStartTime = Time.time;
        currentKnockbackForce = knockback;
    }
    
    private void OnDeath()
    {
        player.GetComponent<XPManager>().AddXp(xpOnDeath);
        Destroy(gameObject);
    }
}
