/*
 * Checks DefensiveStats on a bare object: damage is reduced by def, a hit at or below def changes
 * nothing, and a lethal hit raises OnDeathStatus with the set XP and coins.
 */
using UnityEngine;
using Xunit;

public class StatsTests
{
    [Fact]
    public void AHitLosesDamageLessDefAndALethalOnePaysOutAndIsGoneAfterTheFrame()
    {
        Play.Start();
        GameObject target = new GameObject("Target");
        DefensiveStats stats = target.AddComponent<DefensiveStats>().Set("health", 20).Set("maxHealth", 20).Set("def", 3)
            .Set("xpOnDeath", 7).Set("coinOnDeath", 2);
        Engine.Frame();
        DefensiveStats.OnDeathStatusEventArgs death = null;
        stats.OnDeathStatus += (sender, e) => death = e;

        // The hit of 5 minus def 3 removes 2, leaving 18.
        stats.ChangeHealth(5, false);
        Assert.Equal(18, stats.GetHealth());
        // At 2, the hit is at or below def 3, so health stays 18.
        stats.ChangeHealth(2, false);
        Assert.Equal(18, stats.GetHealth());
        Assert.Null(death);

        stats.ChangeHealth(30, false);
        Assert.Equal(7, death.xp);
        Assert.Equal(2, death.coins);
        // The object is still present after death and is gone only after the next frame.
        Assert.True(target != null);
        Engine.Frame();
        Assert.True(target == null);
    }
}
