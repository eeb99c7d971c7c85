/*
 * Shows a two-second "Drop Coins" countdown and then hides itself. Start hides it right away, so
 * it appears only when another script activates it and sets StartTime and Coins.
 */
using UnityEngine;

public class CoinDropText : MonoBehaviour {

    public float StartTime;
    public int Coins;
    TextMesh _TextMesh;
  
    void Start()
    {

        _TextMesh = GetComponent<TextMesh>();


        gameObject.SetActive(false);
    }
    
    void Update()
    {
        // The remaining time is 2 minus the time elapsed since StartTime.
        _TextMesh.text = "Drop Coins X" + Coins + "\n[" + MyFunctions.MyFunctions.FormNumber(2 - (Time.time - StartTime)) + "]";
 


        if (Time.time >= StartTime + 2f) gameObject.SetActive(false);
        

    }

 
}
