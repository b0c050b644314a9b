/*
 * Saves a screenshot when the K key goes down or after TakeHiResShot raises a flag, which the next
 * Update clears so each request saves once. The name holds the data folder, two numbers and the
 * local time.
 */
using System.IO; // read write
using System; //Date time


using UnityEngine;

public class Test : MonoBehaviour
{
    bool takeHiResShot = false;

    public int resWidth = 2550;
    public int resHeight = 3300;

    public static string ScreenShotName(int width, int height)
    {
        return string.Format("{0}/screen_{1}x{2}_{3}.png",
                             Application.dataPath,
                             width, height,
                             System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
    }

    public void TakeHiResShot()
    {
        takeHiResShot = true;
    }


    void Update()
    {

        if (Input.GetKeyDown("k") || takeHiResShot)
        {
            takeHiResShot = false;
            // A supersize factor of 4 renders the shot at four times the screen resolution.
            Application.CaptureScreenshot(ScreenShotName(0,1), 4);
        }

    }



}
