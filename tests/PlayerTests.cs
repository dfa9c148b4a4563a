/*
 * Drives whole play sessions through a Host script of key holds, presses, waits and clicks, then
 * checks the player's movement, facing and dodge, combat with enemies, hit invincibility, the
 * level-up ability offer, mana and cooldowns, and the HUD. Each test starts from Play.Begin, so no
 * state carries over between them.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests
{
    /// <summary>
    /// Direction from the player to the AttackPoint object, flattened to 2D and normalised, so
    /// walking right gives (1, 0).
    /// </summary>
    private static Vector2 Facing => ((Vector2)(GameObject.Find("AttackPoint").transform.position - Play.Player.transform.position)).normalized;

    [Fact]
    public void ThePlayerWalksFacesTheWayItWalksAndDodges()
    {
        Host host = Play.Begin();
        host.Run("hold W 30");
        // Unity's == on vectors allows a tiny tolerance, so small float drift in the walk still
        // passes.
        Assert.True(new Vector2(8, 7.9f) == Play.Player.transform.position);
        Assert.True(new Vector2(0, 1) == Facing);
        host.Run("hold D 30");
        Assert.True(new Vector2(1, 0) == Facing);

        host.Run("press Space");
        Assert.True(Play.Player.GetComponent<MovementScript>().IsDoging());
        float x = Play.Player.transform.position.x;
        host.Run("wait 12");
        // Twelve waits after the dodge must carry the player about 3 units along x, since the last
        // walk set the facing to the right.
        Assert.InRange(Play.Player.transform.position.x - x, 2.8f, 3.2f);
        Assert.False(Play.Player.GetComponent<MovementScript>().IsDoging());
    }

    [Fact]
    public void EnemiesChaseAndHitAndASwingHurtsFlashesAndPushesThemBack()
    {
        Host host = Play.Begin();
        Play.GoTo(host, Play.Room(RoomType.Regular));
        host.Run("wait 50");
        Assert.True(Play.Health.GetHealth() < 100);

        // Strike is retried until it reports a landed hit; if no hit ever lands, the loop does not
        // end.
        while (!Play.Strike(host))
        {
        }
        EnemyScript hit = Play.Enemies.First(enemy => enemy.WasHit());
        // A single swing must leave the struck enemy at exactly 4 health and tinted red.
        Assert.Equal(4, hit.GetComponent<DefensiveStats>().GetHealth());
        Assert.Equal(Color.red, hit.GetComponent<SpriteRenderer>().color);
        // Taken before the knockback wait, so the push is measured against where the enemy
        // started.
        Vector2 away = hit.transform.position - Play.Player.transform.position;
        Vector2 before = hit.transform.position;
        host.Run("wait 3");
        Vector2 moved = (Vector2)hit.transform.position - before;
        // A positive dot product between the motion and the player-to-enemy direction means the
        // enemy was pushed away from the player.
        Assert.True(moved.x * away.x + moved.y * away.y > 0);
    }

    [Fact]
    public void AfterAHitThePlayerIsInvincibleForAMoment()
    {
        Host host = Play.Begin();
        Play.GoTo(host, Play.Room(RoomType.Regular));
        float health = Play.Health.GetHealth();
        // Steps one wait at a time, so the checks below run right after the first hit.
        while (Play.Health.GetHealth() == health)
        {
            host.Run("wait 1");
        }
        health = Play.Health.GetHealth();
        Assert.True(Play.Player.GetComponent<MovementScript>().IsInvincible());
        host.Run("wait 20");
        // Twenty waits spent near enemies cost no health while the invincibility lasts.
        Assert.Equal(health, Play.Health.GetHealth());
    }

    [Fact]
    public void ALevelUpPausesAndOffersAnAbilityThatTakeGivesAndThePoolLoses()
    {
        Host host = Play.Begin();
        Play.FightToLevelUp(host);
        // A time scale of 0 is the pause that the level-up offer sets.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(1, XPManager.Instance.GetCurrentLevel());
        string offered = ((TextMeshProUGUI)XPManager.Instance.Get("abilityName")).text;

        host.Run("click Take");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(offered, ((AbilitySO)Play.Player.GetComponent<AbilityUse>().Get("ability")).name);
        // The offered asset must be gone from XPManager's pool once taken.
        Assert.DoesNotContain(host.assets.abilities.First(ability => ability.name == offered), (System.Collections.Generic.List<AbilitySO>)XPManager.Instance.Get("abilityList"));
    }

    [Fact]
    public void IgnoreKeepsTheAbilityButThePoolStillLosesIt()
    {
        Host host = Play.Begin();
        Play.FightToLevelUp(host);
        host.Run("click Ignore");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Play.Player.GetComponent<AbilityUse>().Get("ability"));
        // Even when ignored, the offer costs the pool exactly one entry.
        Assert.Equal(host.assets.abilities.Count - 1, ((System.Collections.Generic.List<AbilitySO>)XPManager.Instance.Get("abilityList")).Count);
    }

    [Fact]
    public void OnceAnEarlierSaveLetsThePoolRunDryALevelUpOffersNothingAndPlayGoesOn()
    {
        Host host = Play.Begin();
        host.Run("press KeypadDivide");
        // The save is taken before any level-up, and on iteration 3 it is loaded before that
        // round's XP. The level then restarts while the pool stays as drained, so five ignores
        // empty it.
        for (int i = 0; i < 5; i++)
        {
            host.Run(i == 3 ? "press KeypadMultiply" : "look");
            XPManager.Instance.AddXp(180);
            host.Run("click Ignore");
        }
        Assert.Empty((System.Collections.Generic.List<AbilitySO>)XPManager.Instance.Get("abilityList"));

        XPManager.Instance.AddXp(180);
        // Two level-ups after the load plus this one give level 3. With nothing left to offer,
        // there is no pause.
        Assert.Equal((3, 1f), (XPManager.Instance.GetCurrentLevel(), Time.timeScale));
        Assert.DoesNotContain("offer:", host.Run("look"));
        // The XP bar is left full rather than reset.
        Assert.Equal(1f, GameObject.Find("XPBar").GetComponent<Image>().fillAmount);
    }

    [Fact]
    public void TheAbilitySpendsManaAndWaitsForItsCooldownWhileManaRegenerates()
    {
        Host host = Play.Begin();
        Play.FightToLevelUp(host);
        host.Run("click Take");
        AbilitySO ability = (AbilitySO)Play.Player.GetComponent<AbilityUse>().Get("ability");
        PlayerManaStats mana = Play.Player.GetComponent<PlayerManaStats>();
        DefensiveStats enemy = Play.Enemies.Select(other => other.GetComponent<DefensiveStats>()).First(other => other.GetHealth() == other.GetMaxHealth());
        // Steps toward a full-health enemy until it is 0.3 inside the ability's radius, giving up
        // after 100 steps.
        for (int i = 0; i < 100 && Vector2.Distance(enemy.transform.position, Play.Player.transform.position) > (float)ability.Get("radius") - 0.3f; i++)
        {
            Play.Step(host, enemy.transform.position, 3);
        }
        float health = enemy.GetHealth();

        host.Run("press Mouse1");
        Assert.Equal(health - (float)ability.Get("damage"), enemy.GetHealth());
        // Mana starts at 100, so one use must leave 100 minus the cost, within 0.1.
        Assert.Equal(100 - ability.manaCost, mana.GetMana(), 0.1);
        host.Run("press Mouse1");
        // The second press falls inside the cooldown and spends nothing, so mana only rises
        // through regeneration.
        Assert.True(mana.GetMana() > 100 - ability.manaCost);
        // The cooldown is scaled by 50 and truncated, so a cooldown of 1.5 becomes wait 75.
        host.Run("wait " + (int)(ability.cooldown * 50));
        float regenerated = mana.GetMana();
        Assert.True(regenerated > 100 - ability.manaCost + 5);
        host.Run("press Mouse1");
        Assert.Equal(regenerated - ability.manaCost, mana.GetMana(), 0.2);
    }

    [Fact]
    public void TheHudFollowsThePlayer()
    {
        Host host = Play.Begin();
        Play.GoTo(host, Play.Room(RoomType.Regular));
        while (Play.Health.GetHealth() == 100)
        {
            host.Run("wait 1");
        }
        Assert.Equal(Play.Health.GetHealthPercentage(), GameObject.Find("HealthBar").GetComponent<Image>().fillAmount);
        Assert.Equal("100", GameObject.Find("maxHealth").GetComponent<TextMeshProUGUI>().text);
        // Fifty percent is the mana regen text the HUD shows at start.
        Assert.Equal("50%", GameObject.Find("manaRegen").GetComponent<TextMeshProUGUI>().text);

        while (XPManager.Instance.GetCoins() == 0)
        {
            Play.Strike(host);
        }
        Assert.Equal("5 coins", GameObject.Find("Coins").GetComponent<TextMeshProUGUI>().text);
        // The first kill's coins and XP show as 5 coins and a half-filled XP bar.
        Assert.Equal(0.5f, GameObject.Find("XPBar").GetComponent<Image>().fillAmount);
    }
}
