/*
 * Character select screen. Start builds one button per PlayerParam from PlayerData._List under the
 * scene's player object and finds the name, type and explanation text fields. Update moves the
 * selected index with the arrow keys, A/D or the DSLR axis, and refreshes the labels and the
 * highlighted button every frame. Clicking any button loads the battle scene and adds a Player
 * built from the selected entry to the shared TeamData team.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
internal class SelectMenu : MonoBehaviour
{
    [SerializeField] GameObject CharacterPrefab;
    List<PlayerParam> Players = new List<PlayerParam>();
    List<Button> PlayerObjects = new List<Button>();
    GameObject CharacterParent;
    int index;
    TextMeshProUGUI playerName;
    TextMeshProUGUI playerType;
    TextMeshProUGUI playerExplanation;
    List<GameObject> PlayerObj;
    bool leftflag = true;
    bool rightflag = true;
    string targetSceneName = "batlescene";
    List<string> typeList = new List<string>();
    public TeamData team;


    void Start()
    {
        // Hides and locks the mouse cursor for this screen.
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
        // team.players is replaced with an empty Team before any pick is added to it.
        team.players = new Team();

        CharacterParent = GameObject.Find("player");
        Players = PlayerData._List;

        // setCharacterData must run before SetListeners because the listeners attach to the
        // buttons it creates, and getObjects must run before the first Update, which writes to the
        // text fields.
        setCharacterData();
        getObjects();
        SetListeners();
        typeList.Add("格闘タイプ");
        typeList.Add("魔法タイプ");
        // Pads typeList with placeholder labels so setCharacter can index it for every player;
        // with fewer than two players, only the two fixed labels are present.
        while (typeList.Count < Players.Count)
        {
            typeList.Add("仮タイプ");
        }
    }

    void SetListeners()
    {
        for (int i = 0; i < PlayerObjects.Count; i++)
        {
            // Every button gets the same handler, which uses the current index rather than knowing
            // which button was clicked.
            PlayerObjects[i].onClick.AddListener(TaskOnClick);
        }
    }


    public void moveToScene()
    {
        // LoadScene completes on a later frame, so the player is still added to the team after
        // this call.
        SceneManager.LoadScene(targetSceneName);
        Player player = new Player(PlayerData._List[index]);
        team.players.addMember(player);
    }

    void TaskOnClick()
    {
        moveToScene();
    }
    void Update()
    {
        setCharacter(Players);
        changeSelectedButton(index);
        // Only exactly -1 or 1 counts, so the axis moves the selection only at its full extent.
        float axisHorizontalKeyJoystick = Input.GetAxis("DSLR");
        // leftflag and rightflag make a held key or axis move the index once per press, with the
        // index kept within 0..PlayerObjects.Count-1.
        if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A) || axisHorizontalKeyJoystick == -1)
        {
            if (leftflag == true)
            {
                leftflag = false;
                if (index > 0)
                {
                    index--;
                }
            }
        }
        if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D) || axisHorizontalKeyJoystick == 1)
        {
            if (rightflag == true)
            {
                rightflag = false;
                if (index < PlayerObjects.Count - 1)
                {
                    index++;
                }
            }
        }
        if (!Input.GetKey(KeyCode.LeftArrow) && !Input.GetKey(KeyCode.A) && axisHorizontalKeyJoystick != -1)
        {
            leftflag = true;
        }
        if (!Input.GetKey(KeyCode.RightArrow) && !Input.GetKey(KeyCode.D) && axisHorizontalKeyJoystick != 1)
        {
            rightflag = true;
        }
    }
    void setCharacter(List<PlayerParam> players)
    {
        // Both labels are read at the shared index, which Update keeps within the button count.
        playerName.text = players[index].name;
        playerType.text = typeList[index];
    }

    void changeSelectedButton(int num)
    {
        PlayerObjects[num].Select();
    }

    void setCharacterData()
    {
        for (int i = 0; i < Players.Count; i++)
        {
            GameObject playerTable = Instantiate(CharacterPrefab);

            PlayerObjects.Add(playerTable.GetComponent<Button>());
            playerTable.transform.parent = CharacterParent.transform;
            PlayerObjects[i].GetComponent<Image>().sprite = Sprite.Create(Players[i].image, new Rect(0, 0, Players[i].image.width, Players[i].image.height), Vector2.zero);
            // Buttons are spaced by the integer 1200/(2·Count) around x = 750; e.g. with 2 players
            // the step is 300 and the x positions are 450 and 750.
            playerTable.GetComponent<RectTransform>().anchoredPosition = new Vector2(750 - Players.Count * (1200 / (2 * Players.Count)) / 2 + i * (1200 / (2 * Players.Count)), 350);
        }
    }

    void getObjects()
    {
        // GameObject.Find returns only active objects, so these text objects must be active in the
        // scene when Start runs.
        playerName = GameObject.Find("name").GetComponent<TextMeshProUGUI>();
        playerType = GameObject.Find("type").GetComponent<TextMeshProUGUI>();
        playerExplanation = GameObject.Find("explanation").GetComponent<TextMeshProUGUI>();
    }

}
