/*
 * Drives the battle screen. Start looks up every panel by scene path, then spawns the
 * waiting-magic particle effect and hands it to UISelectAction. Battle code calls ShowActors
 * first, which stores the player and enemy team and builds one floating HP bar per enemy on the
 * first call. Later it calls damage, heal, ShowLog and ShowEffect to animate results, and
 * SelectAction to get the player's command. damage and heal use the stored player, the stored
 * enemies and the HpUIs map, so they need ShowActors to have run before them.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Cysharp.Threading.Tasks;
using System;
using UnityEngine.UI;

public class UI : MonoBehaviour
{
    private UISelectAction selectActionUI ;
    public UITimeline timelineUI;
    private UILog logUI;
    private UISwitch switchUI;
    private Actors3D actors3D;
    private showEffect effect;
    /// <summary>
    /// Prefab for the looping particle effect shown while the magic menu is open. Start spawns one
    /// copy and gives it to UISelectAction.
    /// </summary>
    public GameObject waitingmagiceffect;
    private ParticleSystem.MainModule WaitMagEffectCon;
    private GameObject CriMagEf;

    private UIDamage damageUI;
    private UIHeal healUI;

    private Player player;
    private Team enemies;


    public InfoUI infoUI;
    /// <summary>
    /// Maps each enemy to the "mask" child of its HP bar. ShowActors fills it on its first call,
    /// and showDamage and showHeal redraw the bar through it. Destroying an enemy's bar goes
    /// through the mask's parent.
    /// </summary>
    private (int playerCost , int enemyCost)  screenData;


    private GameObject textObj;
    private Image HPBar;
    private TMP_Text PlayerNameSpace;



    public UISelectTarget selectTargetUI;
    public GameObject enemyHpUIPrefab;


    private List<GameObject> allUI = new List<GameObject>();


    private List<Actor> enemyList = new List<Actor>();


    private RectTransform canvasRectTrans;
    private Dictionary<Actor, Transform> HpUIs = new Dictionary<Actor, Transform>();


    /// <summary>
    /// False until the first ShowActors has built the enemy HP bars, true afterwards. It is also
    /// passed to ChangeUIHPBar.
    /// </summary>
    bool firsttask;


    // Start is called before the first frame update
    void Start()
    {
        logUI = GameObject.Find("UI/Log").GetComponent<UILog>();
        textObj = GameObject.Find("SkillHelpUI");
        timelineUI = GameObject.Find("UI/Timeline").GetComponent<UITimeline>();
        selectActionUI = GameObject.Find("UI/SelectAction").GetComponent<UISelectAction>();
        selectTargetUI = GameObject.Find("UI/Target").GetComponent<UISelectTarget>();
        actors3D = GameObject.Find("3D").GetComponent<Actors3D>();
        effect = GameObject.Find("3D").GetComponent<showEffect>();
        damageUI = GameObject.Find("UI/Damage").GetComponent<UIDamage>();
        healUI = GameObject.Find("UI/Heal").GetComponent<UIHeal>();

        infoUI = GameObject.Find("UI/infoUI/HPUI").GetComponent<InfoUI>();
        HPBar = GameObject.Find("UI/infoUI/HPUI/HPbar").GetComponent<Image>();
        PlayerNameSpace = GameObject.Find("UI/infoUI/HPUI/Playernamespace").GetComponent<TMP_Text>();

        canvasRectTrans = GameObject.Find("UI").GetComponent<RectTransform>();

        infoUI.SpUIText = GameObject.Find("UI/infoUI/PlayerCostUI").GetComponentInChildren<TMP_Text>();

        firsttask = false;


        textObj.SetActive(false);
        
        allUI.Add(GameObject.Find("UI/infoUI"));
        allUI.Add(GameObject.Find("UI/SelectAction"));
        allUI.Add(GameObject.Find("UI/Timeline"));

        // The effect is spawned once at a fixed point, facing down the x-axis (rotated 90°), and
        // kept hidden. UISelectAction shows it and sets its looping through the shared main-module
        // handle.
        GameObject CriMagEfEffect = Instantiate(waitingmagiceffect,new Vector3(1.2f,-0.6f,3.4f), Quaternion.Euler(90f,0f,0f));
        WaitMagEffectCon = CriMagEfEffect.GetComponent<ParticleSystem>().main;
        CriMagEfEffect.SetActive(false);
        selectActionUI.CriMagEf = CriMagEfEffect;

        selectActionUI.WaitMagEffectCon = WaitMagEffectCon;


    }

    
    /*
        ボタンUIで選択 
    */
    public async UniTask<(Action action, Actor target)> SelectAction(Player player, Team enemies){

        // Hands the choice to UISelectAction and resolves only after a command button is pressed.
        return await selectActionUI.SelectAction(player, enemies);
    }

    public async UniTask ShowLog(string logText){
        await logUI.showLog(logText);
    }

    public void UIfinishBattle()
    {
        foreach(var ui in allUI){
            ui.SetActive(false);
        }
    }

    


    /// <summary>
    /// Resolves after the effect's fixed 3-second display has ended.
    /// </summary>
    public async UniTask ShowEffect((Actor actor, Action action) arg){
        await effect.ActiveEffect(arg);
    }



    public async UniTask ShowActors(Player player, Team enemies)
    {
        // Completes immediately. The method does all its work synchronously.
        await UniTask.CompletedTask;
        this.player = player;

        this.enemies = enemies;
        actors3D.showActors(player, enemies);//各キャラの配置決め
        selectTargetUI.setEnemies(enemies);


        // Done once: the enemy list and HP bars are fixed at the first call. An enemy that is not
        // active then never gets an entry in HpUIs.
        if(firsttask == false){

            enemyList = enemies.getActiveMember();
            PlayerNameSpace.SetText(player.name);
            infoUI.ChangeUIHPBar(HPBar,
                                player.battleStatus.MaxHp,
                                player.battleStatus.Hp, firsttask);


            foreach(Actor enemy in enemyList){


                Vector3 positionsOnScreen = actors3D.getActorTransform(enemy);

                var enemyHp = Instantiate(enemyHpUIPrefab, transform);
                UnityEngine.Debug.Log(enemy.battleStatus.Size);
                // Larger enemies (Size 4 and up) get their bar placed higher. For example, an
                // enemy at (2, 0, 5) with Size 3 gets its bar at (2, 1, 5), and with Size 4 at (2,
                // 1.3, 5).
                if(enemy.battleStatus.Size < 4){
                    enemyHp.transform.position = positionsOnScreen + new Vector3(0, 1.0f, 0);
                }
                else{
                    enemyHp.transform.position = positionsOnScreen + new Vector3(0, 1.3f, 0);
                }
                HpUIs[enemy] = enemyHp.transform.Find("mask").GetComponent<Transform>();

            }
            firsttask = true;
        }

        //死んでたら非表示に
        foreach(var enemy in enemyList){
            if(!enemy.isActive()){
                GameObject.Find("BGM").GetComponent<SoundEffect>().callSE("敵死亡");
                Destroy(HpUIs[enemy].gameObject.transform.parent.gameObject);
            }
        }
        //アクティブ状態が更新されるので，探し直し．
        enemyList = enemies.getActiveMember();




    }

    public async UniTask damage((Actor, int) tuple)//ターゲットとダメージ量
    {

        // The log starts typing without being awaited, so the text and the damage pop-up run at
        // the same time. Each damage step takes as long as the slower of the two.
        UniTask log = ShowLog($"{tuple.Item1.name}に{tuple.Item2}ダメージ");
        
        await showDamage(tuple);

        await log;
        
    }
    
    public async UniTask damage(List<(Actor, int)> list)//ターゲットとダメージ量
    {

        //ターゲットとダメージの組が複数ある場合
        foreach(var tuple in list){
            //小処理が終わるのを待つ
            //高速で処理しても，1秒は待たなければならない 

            string text = $"{tuple.Item1.name}に{tuple.Item2}ダメージ";
            UniTask log = ShowLog(text);


            await showDamage(tuple);

            await log;
        }
    }

    /// <summary>
    /// Redraws the target's HP bar from its current Hp, so Hp must already be reduced before this
    /// runs. Then it shows the damage number over the target for 1 second. A target other than the
    /// stored player must have been in HpUIs since the first ShowActors.
    /// </summary>
    private async UniTask showDamage((Actor, int) tuple)
    {
        if(tuple.Item1 == player){
            infoUI.ChangeUIHPBar(HPBar,
                                tuple.Item1.battleStatus.MaxHp,
                                tuple.Item1.battleStatus.Hp, firsttask);
        }
        else{
            infoUI.ChangeHPBar(
                            HpUIs[tuple.Item1],
                            tuple.Item1.battleStatus.MaxHp,
                            tuple.Item1.battleStatus.Hp);
        }


        damageUI.SetActive(true);


        var se = GameObject.Find("BGM").GetComponent<SoundEffect>();
        se.callSE("ダメージ");

        var targetPosition = actors3D.getActorTransform(tuple.Item1);

        // Anchors the number to the target's 3D position converted to canvas coordinates.
        damageUI.SetPosition(tuple.Item1, enemies, targetPosition);


        string text = tuple.Item2.ToString();

        damageUI.SetText(text);


        await UniTask.Delay(1000);

        damageUI.SetActive(false);



        
    }


    public async UniTask heal((Actor, int) tuple)//ターゲットとダメージ量
    {
        // Unlike damage, healing writes no battle log line. Only the pop-up and the HP bar change.
        await showHeal(tuple);
    }
    public async UniTask heal(List<(Actor, int)> list)//ターゲットとダメージ量
    {

        //ターゲットとダメージの組が複数ある場合
        foreach(var tuple in list){
            //小処理が終わるのを待つ
            //高速で処理しても，1秒は待たなければならない 
            await showHeal(tuple);
        }
    }
    /// <summary>
    /// Follows the same steps as showDamage, but places the pop-up by slot index instead of by 3D
    /// position, and plays no sound.
    /// </summary>
    private async UniTask showHeal((Actor, int) tuple)
    {

        UnityEngine.Debug.Log($"{tuple.Item1.name}に{tuple.Item2}の回復");

        if(tuple.Item1 == player){
            
            infoUI.ChangeUIHPBar(HPBar,
                                tuple.Item1.battleStatus.MaxHp,
                                tuple.Item1.battleStatus.Hp, firsttask);
        }
        else{
            infoUI.ChangeHPBar(
                            HpUIs[tuple.Item1],
                            tuple.Item1.battleStatus.MaxHp,
                            tuple.Item1.battleStatus.Hp);
        }

        healUI.SetActive(true);

        actors3D.getActorTransform(tuple.Item1);

        healUI.SetPosition(tuple.Item1, enemies);


        string text = tuple.Item2.ToString();

        healUI.SetText(text);


        await UniTask.Delay(1000);

        healUI.SetActive(false);


    }

    
}
