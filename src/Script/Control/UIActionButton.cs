/*
 * Gives each command button the help text and timeline preview for the action it holds.
 * UIActionSlot.setOptions assigns action, player and enemies. When the button gets UI focus,
 * OnSelect asks the timeline to predict the action and shows its SP cost and help text. Losing
 * focus clears and hides the help panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;


public class UIActionButton : MonoBehaviour,
        ISelectHandler, IDeselectHandler
{

    public Action action;

    private Actor player;
    private Team enemies;


    private GameObject textObj;
    private TMP_Text textMeshProText;
    private TMP_Text skillname;
    private RectTransform textRectTransform;
    private Coroutine displayCoroutine;
    private float displaySpeed = 0.05f;
    private float displayTimer = 0.5f;

    private Animator anim;

    private UITimeline timelineUI;

    private bool isDisplaying;


    // Start is called before the first frame update
    void Start(){
        textObj = GameObject.Find("UI/SelectAction/SkillHelpUI");
        textMeshProText = textObj.GetComponentInChildren<TMP_Text>();
        textRectTransform = textMeshProText.GetComponent<RectTransform>();

        textMeshProText.overflowMode = TextOverflowModes.Overflow;

        anim = GameObject.Find("UI/SelectAction/SkillHelpUI").GetComponent<Animator>();

        timelineUI = GameObject.Find("UI/Timeline").GetComponent<UITimeline>();
    }

    public void setActors(Player player, Team enemies){
        this.player = player;
        this.enemies = enemies;
    }


    public void OnSelect(BaseEventData eventData){

       
        
        // The button's child label holds the action name. An empty label means an unused slot, so
        // no help or preview is shown for it.
        skillname = this.gameObject.GetComponentInChildren<TMP_Text>();

        
        if(textMeshProText != null &&
            skillname.text != "")
        {

            // The preview relies on action, player and enemies, so setOptions must have run for
            // this button before it can be selected.
            timelineUI.Predict(action, player, enemies);

            textObj.SetActive(true);

            // The help text starts with the action's SP cost and is followed by its help string.
            string str = $"消費SP{action.cost}。" + action.help;
            textMeshProText.text = str;
        }
    }

    public void OnDeselect(BaseEventData eventData){
        textMeshProText.text = "";
        textObj.SetActive(false);
    }
    
}
