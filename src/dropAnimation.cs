/*
 * Runs the title screen's timeline. A secret logo shows first, then the logo sprite from 2 s;
 * after 5.01 s hidden objects appear and music follows the settings. An update or forced-update
 * window opens once when the version check has finished. After that, every 3.9 s one or two
 * water-drop prefabs spawn at random x through the delayTime coroutine. Escape opens the quit
 * panel once until ClosePopup re-arms isOneTime, and playSoundWaterDrop plays a random clip when
 * dropSounds' animation event calls it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using LitJson;

public class dropAnimation : MonoBehaviour
{
    dropPos[] dropsArray;
    public dfPanel quitBattle;
    public dfPanel updateWindow;
    public dfPanel forceUpdateWindow;
    public GameObject[] invisibleObjects;
    public GameObject logoSprite;
    public SpriteRenderer secretLogo;
    public AudioClip[] audioClips = new AudioClip[3];

    bool isLogoAnimationEnd;
    public bool isOneTime = true;
    public bool isOneTimeUpdate = true;

    public int countDrops = 1;
    public int countDrop;
    float nextTime = 3.9f;
    float startTime;
    bool showSecretLogo = true;
    float showTime;

    float posX;
    Vector3 dropVec;


    // Use this for initialization
    void Start ()
    {
        dropsArray = Resources.LoadAll<dropPos>("dropAnimation");
        foreach (GameObject go in invisibleObjects)
        {
            go.SetActive(false);
        }
        if (showSecretLogo)
        {
            showTime = 2f;
            secretLogo.enabled = true;
        }
    }

    // Update is called once per frame
    void Update ()
    {
        // Runs every frame past 2 s; past 5.01 s the block below deactivates the logo in the same
        // frame, so it ends up inactive.
        if(showSecretLogo && Time.time >= showTime)
        {
            logoSprite.SetActive(true);
            secretLogo.enabled = false;
        }

        if (Time.time > 3.01f + showTime)
        {
            foreach (GameObject go in invisibleObjects)
            {
                // The music check runs once per hidden object, so with an empty array the music is
                // neither started nor stopped here.
                go.SetActive(true);
                if (GameConfig.IsCanPlayMusic)
                {
                    if (!GetComponent<AudioSource>().isPlaying)
                    {
                        GetComponent<AudioSource>().Play();
                    }
                }
                else
                {
                    if (GetComponent<AudioSource>().isPlaying)
                    {
                        GetComponent<AudioSource>().Stop();
                    }
                }
            }
            if (GameJustOpen.IsUpdataEnd)
            {
                if(isOneTimeUpdate)
                {
                    // Only these two states open a window and clear isOneTimeUpdate; any other
                    // state leaves it set and is checked again each frame.
                    switch(GameVer.VerState)
                    {
                        case        GameVerState.VER_STATE_YouGengXin:
                            updateWindow.BringToFront();
                            updateWindow.Show();
                        isOneTimeUpdate = false;
                        break;
                        case GameVerState.VER_STATE_BiXuGengXin:
                            forceUpdateWindow.BringToFront();
                            forceUpdateWindow.Show();
                            isOneTimeUpdate = false;
                            break;

                    }
                }
            }

            isLogoAnimationEnd = true;
            logoSprite.SetActive(false);
        }

        if (isLogoAnimationEnd && Time.time > startTime)
        {
            startTime = Time.time + nextTime;
            // The integer Range excludes its upper bound, so this picks 1 or 2 drops.
            countDrops = UnityEngine.Random.Range(1, 3);
            if (countDrop < countDrops)
            {
                StartCoroutine("delayTime");
            }
        }
        emergencyOccur();

    }

    IEnumerator delayTime()
    {
        posX = UnityEngine.Random.Range(-3.5f, 4f);
        dropVec = new Vector3(posX, -2.9f, 0);
        Instantiate(dropsArray[0], dropVec, Quaternion.identity);

        countDrop++;
        yield return new WaitForSeconds(0.3f);
        if (countDrop < countDrops)
        {
            float temp = UnityEngine.Random.Range(-3.5f, 4f);
            // Retries use a narrower range until the second drop is at least 1.5 units from the
            // first; with posX 0 a value like 0.8 is rejected and 1.6 accepted.
            while (Mathf.Abs(temp - posX) < 1.5)
            {
                temp = UnityEngine.Random.Range(-3f, 4f);
            }
            dropVec = new Vector3(temp, -2.9f, 0);
            Instantiate(dropsArray[0], dropVec, Quaternion.identity);
            // Reset so the next 3.9 s interval can start the coroutine again.
            countDrop = 0;
        }
        else
        {
            countDrop = 0;
            StopCoroutine("delayTime");
        }
    }

    private void emergencyOccur()
    {
        // isOneTime blocks repeated panels; ShopControl.gameExit returning true skips the panel.
        if (isOneTime && Input.GetKeyDown(KeyCode.Escape))
        {
            bool bl1 = ShopControl.gameExit();
            if (!bl1)
            {
                quitBattle.BringToFront();
                quitBattle.Show();
                isOneTime = false;
            }
        }
    }

    public void playSoundWaterDrop()
    {
        // Picks one of the first three clips; the array needs at least three entries.
        int index = UnityEngine.Random.Range(0, 3);
        if (GameConfig.IsCanPlaySound)
        {
            audio.PlayOneShot(audioClips[index]);
        }
    }

    private void generateWaterDrop(Vector3 v3)
    {
        Instantiate(dropsArray[0], v3, Quaternion.identity);
    }

}
