using UnityEngine;

/// <summary>
/// An ability that strikes round the player: every enemy within its radius takes its damage and is
/// knocked back, as a weapon swing hits.
/// </summary>
[CreateAssetMenu(fileName = "AreaDamageAbilitySO", menuName = "Scriptable Objects/AreaDamageAbilitySO")]
public class AreaDamageAbilitySO : AbilitySO
{
    [SerializeField] private float radius;
    [SerializeField] private float damage;
    [SerializeField] private float knockback;

    public override void Activate(GameObject player, LayerMask enemyLayers)
    {
        foreach (Collider2D enemy in Physics2D.OverlapCircleAll(player.transform.position, radius, enemyLayers))
        {
            enemy.GetComponent<DefensiveStats>().ChangeHealth(damage, false);
            if (enemy.GetComponent<EnemyScript>() != null)
            {
                enemy.GetComponent<EnemyScript>().IsHit(knockback);
            }
        }
    }
}
