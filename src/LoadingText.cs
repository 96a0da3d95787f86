/*
 * Shows a localized loading label and cycles from zero to three trailing dots, changing once per
 * second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class LoadingText : MonoBehaviour
{
    TextMeshProUGUI txt;

    private void Start()
    {
        txt = GetComponent<TextMeshProUGUI>();

        // Starting the coroutine before init works because its first step is a one-second wait, so
        // GetText is not reached until localization has been initialized below.
        StartCoroutine(Loading());

        LocalizationManager.i.init(LocalizationManager.GetApplicationSystemLanguage().ToString());

        // Sets the text right away so the label shows before the first dot update.
        txt.text = LocalizationManager.i.GetText("LOADING");
    }

    void Update()
    {
        
    }

    IEnumerator Loading()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            txt.text = LocalizationManager.i.GetText("LOADING");
            yield return new WaitForSeconds(1f);
            txt.text = LocalizationManager.i.GetText("LOADING") + ".";
            yield return new WaitForSeconds(1f);
            txt.text = LocalizationManager.i.GetText("LOADING") + "..";
            yield return new WaitForSeconds(1f);
            txt.text = LocalizationManager.i.GetText("LOADING") + "...";
        }
    }
}
