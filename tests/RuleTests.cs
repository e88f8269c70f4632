/*
 * Each test reloads the Level scene through Play.Load, which clears prefs, seeds the random
 * generator with 7 and runs one 0.05 s step. It then drives GameManager and playerController
 * directly, or spawns copies of inactive templates with Play.Spawn. It advances time with
 * Engine.Run and checks what the UI and scene objects show by name.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules that the jobs rest on, played in the example's level.</summary>
public class RuleTests
{
    static readonly Sprite icon = new Sprite("icon");
    /// <summary>
    /// Read on each use, so after every Load it points at the newly loaded scene's manager.
    /// </summary>
    static GameManager game => GameManager.instance;

    [Fact]
    public void Score_uses_the_combo_that_rises_every_second_kill_and_decays()
    {
        // Each call adds 10 times the combo shown before it (10×1, 10×1, 10×2, 10×2), and the
        // combo climbs after every second call.
        Play.Load("Level");
        game.addScore(10);
        Assert.Equal(("10", "x1"), (Play.Text("score_txt"), Play.Text("combo_txt")));
        game.addScore(10);
        Assert.Equal(("20", "x2"), (Play.Text("score_txt"), Play.Text("combo_txt")));
        game.addScore(10);
        Assert.Equal(("40", "x2"), (Play.Text("score_txt"), Play.Text("combo_txt")));
        game.addScore(10);
        Assert.Equal(("60", "x3"), (Play.Text("score_txt"), Play.Text("combo_txt")));
        // Nine seconds without a kill drop the combo one step, from x3 to x2.
        Engine.Run(9f);
        Assert.Equal("x2", Play.Text("combo_txt"));
    }

    [Fact]
    public void Bomb_slots_fill_up_to_the_count_and_show_up_to_the_max()
    {
        Play.Load("Level");
        // With a count of 1 and a max of 2, slots 1 and 2 are enabled and slot 1 alone is white.
        game.setBomb_slots(1, 2);
        Image[] slots = Enumerable.Range(0, 4).Select(i => Play.Image("bombSlot" + i)).ToArray();
        Assert.Equal(new[] { false, true, true, false }, slots.Select(s => s.enabled));
        Assert.Equal(Color.white, slots[1].color);
        Assert.NotEqual(Color.white, slots[2].color);
    }

    [Fact]
    public void Power_slots_take_the_first_free_one_close_by_id_and_shields_never_count_down()
    {
        Play.Load("Level");
        // The slots fill in call order: mirror in 0, shield in 1, mirror in 2.
        foreach (string id in new[] { "mirror", "shield", "mirror" }) game.setPower_slots(id, 1f, icon, Color.white, true);
        game.magnetPower = true;
        Engine.Run(0.5f);
        Assert.Equal(0.5f, Play.Image("powerIcon0").fillAmount, 1);
        Assert.Equal(1, Play.Image("powerIcon1").fillAmount);
        // Both mirror slots close, so closing goes by id and not by one slot.
        game.closePower_slots("mirror");
        Assert.Equal(new[] { false, true, false }, Enumerable.Range(0, 3).Select(i => Play.Image("powerSlot" + i).enabled));
        // The clock takes slot 0, the lowest free slot, not slot 2.
        game.setPower_slots("clock", 1f, icon, Color.white, true);
        Assert.True(Play.Image("powerSlot0").enabled);
        Assert.False(Play.Image("powerSlot2").enabled);
        // The clock's 1 s runs out and frees slot 0, while the shield slot stays.
        Engine.Run(1.1f);
        Assert.False(Play.Image("powerSlot0").enabled);
        Assert.True(Play.Image("powerSlot1").enabled);
    }

    [Fact]
    public void Orbs_push_the_walls_only_up_to_30_the_clock_freezes_them_and_close_walls_allow_super_orbs()
    {
        Play.Load("Level");
        Transform left = Play.Find("leftLaser").transform;
        game.magnetPower = true;
        GameObject orb = Play.Spawn("orb", 5, 5);
        Engine.Run(1f);
        // Unity's bool conversion of a destroyed object is false, so this shows the orb was
        // collected.
        Assert.False(orb);
        float x = left.position.x;
        Assert.InRange(x, -31f, -30.3f);
        // Only the direction is checked: more orbs move the left wall right.
        game.getOrbs(5);
        Engine.Run(0.1f);
        Assert.True(left.position.x > x);
        game.clockPower = true;
        x = left.position.x;
        Engine.Run(1f);
        Assert.Equal(x, left.position.x);
        Assert.False(game.superOrb);
        // With the walls 19 units apart, one step is enough to set superOrb.
        left.position = new Vector3(-9.5f, 0, 0);
        Play.Find("rightLaser").transform.position = new Vector3(9.5f, 0, 0);
        Engine.Run(0.05f);
        Assert.True(game.superOrb);
    }

    [Fact]
    public void A_hit_gives_a_fifth_of_a_second_of_immunity()
    {
        Play.Load("Level");
        Play.Spawn("enemy", 0, 0);
        Play.Spawn("enemy", 0.2f, 0);
        Engine.Run(0.15f);
        playerController.instance.setHit(1);
        Assert.Equal("2/3", Play.Text("pLife_txt"));
        Engine.Run(0.1f);
        playerController.instance.setHit(1);
        Assert.Equal("1/3", Play.Text("pLife_txt"));
    }

    [Fact]
    public void The_shield_and_its_slot_go_with_its_last_orb()
    {
        Play.Load("Level");
        Play.Spawn("powerup_shield", 2, 0);
        Engine.Run(0.6f);
        // The array is taken before any hits, so balls[0] still names the survivor.
        shieldBall[] balls = Engine.Objects.Where(g => g.name == "shieldBall" && g.activeInHierarchy).Select(g => g.GetComponent<shieldBall>()).ToArray();
        foreach (shieldBall ball in balls.Skip(1)) ball.setHit(2);
        Engine.Run(0.05f);
        Assert.Equal(1, Play.Count("shieldBall"));
        Assert.True(Play.Image("powerSlot0").enabled);
        balls[0].setHit(2);
        Engine.Run(0.05f);
        Assert.Null(Play.Find("shield(Clone)"));
        Assert.False(Play.Image("powerSlot0").enabled);
    }

    [Fact]
    public void Life_and_bombs_refill_up_to_max_and_collecting_a_timed_power_again_restarts_it()
    {
        Play.Load("Level");
        playerController ship = playerController.instance;
        ship.setHit(1);
        // Two refills from 2/3 stop at 3/3.
        ship.GetLife_powerup();
        ship.GetLife_powerup();
        Assert.Equal("3/3", Play.Text("pLife_txt"));
        ship.sBomb();
        ship.GetBomb_powerup();
        Assert.Equal(Color.white, Play.Image("bombSlot3").color);
        ship.GetClock_powerup(icon, Color.white);
        // The second pickup at t=3 keeps the clock on at t=6 and off by t=8.1, so the clock's
        // length is over 3 s and at most 5.1 s, counted from the second pickup.
        Engine.Run(3f);
        ship.GetClock_powerup(icon, Color.white);
        Engine.Run(3f);
        Assert.True(game.clockPower);
        Engine.Run(2.1f);
        Assert.False(game.clockPower);
        Assert.False(Play.Image("powerSlot0").enabled);
    }

    [Fact]
    public void Lasers_kill_after_the_grace_walls_and_bounds_at_once_and_none_score()
    {
        Play.Load("Level");
        // The enemy at -27.5 is gone after 3.6 s, while the one at -29.5 is still there.
        GameObject early = Play.Spawn("enemy", -29.5f, 5), late = Play.Spawn("enemy", -27.5f, 0);
        // These two are gone within 0.1 s, at a wall and outside the bounds.
        GameObject wall = Play.Spawn("enemy", 0, 14.6f), outside = Play.Spawn("enemy", 33, 0);
        Engine.Run(0.1f);
        Assert.False(wall);
        Assert.False(outside);
        Engine.Run(3.5f);
        Assert.False(late);
        Assert.True(early);
        Assert.Equal("", Play.Text("score_txt"));
    }

    [Fact]
    public void Super_bullets_pierce_bullets_stop_at_hits_and_walls_and_pellets_slow_and_vanish()
    {
        Play.Load("Level");
        // The super bullet removes both asteroids in its path and survives; a plain bullet is
        // removed with its target or at the wall.
        GameObject super = Play.Spawn("superBullet", 0, 2), first = Play.Spawn("asteroid", 0, 4), second = Play.Spawn("asteroid", 0, 6);
        GameObject bullet = Play.Spawn("pBullet", 5, 2), target = Play.Spawn("asteroid", 5, 4);
        GameObject toWall = Play.Spawn("pBullet", -5, 10), pellet = Play.Spawn("pellet", 10, -10);
        Engine.Run(0.5f);
        Assert.False(first || second || target || bullet || toWall);
        Assert.True(super);
        // The pellet still exists at 1.5 s and is gone by 2.5 s.
        Engine.Run(1f);
        Assert.True(pellet);
        Engine.Run(1f);
        Assert.False(pellet);
    }
}
