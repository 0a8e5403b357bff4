/*
 * Runs the command menu. SelectAction fills the attack, magic and item slots, puts focus on the
 * attack category button, and waits until a command button's click sets methodCompleted through
 * selectButton. Choosing a category opens its slot and locks the category buttons so focus stays
 * inside the slot. Escape or the "DSX" button closes any open slot and unlocks the categories. The
 * chosen action is returned with whatever enemy UISelectTarget reports as selected at that moment.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Cysharp.Threading.Tasks;
using UnityEngine.EventSystems;


public class UISelectAction : MonoBehaviour
{
    private Canvas canvas;

    private UISelectTarget target;
    private Canvas category;
    private UIActionSlot attack, magic, item;
    private GameObject esc;
    private GameObject HP;
    private GameObject playercostUI;

    public GameObject waitingmagiceffect;

    /// <summary>
    /// Handle to the main module of the particle effect UI spawns. Setting loop here changes the
    /// spawned particle system, so UI.Start must have assigned it before the menu is used.
    /// </summary>
    public ParticleSystem.MainModule WaitMagEffectCon;
    
    public GameObject CriMagEf;



    /*
        スキルの消費SP
    */
    private int cost;


    /*
        スキルそのもの
    */
    private Action action;

    /*
        選択したボタン
    */
    public GameObject currentbutton;
    /// <summary>
    /// True while a category slot is open. It makes Escape play its sound once per close rather
    /// than on every frame the key is held.
    /// </summary>
    bool changecommand = false;

    /// <summary>
    /// The flag waitbutton polls. SelectAction clears it and selectButton sets it.
    /// </summary>
    public bool methodCompleted;

    Player player;

    Team team;


    // Start is called before the first frame update
    void Start(){
        canvas = GetComponent<Canvas>();

        playercostUI = GameObject.Find("UI/infoUI/PlayerCostUI");

        target = GameObject.Find("Target").GetComponent<UISelectTarget>();

        category = GameObject.Find("UI/SelectAction/Category").GetComponent<Canvas>();


        attack = GameObject.Find("UI/SelectAction/Attack").GetComponent<UIActionSlot>();
        magic = GameObject.Find("UI/SelectAction/Magic").GetComponent<UIActionSlot>();
        item = GameObject.Find("UI/SelectAction/Item").GetComponent<UIActionSlot>();

        esc = GameObject.Find("UI/SelectAction/EscBack");


        canvas.enabled = false;

        esc.SetActive(false);
    }

    void Update(){

        // GetKey is true on every frame the key is held, so the closing steps repeat each frame.
        // Only the sound is limited by changecommand.
        if(Input.GetKey("escape")){
            if(changecommand == true){
                GameObject.Find("BGM").GetComponent<SoundEffect>().callSE("選択移動");
                changecommand = false;
            }
            attack.setActive(false);
            magic.setActive(false);
            item.setActive(false);
            esc.SetActive(false);

            WaitMagEffectCon.loop = false;


            var e = category.GetComponentsInChildren<Button>();
            foreach(var i in e){
                i.interactable = true;
            }

            

            //ここを紐づけ   
            EventSystem.current.SetSelectedGameObject(category.transform.Find("攻撃").gameObject);
        }

        if(Input.GetButton("DSX")){

            attack.setActive(false);
            magic.setActive(false);
            item.setActive(false);
            esc.SetActive(false);

            WaitMagEffectCon.loop = false;

            var e = category.GetComponentsInChildren<Button>();
            foreach(Button i in e){
                i.interactable = true;
            }

            

            //ここを紐づけ   
            EventSystem.current.SetSelectedGameObject(category.transform.Find("攻撃").gameObject);
        }
    }


    public void selectAtack(){

        changecommand = true;

        attack.setActive(true);
        magic.setActive(false);
        item.setActive(false);
        esc.SetActive(true);


        WaitMagEffectCon.loop = false;


        GameObject.Find("BGM").GetComponent<SoundEffect>().callSE("選択");

        // Locks the category buttons so keyboard or gamepad navigation stays inside the open slot
        // until it is closed.
        var e = category.gameObject.GetComponentsInChildren<Button>();
        foreach(Button i in e){
            i.interactable = false;
        }



        //ここを紐づけ   
        EventSystem.current.SetSelectedGameObject(attack.gameObject.GetComponentInChildren<Button>().gameObject);

    }


    private void returnAtack(){

        attack.setActive(false);
    }
    

    public void selectMagic(){

        changecommand = true;

        magic.setActive(true);
        attack.setActive(false);
        item.setActive(false);
        esc.SetActive(true);

        // Only the magic menu shows the waiting effect and makes it loop. The other paths turn off
        // looping, which lets the current cycle finish.
        CriMagEf.SetActive(true);
        CriMagEf.GetComponent<ParticleSystem>().Play();

        WaitMagEffectCon.loop = true;



       GameObject.Find("BGM").GetComponent<SoundEffect>().callSE("選択");

        var e = category.gameObject.GetComponentsInChildren<Button>();
        foreach(Button i in e){
            i.interactable = false;
        }

        //ここを紐づけ
        EventSystem.current.SetSelectedGameObject(magic.gameObject.GetComponentInChildren<Button>().gameObject);

    }

    private void returnMagic(){



        magic.setActive(false);
        WaitMagEffectCon.loop = false;
        CriMagEf.SetActive(false);
    }


    public void selectItem(){

         changecommand = true;

        item.setActive(true);
        attack.setActive(false);
        magic.setActive(false);
        esc.SetActive(true);


        WaitMagEffectCon.loop = false;



        GameObject.Find("BGM").GetComponent<SoundEffect>().callSE("選択");


        var e = category.gameObject.GetComponentsInChildren<Button>();
        foreach(Button i in e){
            i.interactable = false;
        }
        //ここを紐づけ
        EventSystem.current.SetSelectedGameObject(item.gameObject.GetComponentInChildren<Button>().gameObject);
    }


    private void returnItem(){

        item.setActive(false);
    }





    /// <summary>
    /// Wired as every command button's onClick by UIActionSlot.Start. It reads the action from the
    /// button that has focus, closes all slots, and releases the await in waitbutton.
    /// </summary>
    public void selectButton(){


        currentbutton = EventSystem.current.currentSelectedGameObject;

        var actionButton = currentbutton.GetComponentInChildren<UIActionButton>();

        //選択したbuttonが所有

        action = actionButton.action;

        cost = action.cost;


        attack.setActive(false);
        magic.setActive(false);
        item.setActive(false);

        esc.SetActive(false);


        WaitMagEffectCon.loop = false;


        methodCompleted = true;

    }


    /// <summary>
    /// Unlocks the category buttons and focuses the attack category, then waits until
    /// methodCompleted becomes true.
    /// </summary>
    async UniTask waitbutton()
    {

        foreach(var i in category.GetComponentsInChildren<Button>()){
            i.interactable = true;
        }
        EventSystem.current.SetSelectedGameObject(category.transform.Find("攻撃").gameObject);


        await new WaitUntil(() => methodCompleted);
    }



    //UIが呼び出す関数

    public async UniTask<(Action action, Actor target)> SelectAction(Player player, Team enemies){

        // Cleared before the menu opens, so that a selection left over from an earlier turn cannot
        // end this wait at once.
        methodCompleted = false;

        canvas.enabled = true;

        // Items come from player.items and the other two lists from player.skills. All three slots
        // are refilled every turn, so enabled states follow the current SP.
        attack.setOptions(player.skills.getList(ActionType.Attack), player, enemies);
        magic.setOptions(player.skills.getList(ActionType.Magic), player, enemies);
        item.setOptions(player.items.getList(ActionType.Item), player, enemies);



        await waitbutton();


        canvas.enabled = false;
        esc.SetActive(false);

        // The target is not chosen here. It is read from UISelectTarget after the action is
        // picked.
        return (action, target.getSelectedEnemy());
    }

    public void OnSelect(BaseEventData eventData)
    {

        
        var se = GameObject.Find("BGM").GetComponent<SoundEffect>();

        se.callSE("選択移動");

    }

}
