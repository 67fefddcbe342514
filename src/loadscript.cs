/*
 * Drives a loading bar that fills over unit frames. The BulidUnits coroutine raises fillamount
 * from 0 to 1, Update copies it into the Image each frame, and Mainmenu loads once the loop ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement; 
using UnityEngine.UI;

public class loadscript : MonoBehaviour
{
    [SerializeField]
    private float unit;
    public float fillamount ; 
	[SerializeField]
    Image fill ; 
	void Start()
    {
        StartCoroutine(BulidUnits())  ; 
    }

    // Update is called once per frame
    void Update()
    {
        UpdateBar();
    }
    public IEnumerator BulidUnits()
    {
        // The bound is inclusive so the last step reaches 1; with unit 4 the values are 0, 0.25,
        // 0.5, 0.75 and 1.
        for (int i = 0; i <= unit; i++)
        {
            fillamount = i / unit;
            yield return null;

        }
        SceneManager.LoadScene("Mainmenu");
    }
    void UpdateBar ()
    {
        fill.fillAmount = fillamount;
    }
}
