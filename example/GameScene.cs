using System.Linq;
using MoreMountains.Feedbacks;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The game's scene, built in code as the editor's scene holds it, each field set as in the Inspector.
/// </summary>
public class GameScene
{
    public KeyboardKeyDetector KeyDetector;
    public KeyboardTaskGiver TaskGiver;
    public MovePlayer Player;
    public PlayerHealthComponent PlayerHealth;
    public HealthComponent EnemyHealth;
    public EncounterManager Encounter;
    public BillboardLineRendererCircle Circle;
    public WinLoseManager WinLose;

    public static GameScene Load()
    {
        var scene = new GameScene();
        Engine.LoadScene(scene.Build);
        return scene;
    }

    void Build()
    {
        new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 3, -5);

        KeyDetector = new GameObject("Keyboard").AddComponent<KeyboardKeyDetector>();
        KeyDetector.NumberRowCG = new GameObject("Number Row").AddComponent<CanvasGroup>();
        KeyDetector.TopRowCG = new GameObject("Top Row").AddComponent<CanvasGroup>();
        KeyDetector.MidRowCG = new GameObject("Middle Row").AddComponent<CanvasGroup>();
        KeyDetector.BottomRowCG = new GameObject("Bottom Row").AddComponent<CanvasGroup>();
        foreach (var key in UnityEngine.InputSystem.Keyboard.current.allKeys)
        {
            var keyObject = new GameObject(key.keyCode.ToString());
            var visualizer = keyObject.AddComponent<KeyVisualizer>();
            visualizer.AssociatedKey = key.keyCode;
            visualizer.OnPressFeedback = Feedback(keyObject);
            visualizer.OnSelectFeedback = Feedback(keyObject);
            KeyDetector.KeyVisualizers.Add(visualizer);
        }

        var taskObject = new GameObject("Task Giver");
        TaskGiver = taskObject.AddComponent<KeyboardTaskGiver>();
        TaskGiver.TimerImage = new GameObject("Timer").AddComponent<Image>();
        TaskGiver.FaceImage = new GameObject("Face").AddComponent<Image>();
        TaskGiver.Faces = Enumerable.Range(0, 5).Select(i => new Sprite { name = $"Face {i}" }).ToList();
        TaskGiver.ComboText = Text("Combo", "x1");
        TaskGiver.DamageText = Text("Damage", "0");
        TaskGiver.OnDamageSubmitFeedback = Feedback(taskObject);
        TaskGiver.OnEncounterStart = Feedback(taskObject);
        TaskGiver.OnCorrectKeyPress = Feedback(taskObject, Sound("Correct"));
        TaskGiver.OnWrongKeyPress = Feedback(taskObject);
        TaskGiver.OnTaskSuccess = Feedback(taskObject);
        TaskGiver.OnTaskFail = Feedback(taskObject, Sound("Fail"));

        var playerObject = new GameObject("Player");
        Player = playerObject.AddComponent<MovePlayer>();
        Player.IdleFeedback = Feedback(playerObject);
        Player.MovementFeedback = Feedback(playerObject);
        PlayerHealth = playerObject.AddComponent<PlayerHealthComponent>();
        PlayerHealth.HealthText = Text("Player Health", "100");
        playerObject.AddComponent<Collider>();

        var enemyObject = new GameObject("Enemy");
        enemyObject.transform.position = new Vector3(0, 0, 6);
        EnemyHealth = enemyObject.AddComponent<HealthComponent>();
        EnemyHealth.MaxHealth = 20;
        EnemyHealth.HealthText = Text("Enemy Health", "20");
        EnemyHealth.OnDeathEvent = new UnityEvent();
        Encounter = enemyObject.AddComponent<EncounterManager>();
        Encounter.EnemyHealth = EnemyHealth;
        Encounter.EnemyDamage = 20;
        Encounter.OnAttackFeedback = Feedback(enemyObject);
        enemyObject.AddComponent<Collider>().isTrigger = true;
        var circleObject = new GameObject("Enemy Circle");
        circleObject.transform.position = enemyObject.transform.position;
        Circle = circleObject.AddComponent<BillboardLineRendererCircle>();

        var managers = new GameObject("Managers");
        WinLose = managers.AddComponent<WinLoseManager>();
        var exit = managers.AddComponent<ApplicationExit>();
        WinLose.OnWinEvents = new UnityEvent();
        WinLose.OnWinEvents.AddListener(exit.Exit);
        WinLose.OnLoseEvents = new UnityEvent();
        WinLose.OnLoseEvents.AddListener(exit.Exit);
        EnemyHealth.OnDeathEvent.AddListener(WinLose.Win);
    }

    static MMF_Player Feedback(GameObject owner, params MMF_Feedback[] feedbacks)
    {
        var player = owner.AddComponent<MMF_Player>();
        player.FeedbacksList.AddRange(feedbacks);
        return player;
    }

    static MMF_MMSoundManagerSound Sound(string name) => new MMF_MMSoundManagerSound
    {
        RandomSfx = Enumerable.Range(1, 3).Select(i => new AudioClip { name = $"{name} {i}" }).ToArray()
    };

    static TextMeshProUGUI Text(string name, string text)
    {
        var textMesh = new GameObject(name).AddComponent<TextMeshProUGUI>();
        textMesh.text = text;
        return textMesh;
    }
}
