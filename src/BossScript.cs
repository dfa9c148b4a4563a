/// <summary>
/// The boss fights as an enemy does; its prefab gives it its own stats.
/// </summary>
public class BossScript : EnemyScript
{
}
