using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AutoPlayText : MonoBehaviour
{
    string content;
    string tmp;
    Text textDes;
    // Start is called before the first frame update
    void Start()
    {
        textDes = GetComponent<Text>();
        content = textDes.text;
        textDes.text = string.Empty;
        tmp = string.Empty;
        StartCoroutine(CountText());
    }
    System.Collections.IEnumerator CountText()
    {
        while (tmp.Length < content.Length)
        {
            tmp += content[tmp.Length];
            textDes.text = tmp;
            yield return new WaitForSecondsRealtime(0.015f);
        }
    }
    // Update is called once per frame
    void Update()
    {
        if(Input.GetMouseButtonDown(0))
        {
            textDes.text = content;
            tmp = content;
        }
    }
}
