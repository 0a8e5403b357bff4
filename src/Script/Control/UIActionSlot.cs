/*
 * Holds one category's command buttons (attack, magic or item). Start collects each child Button
 * and wires its click to UISelectAction.selectButton. setOptions then fills the buttons with the
 * player's actions for the turn, and setActive shows or hides the whole slot through its Canvas.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class UIActionSlot : MonoBehaviour
{

    private Canvas canvas;
    public List<Button> command;
    public List<TextMeshProUGUI> CommandText;
    private Action action;

    public string ActiveColor = "#dfbc75";
    public string InactiveColor = "#555555";


    // Start is called before the first frame update
    public void Start()
    {
        var ui = GameObject.Find("SelectAction").GetComponent<UISelectAction>();

        command = new List<Button>();


        canvas = GetComponent<Canvas>();


        //子要素からButtonを持つオブジェクトを探す
        for(int i = 0; i < transform.childCount; i++){
           var button = transform.GetChild(i).GetComponent<Button>();
            var text = transform.GetChild(i).GetComponent<TextMeshProUGUI>();
            // Only children that have a Button count as commands. The buttons start disabled and
            // hidden until setOptions fills them.
            if(button){
                button.onClick.AddListener(ui.selectButton);
                button.interactable = false;
                command.Add(button);
                CommandText.Add(text);
            }
        }

        canvas.enabled = false;
    }

    /// <summary>
    /// Button i gets slot[i], so slot must not hold more actions than the slot has buttons. Buttons
    /// past slot.Count keep whatever state they already had.
    /// </summary>
    public void setOptions(List<Action> slot, Player player, Team enemies){

        for(int i = 0; i < slot.Count; i++){
            //ボタン内のtextを取得
            var x = command[i].GetComponentInChildren<TMP_Text>();

            var actionButton = command[i].GetComponent<UIActionButton>();

            
            //ボタンが押せるか否か
            if(player.battleStatus.Sp >= slot[i].cost){
                command[i].interactable = true;

                if (ColorUtility.TryParseHtmlString(ActiveColor, out Color color))
                {
                    x.color = color;
                }
            }
            else{
                command[i].interactable = false;
                if (ColorUtility.TryParseHtmlString(InactiveColor, out Color color))
                {
                    x.color = color;
                }
            }

            x.text = slot[i].name;


            actionButton.action = slot[i];
            actionButton.setActors(player, enemies);
        }

    }

    public void setActive(bool boolean){
        canvas.enabled = boolean;
    }
}
