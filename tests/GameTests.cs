using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using Xunit;

// The engine and the game's singletons are static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test loads the example's scene, then drives frames and key presses.</summary>
public class GameTests
{
    readonly GameScene scene;
    readonly StringWriter log = new StringWriter();

    public GameTests()
    {
        scene = GameScene.Load();
        Console.SetOut(log);
    }

    KeyboardTaskGiver TaskGiver => scene.TaskGiver;
    List<KeyControl> TaskKeys => TaskGiver.CurrentTask.TaskKeys.ToList();

    void Press(Key key)
    {
        Keyboard.current.QueuePress(key);
        Engine.Frame(0.01f);
    }

    void Type(IEnumerable<KeyControl> keys)
    {
        foreach (var key in keys)
            Press(key.keyCode);
    }

    void WalkIntoEncounter()
    {
        scene.Player.StartMoving();
        for (int frame = 0; frame < 100 && !TaskGiver.InEncounter; frame++)
            Engine.Frame(0.1f);
    }

    [Fact]
    public void WalkingIntoTheEnemyStartsAnEncounter()
    {
        Press(Key.A);
        Assert.Null(TaskGiver.CurrentTask);
        Assert.Equal(0, TaskGiver.CurrentKeyCombo);

        scene.PlayerHealth.TakeDamage(30);
        scene.Player.StartMoving();
        Engine.Frame(0.5f);
        Assert.Equal(1, scene.Player.transform.position.z, 3);
        Assert.Equal(MovementPlayerState.Moving, scene.Player.state);

        WalkIntoEncounter();
        Assert.True(TaskGiver.InEncounter);
        Assert.Equal(MovementPlayerState.Idle, scene.Player.state);
        Assert.Equal(100, scene.PlayerHealth.CurrentHealth);
        Assert.Equal(scene.Encounter.KeysToGive, TaskKeys.Count);
        Assert.All(TaskKeys, key => Assert.Contains(key, KeyboardKeyDetector.MID_ROW));
    }

    [Fact]
    public void TaskKeysBuildTheComboAndAWrongLetterResetsIt()
    {
        WalkIntoEncounter();
        var task = TaskGiver.CurrentTask;
        Type(TaskKeys.Take(2));
        Press(Key.Digit5);
        Assert.Equal(2, TaskGiver.CurrentKeyCombo);
        Assert.Equal("2", TaskGiver.DamageText.text);

        Type(TaskKeys);
        Assert.Equal(3, TaskGiver.CurrentKeyCombo);
        Assert.Equal(1, TaskGiver.CurrentTaskCombo);
        Assert.NotSame(task, TaskGiver.CurrentTask);
        Assert.Equal(3, TaskKeys.Count);

        Type(TaskKeys);
        Assert.Same(TaskGiver.Faces[1], TaskGiver.FaceImage.sprite);
        Press(KeyboardKeyDetector.MID_ROW.First(key => !TaskKeys.Contains(key)).keyCode);
        Assert.Equal(0, TaskGiver.CurrentKeyCombo);
        Assert.Equal(0, TaskGiver.CurrentTaskCombo);
        Assert.Same(TaskGiver.Faces[0], TaskGiver.FaceImage.sprite);
        Assert.Equal("x1", TaskGiver.ComboText.text);
    }

    [Fact]
    public void EnterSendsTheDamageToTheEnemy()
    {
        WalkIntoEncounter();
        // A second collider entering the trigger leaves the running encounter as it is.
        new GameObject("Rock").AddComponent<Collider>().transform.position = scene.EnemyHealth.transform.position;
        Engine.Frame(0);
        Type(TaskKeys);
        Type(TaskKeys.Take(1));
        Assert.Equal(4 * 1.2f, TaskGiver.DamageDealt);

        Press(Key.Enter);
        Assert.Equal("15.2", scene.EnemyHealth.HealthText.text);
        Assert.Equal(0, TaskGiver.CurrentKeyCombo);
        Assert.Equal(0, TaskGiver.CurrentTaskCombo);
    }

    [Fact]
    public void SpaceWithKeysLeftFailsTheTask()
    {
        WalkIntoEncounter();
        Type(TaskKeys);
        var task = TaskGiver.CurrentTask;
        Type(TaskKeys.Take(1));

        Press(Key.Space);
        Assert.Equal(0, TaskGiver.CurrentKeyCombo);
        Assert.Equal(0, TaskGiver.CurrentTaskCombo);
        Assert.NotSame(task, TaskGiver.CurrentTask);
        Assert.Equal(3, TaskKeys.Count);
    }

    [Fact]
    public void TheTaskTimerRunsWithTheComboAndShrinksWithTheTaskCombo()
    {
        WalkIntoEncounter();
        var keys = TaskKeys;
        Press(keys[0].keyCode);
        Engine.Frame(7.5f);
        Engine.Frame(0);
        Assert.Equal(1, TaskGiver.CurrentKeyCombo);
        Assert.InRange(TaskGiver.TimerImage.fillAmount, 0.05f, 0.07f);

        Type(keys.Skip(1));
        Assert.Equal("x1.2", TaskGiver.ComboText.text);
        Engine.Frame(7.5f);
        Assert.Equal(0, TaskGiver.CurrentKeyCombo);
        Assert.Equal(0, TaskGiver.CurrentTaskCombo);
    }

    [Fact]
    public void TheEnemyAttacksEveryCooldown()
    {
        WalkIntoEncounter();
        Engine.Frame(4.7f);
        Assert.Equal(100, scene.PlayerHealth.CurrentHealth);
        Engine.Frame(0.3f);
        Assert.Equal("80", scene.PlayerHealth.HealthText.text);
        Engine.Frame(5);
        Assert.Equal("60", scene.PlayerHealth.HealthText.text);
    }

    [Fact]
    public void HealthIsClampedShownAndDiesAtZero()
    {
        var health = scene.PlayerHealth;
        int deaths = 0, deathEvents = 0;
        health.OnDeath += () => deaths++;
        health.OnDeathEvent = new UnityEvent();
        health.OnDeathEvent.AddListener(() => deathEvents++);

        health.TakeDamage(-10);
        Assert.Equal(100, health.CurrentHealth);
        health.TakeDamage(30.5f);
        Assert.Equal("69.5", health.HealthText.text);
        health.SetHealth(150);
        Assert.Equal(100, health.CurrentHealth);
        health.SetHealth(-5);
        Assert.Equal(0, health.CurrentHealth);
        Assert.Equal(0, deaths);

        health.SetHealth(10);
        health.TakeDamage(25);
        Assert.Equal("0", health.HealthText.text);
        Assert.Equal(1, deaths);
        Assert.Equal(1, deathEvents);
    }

    [Fact]
    public void TheEnemysDeathWinsTheEncounter()
    {
        WalkIntoEncounter();
        scene.PlayerHealth.TakeDamage(30);
        scene.EnemyHealth.TakeDamage(20);

        Assert.Contains("Encounter WON", log.ToString());
        Assert.Equal(MovementPlayerState.Moving, scene.Player.state);
        Assert.Equal(100, scene.PlayerHealth.CurrentHealth);
        Assert.Null(scene.EnemyHealth.gameObject.GetComponent<EncounterManager>());
        Assert.False(TaskGiver.InEncounter);
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void ThePlayersDeathLosesTheEncounter()
    {
        WalkIntoEncounter();
        scene.PlayerHealth.TakeDamage(100);

        Assert.Contains("Encounter LOST", log.ToString());
        Assert.False(TaskGiver.InEncounter);
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void TheKeyboardRowsGiveTheActiveKeys()
    {
        var detector = scene.KeyDetector;
        Engine.Frame(0);
        Assert.Equal(KeyboardKeyDetector.MID_ROW, detector.ActiveKeysList);

        detector.UseNumberRowKeys = true;
        detector.SetupKeyboardLayout(true, false, true);
        Engine.Frame(0);
        Assert.Equal(KeyboardKeyDetector.NUMBER_ROW.Concat(KeyboardKeyDetector.TOP_ROW).Concat(KeyboardKeyDetector.BOTTOM_ROW), detector.ActiveKeysList);
        Assert.Equal("1234567890", string.Concat(detector.ActiveKeysList.Take(10).Select(key => key.keyCode.ToString()[^1])));
        Assert.Equal(new[] { 1, 1, 0.05f, 1 }, new[] { detector.NumberRowCG.alpha, detector.TopRowCG.alpha, detector.MidRowCG.alpha, detector.BottomRowCG.alpha });

        detector.SetupKeyboardLayout(false, false, false);
        TaskGiver.SetupTaskGiver(4, 8, 10);
        Assert.Equal(KeyboardKeyDetector.NUMBER_ROW.OrderBy(key => key.keyCode), TaskKeys.OrderBy(key => key.keyCode));
    }

    [Fact]
    public void OnlyTheTasksKeysAreLitUntilHit()
    {
        WalkIntoEncounter();
        var keys = TaskKeys;
        var lit = scene.KeyDetector.KeyVisualizers.Where(v => v.OnSelectFeedback.PlayedTopToBottom == true).Select(v => v.AssociatedKey);
        Assert.Equal(keys.Select(key => key.keyCode).OrderBy(key => key), lit.OrderBy(key => key));

        Press(keys[0].keyCode);
        Assert.DoesNotContain(keys[0].keyCode, lit);

        scene.KeyDetector.KeyVisualizers.RemoveAll(v => v.AssociatedKey == keys[1].keyCode);
        Press(keys[1].keyCode);
        Assert.Equal(2, TaskGiver.CurrentKeyCombo);
    }

    [Fact]
    public void TheBillboardCircleIsAClosedRingFacingAwayFromTheCamera()
    {
        var circle = scene.Circle;
        Engine.Frame(0);
        var line = circle.gameObject.GetComponent<LineRenderer>();
        Assert.Equal(51, line.positionCount);
        Assert.Equal(0.01f, line.startWidth);
        Assert.All(Enumerable.Range(0, 51), i => Assert.Equal(0.5f, line.GetPosition(i).magnitude, 4));
        Assert.True((line.GetPosition(50) - line.GetPosition(0)).magnitude < 1e-4f);
        var away = (circle.transform.position - Camera.main.transform.position).normalized;
        Assert.True((circle.transform.forward - away).magnitude < 1e-4f);

        circle.radius = 2;
        typeof(BillboardLineRendererCircle).GetMethod("Reinitialize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(circle, null);
        var rebuilt = circle.gameObject.GetComponent<LineRenderer>();
        Assert.NotSame(line, rebuilt);
        Assert.Equal(2, rebuilt.GetPosition(10).magnitude, 4);
    }

    [Fact]
    public void ASpumClipCloneIsANewEqualClip()
    {
        var clip = new SpumAnimationClip { index = 3, Name = "Attack", StateType = "ATTACK", ClipPath = "Clips/Attack", HasData = true, UnitType = "Unit", SubCategory = "Sword" };
        var copy = (SpumAnimationClip)clip.Clone();
        Assert.NotSame(clip, copy);
        Assert.Equivalent(clip, copy);
    }
}
