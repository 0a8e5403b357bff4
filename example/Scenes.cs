// The host's part, what Unity's editor and the scene files do: loads the master data with the prefabs
// it names, makes the one TeamData, and lays out the objects of the two scenes that the scripts use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CriWare;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Every asset from MasterData.json, keyed by its name. BuildSelect looks up fixed names in it,
    /// so a name missing from the file throws KeyNotFoundException when the select scene is built.
    /// </summary>
    public static Dictionary<string, ScriptableObject> assets;
    /// <summary>
    /// The one TeamData. BuildSelect gives it to SelectMenu, and BuildBattle puts it in Battle's
    /// teamData field, so both scenes work on the same Team object.
    /// </summary>
    public static TeamData team;

    public static void Setup()
    {
        // The effect prefabs must exist before Load, because assets that name AttackEffect,
        // MagicEffect or ItemEffect are resolved against them. AsPrefab takes them out of the
        // scene roots, so GameObject.Find does not return them.
        var effects = new[] { "AttackEffect", "MagicEffect", "ItemEffect" }.Select(name => new GameObject(name).AsPrefab()).ToArray();
        assets = AssetLoader.Load(Path.Combine(AppContext.BaseDirectory, "MasterData.json"), effects);
        team = ScriptableObject.CreateInstance<TeamData>();
        // Each builder is kept under a scene name, and the battle's name is spelled batlescene, so
        // a load of the battle scene has to use that exact spelling.
        PlayerLoop.RegisterScene("select", BuildSelect);
        PlayerLoop.RegisterScene("batlescene", BuildBattle);
        SceneManager.LoadScene("select");
    }

    /// <summary>
    /// With no parent the object stays a scene root. Under a prefab it also leaves the roots,
    /// because the parent setter removes it from them, so a prefab's children stay out of the scene
    /// with it.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        go.transform.parent = parent?.transform;
        return go;
    }

    /// <summary>
    /// With a null parent this makes a root object, which GameObject.Find can reach by its name.
    /// </summary>
    static void Text(string name, GameObject parent, string text = "")
    {
        Make(name, parent).AddComponent<TextMeshProUGUI>().text = text;
    }

    static void BuildSelect()
    {
        // The character prefab, handed to SelectMenu through its CharacterPrefab field; its
        // highlight child starts with its Image disabled.
        var character = Make("Character").AsPrefab();
        character.AddComponent<Button>();
        character.AddComponent<Image>();
        character.AddComponent<UISelectCharacter>();
        Make("highlight", character).AddComponent<Image>().enabled = false;

        Make("player");
        Text("name", null);
        Text("type", null);
        Text("explanation", null);
        var menu = Make("SelectMenu").AddComponent<SelectMenu>();
        // Serializer.Set plays the inspector: it finds a public or [SerializeField] field by this
        // exact name and throws InvalidOperationException if there is none. Names such as
        // migiclist below must therefore match the fields exactly as they are spelled.
        Serializer.Set(menu, "CharacterPrefab", character);
        menu.team = team;
        var load = Make("LoadActionData").AddComponent<LoadActionData>();
        foreach (var (field, asset) in new[] { ("migiclist", "MagicList"), ("submigiclist", "SubMagicList"), ("attacklist", "AttackList"),
            ("statelist", "StateList"), ("monsterdata", "MonsterData"), ("playerdata", "PlayerData") })
        {
            Serializer.Set(load, field, assets[asset]);
        }
    }

    static void BuildBattle()
    {
        var ui = Make("UI");
        var uiScript = ui.AddComponent<UI>();
        var particle = Make("WaitingMagicEffect").AsPrefab();
        particle.AddComponent<ParticleSystem>();
        uiScript.waitingmagiceffect = particle;
        var enemyHp = Make("EnemyHP").AsPrefab();
        Make("mask", enemyHp);
        uiScript.enemyHpUIPrefab = enemyHp;

        var logText = Make("LogText").AsPrefab();
        logText.AddComponent<TextMeshProUGUI>();
        Serializer.Set(Make("Log", ui).AddComponent<UILog>(), "logtextfield", logText);

        var uiTask = Make("UITask").AsPrefab();
        uiTask.AddComponent<Canvas>();
        var taskScript = uiTask.AddComponent<UITask>();
        Text("Timeline", uiTask);
        Make("UserIcon", uiTask).AddComponent<Image>();
        var targetIcons = Make("TargetIcons", uiTask);
        targetIcons.AddComponent<Canvas>().enabled = false;
        // Exactly five icon children sit under TargetIcons, whose Canvas starts disabled; the
        // single TargetIcon beside them also starts hidden.
        for (int i = 0; i < 5; i++) Make("TargetIcon" + i, targetIcons).AddComponent<Image>();
        Make("TargetIcon", uiTask).AddComponent<Image>().enabled = false;
        Make("Frame", uiTask).AddComponent<Image>();
        Make("Secret", uiTask).AddComponent<Image>();
        // UITimeline's UITaskPrefab field takes the UITask component, not its GameObject.
        Serializer.Set(Make("Timeline", ui).AddComponent<UITimeline>(), "UITaskPrefab", taskScript);

        var selectAction = Make("SelectAction", ui);
        selectAction.AddComponent<Canvas>();
        var selectScript = selectAction.AddComponent<UISelectAction>();
        var category = Make("Category", selectAction);
        category.AddComponent<Canvas>();
        // Each category button gets this same text as its object name and its label, and calls
        // selectAtack, selectMagic or selectItem when clicked.
        foreach (var (name, click) in new (string, UnityEngine.Events.UnityAction)[] {
            ("攻撃", selectScript.selectAtack), ("魔法", selectScript.selectMagic), ("道具", selectScript.selectItem) })
        {
            var button = Make(name, category);
            button.AddComponent<Button>().onClick.AddListener(click);
            button.AddComponent<UISelectButton>();
            Text("Label", button, name);
            Make("Highlight", button).AddComponent<Image>().enabled = false;
        }
        // Buttons per slot is the largest count of attacks, magics or items over all players.
        // Players with 2/4/1 and 3/1/2 give 4, so Attack, Magic and Item each get four buttons.
        // PlayerData._List must be filled by this point, because Max throws
        // InvalidOperationException on an empty list.
        var slots = PlayerData._List.Max(p => Math.Max(p.Attacks.Count, Math.Max(p.Magics.Count, p.Items.Count)));
        foreach (var name in new[] { "Attack", "Magic", "Item" })
        {
            var slot = Make(name, selectAction);
            slot.AddComponent<Canvas>();
            slot.AddComponent<UIActionSlot>();
            for (int i = 0; i < slots; i++)
            {
                var button = Make(name + i, slot);
                button.AddComponent<Button>();
                button.AddComponent<UIActionButton>();
                Text(name + i + "-Label", button);
            }
        }
        Make("EscBack", selectAction);
        var help = Make("SkillHelpUI", selectAction);
        help.AddComponent<Animator>();
        Text("Help", help);

        // Program.ShowTarget finds this object by the name Target and reads its enemies field
        // through reflection.
        Make("Target", ui).AddComponent<UISelectTarget>();
        var damage = Make("Damage", ui);
        damage.AddComponent<TextMeshProUGUI>();
        damage.AddComponent<UIDamage>();
        var heal = Make("Heal", ui);
        heal.AddComponent<TextMeshProUGUI>();
        heal.AddComponent<UIHeal>();
        var info = Make("infoUI", ui);
        var hp = Make("HPUI", info);
        hp.AddComponent<InfoUI>();
        Make("HPbar", hp).AddComponent<Image>();
        Text("Playernamespace", hp);
        Text("SP", Make("PlayerCostUI", info));

        var actors = Make("3D");
        var plane = Make("Plane").AsPrefab();
        plane.AddComponent<Renderer>();
        var actors3D = actors.AddComponent<Actors3D>();
        Serializer.Set(actors3D, "MonsterPlane", plane);
        // The monster plane prefab and a new Material reach Actors3D through its serialized
        // fields.
        Serializer.Set(actors3D, "MonsterMaterial", new Material());
        actors.AddComponent<showEffect>();

        var bgm = Make("BGM");
        bgm.AddComponent<SoundEffect>();
        // These two names form the BGMs list that the BGM component receives.
        Serializer.Set(bgm.AddComponent<BGM>(), "BGMs", new List<string> { "リファルスのテーマ", "ウィッカのテーマ" });
        bgm.AddComponent<CriAtomSource>();
        Make("SE0", bgm).AddComponent<AudioSource>();
        Make("SE1", bgm).AddComponent<AudioSource>();

        Serializer.Set(Make("Battle").AddComponent<Battle>(), "teamData", team);
    }
}
