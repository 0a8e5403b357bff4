/*
 * Holds inspector-assigned references to the magic, sub-magic, attack, state, monster and player
 * data assets, and defines no methods of its own.
 */
using UnityEngine;

public class LoadActionData : MonoBehaviour
{
    [SerializeField] private MagicList migiclist;
    [SerializeField] private SubMagicList submigiclist;
    [SerializeField] private AttackList attacklist;
    [SerializeField] private StateList statelist;
    [SerializeField] private MonsterData monsterdata;
    [SerializeField] private PlayerData playerdata;

}
