/*
 * Checks the master data loaded by Scenes.Setup, which the constructor reruns for every test
 * because xUnit makes a new instance per test. It counts action and state assets and checks that
 * each className yields a script of the right kind. It also checks that lookups by name throw on
 * unknown names or names from another list, and that the two players get their skill and item
 * lists.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MasterDataTests
{
    public MasterDataTests()
    {
        Scenes.Setup();
    }

    [Fact]
    public void EveryClassNameMakesItsScript()
    {
        var actions = Scenes.assets.Values.OfType<ActionData>().ToList();
        var states = Scenes.assets.Values.OfType<StateData>().ToList();
        Assert.Equal(3 + 11 + 3 + 1, actions.Count);
        Assert.Equal(6, states.Count);
        foreach (var data in actions)
        {
            // Attack data must give an AttackScript and magic data a MagicScript. Data that is
            // neither must give a SubMagicScript.
            var expected = data is AttackData ? typeof(AttackScript) : data is MagicData ? typeof(MagicScript) : typeof(SubMagicScript);
            Assert.IsAssignableFrom(expected, data.script);
            // Every action costs at least 1 and has Effect set. The data name labels any failure.
            Assert.True(data.cost >= 1 && data.Effect, data.name);
        }
        foreach (var data in states) Assert.Equal(data.name, data.script.GetType().Name);
    }

    [Fact]
    public void AnUnknownOrWrongKindClassNameThrows()
    {
        var data = ScriptableObject.CreateInstance<AttackData>();
        // Humanism is not an attack script, so attack data naming it must throw the wrong-kind
        // message. An unknown name must throw some exception.
        Serializer.Set(data, "className", "Humanism");
        Assert.Contains("スクリプトの種類が違います", Assert.Throws<Exception>(() => data.script).Message);
        Serializer.Set(data, "className", "NoSuchScript");
        Assert.ThrowsAny<Exception>(() => data.script);
    }

    [Fact]
    public void GetDataFindsByNameAndThrowsOnAnUnknownName()
    {
        Assert.Equal("突き", AttackList.getData("突き").name);
        Assert.Equal("ステラ", MagicList.getData("ステラ").name);
        Assert.Equal("EnchantFlow", SubMagicList.getData("EnchantFlow").name);
        Assert.Equal("StellaState", StateList.getData("StellaState").name);
        // Each getData searches only its own list, and names must match exactly, so Stella fails
        // where StellaState would work.
        Assert.Throws<Exception>(() => AttackList.getData("ステラ"));
        Assert.Throws<Exception>(() => MagicList.getData("突き"));
        Assert.Throws<Exception>(() => StateList.getData("Stella"));
    }

    [Fact]
    public void PlayersGetTheirAttacksMagicsAndItems()
    {
        // Players are built straight from the first two PlayerData entries, with no battle
        // running.
        var refals = new Player(PlayerData._List[0]);
        var wicca = new Player(PlayerData._List[1]);

        Assert.Equal(new[] { "斬撃", "突き", "強打" }, refals.skills.getList(ActionType.Attack).Select(a => a.name));
        Assert.Empty(refals.skills.getList(ActionType.Magic));
        Assert.Equal("ポーション", Assert.Single(refals.items.getList(ActionType.Item)).name);
        Assert.Single(wicca.skills.getList(ActionType.Attack));
        var magics = wicca.skills.getList(ActionType.Magic);
        Assert.Equal(11, magics.Count);
        // Each of the second player's magics carries a SubMagic in its subMagic field.
        Assert.All(magics, magic => Assert.IsType<SubMagic>(Game.Field<SubMagic>(magic, "subMagic")));
        Assert.Equal(TargetType.Self, wicca.items.getList(ActionType.Item)[0].targetType);
    }
}
