/*
 * Writes the battle log. Each message becomes a new line at the bottom, older lines move up, and
 * at most five lines are kept. The text is revealed one character per fixed-update tick, and
 * showLog resolves one second after the last character appears.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class UILog : MonoBehaviour
{

    public TextMeshProUGUI logTMP;
    [SerializeField] private GameObject logtextfield ;

    private Transform ParentTransform;
    private List<GameObject> logList = new List<GameObject>();

    private int maxLogCount = 5;


    void Start()
    {
        ParentTransform = GameObject.Find("UI/Log").transform;
    }

    public async UniTask showLog(string logText){

        
        Debug.Log(logText);


        GameObject field = Instantiate(logtextfield, ParentTransform);


        logTMP = field.GetComponent<TextMeshProUGUI>();

        logTMP.text = logText;


        foreach(GameObject log in logList){

            // Moves every earlier line up by 130 world units before the new line is added at the
            // front.
            log.transform.position += new Vector3(0, 130, 0);
        }
        

        logList.Insert(0, field);

        // The newest line is at index 0, so index maxLogCount is the sixth and oldest line, which
        // is destroyed.
        if(logList.Count > maxLogCount){

            Destroy(logList[maxLogCount]);

            logList.RemoveAt(maxLogCount);

        }
        
        // テキストの表示文字数を1に設定
        logTMP.maxVisibleCharacters = 1;

        // 1文字ずつ表示するディレイ処理
        for(int i =1; i <= logText.Length; i++)
        {            
            // 表示する文字数をiにする
            logTMP.maxVisibleCharacters = i;            

            // Reveals one more character per FixedUpdate. At the default 0.02 s fixed step, a
            // 10-character message takes about 0.2 s before the closing 1-second delay.
            await UniTask.Yield( PlayerLoopTiming.FixedUpdate );

        }

        await UniTask.Delay(1000);


    }
}
